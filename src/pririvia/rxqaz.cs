namespace pririvia
{
	/// <summary>
	/// The ChangeCipherSpec message sent for middlebox compatibility.
	/// </summary>
	internal sealed class rxqaz
	{
		public static readonly rxqaz zmnol = new rxqaz();

		private rxqaz()
		{
		}

		public byte[] azjaz
		{
			get { return new byte[] { 1 }; }
		}
	}
}
