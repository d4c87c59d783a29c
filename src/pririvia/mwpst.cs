using System;

namespace pririvia
{
	/// <summary>
	/// Holds either a left value (an error or refusal) or a right value (the result).
	/// </summary>
	internal sealed class mwpst<TLeft, TRight>
	{
		private readonly TLeft left;
		private readonly TRight right;
		private readonly bool isLeft;

		public mwpst(TLeft left)
		{
			this.left = left;
			this.isLeft = true;
		}

		public mwpst(TRight right)
		{
			this.right = right;
		}

		public static implicit operator mwpst<TLeft, TRight>(TLeft left)
		{
			return new mwpst<TLeft, TRight>(left);
		}

		public static implicit operator mwpst<TLeft, TRight>(TRight right)
		{
			return new mwpst<TLeft, TRight>(right);
		}

		/// <summary>
		/// Gets whether the left value is held.
		/// </summary>
		public bool ftwux
		{
			get { return this.isLeft; }
		}

		/// <summary>
		/// Gets the right value; throws when the left one is held.
		/// </summary>
		public TRight ozfrm
		{
			get
			{
				if (this.isLeft)
					throw new InvalidOperationException("The left value is held.");
				return this.right;
			}
		}

		/// <summary>
		/// Maps whichever value is held.
		/// </summary>
		public TResult qidvt<TResult>(Func<TLeft, TResult> onLeft, Func<TRight, TResult> onRight)
		{
			return this.isLeft ? onLeft(this.left) : onRight(this.right);
		}
	}
}
