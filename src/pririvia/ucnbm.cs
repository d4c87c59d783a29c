using System;
using System.Threading;

namespace pririvia
{
	/// <summary>
	/// A reference changed atomically.
	/// </summary>
	internal class ucnbm<T> where T : class
	{
		private T value;

		public ucnbm()
		{
		}

		public ucnbm(T value)
		{
			this.value = value;
		}

		/// <summary>
		/// The current value.
		/// </summary>
		public T xteme
		{
			get { return Volatile.Read(ref this.value); }
			set { Volatile.Write(ref this.value, value); }
		}

		/// <summary>
		/// Replaces the value with the candidate when the condition holds for the current value
		/// and the candidate; true when replaced.
		/// </summary>
		public bool qnray(T candidate, Func<T, T, bool> condition)
		{
			while (true)
			{
				T current = Volatile.Read(ref this.value);
				if (!condition(current, candidate))
				{
					return false;
				}
				if (Interlocked.CompareExchange(ref this.value, candidate, current) == current)
				{
					return true;
				}
			}
		}

		public static explicit operator T(ucnbm<T> holder)
		{
			return holder.xteme;
		}
	}
}
