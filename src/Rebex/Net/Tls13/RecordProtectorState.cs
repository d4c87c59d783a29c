using System;

namespace Rebex.Net.Tls13
{
	/// <summary>
	/// The settings a record protection is made with: the length of its authentication tag.
	/// </summary>
	internal struct RecordProtectorState : IEquatable<RecordProtectorState>
	{
		private readonly int tagLength;

		public RecordProtectorState(int tagLength)
		{
			if (tagLength <= 0)
				throw new ArgumentOutOfRangeException("tagLength");
			this.tagLength = tagLength;
		}

		/// <summary>
		/// Gets the length of the authentication tag in bytes.
		/// </summary>
		public int TagLength
		{
			get { return tagLength; }
		}

		public bool Equals(RecordProtectorState other)
		{
			return tagLength == other.tagLength;
		}

		public override bool Equals(object obj)
		{
			return obj is RecordProtectorState && Equals((RecordProtectorState)obj);
		}

		public override int GetHashCode()
		{
			return tagLength;
		}
	}
}
