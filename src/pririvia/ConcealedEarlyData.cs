#if !REBEX_PUBLIC
using System;

namespace pririvia
{
	/// <summary>
	/// Early data indicator extension to conceal an early data message.
	/// </summary>
	internal struct ConcealedEarlyData
	{
		[ommug]
		private ArraySlice<byte> data; // Data holder for a protected data.

		/// <summary>
		/// Initializes a new instances of <see cref="ConcealedEarlyData"/> class.
		/// </summary>
		/// <param name="value">Field holder for arbitrary binary data.</param>
		public ConcealedEarlyData(ArraySlice<byte> value)
			: this()
		{
			// Field check.
			if (value.IsEmpty)
			{
				throw new ArgumentNullException("value");
			}

			data = value;
		}

		/// <summary>
		/// Gets data holder for a concealed message.
		/// </summary>
		/// <returns></returns>
		public ArraySlice<byte> Data
		{
			get { return data; }
		}
	}
}
#endif
