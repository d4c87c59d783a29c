using System;
using System.Text;

namespace pririvia
{
	/// <summary>
	/// Formats a CertificateEntry as its type, the length of its data and its extensions.
	/// </summary>
	internal class zcmgo : ICustomFormatter
	{
		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			if (!(arg is CertificateEntry))
			{
				return Convert.ToString(arg, formatProvider);
			}
			CertificateEntry entry = (CertificateEntry)arg;
			StringBuilder text = new StringBuilder();
			text.Append(CertificateEntry.EntryName).Append(": type=").Append(entry.CertificateType);
			text.Append(", data=byte[").Append(entry.GetData().Count).Append(']');
			foreach (TlsExtension extension in entry.vgore)
			{
				text.Append(", ").Append(extension);
			}
			return text.ToString();
		}
	}
}
