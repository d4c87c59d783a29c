using System;

namespace Rebex.Net.Internal
{
	/// <summary>
	/// Thrown by <see cref="LiteralParser"/> when the text ends where more was expected.
	/// </summary>
	internal class ParserEofException : FormatException
	{
		public ParserEofException()
			: base("Unexpected end of text.")
		{
		}
	}
}
