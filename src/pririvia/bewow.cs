using System.Text;

namespace pririvia
{
	/// <summary>
	/// A password held as text.
	/// </summary>
	internal sealed class bewow
	{
		private readonly string password;

		public bewow(string password)
		{
			this.password = password;
		}

		/// <summary>
		/// Returns the password's bytes in the given encoding.
		/// </summary>
		public byte[] ykgxr(Encoding encoding)
		{
			return encoding.GetBytes(this.password);
		}
	}
}
