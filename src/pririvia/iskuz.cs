/*
 * The short name under which an attribute type of a distinguished name is written, such as CN
 * for 2.5.4.3. A type without a short name is written as "OID." followed by the dotted value.
 */
using System.Collections.Generic;

namespace pririvia
{
	internal class iskuz
	{
		private static readonly Dictionary<string, string> names = new Dictionary<string, string>
		{
			{ "2.5.4.3", "CN" },
			{ "2.5.4.4", "SN" },
			{ "2.5.4.5", "SERIALNUMBER" },
			{ "2.5.4.6", "C" },
			{ "2.5.4.7", "L" },
			{ "2.5.4.8", "S" },
			{ "2.5.4.9", "STREET" },
			{ "2.5.4.10", "O" },
			{ "2.5.4.11", "OU" },
			{ "2.5.4.12", "T" },
			{ "2.5.4.17", "PostalCode" },
			{ "2.5.4.42", "G" },
			{ "2.5.4.43", "I" },
			{ "1.2.840.113549.1.9.1", "E" },
			{ "0.9.2342.19200300.100.1.25", "DC" },
		};

		private readonly string name;

		private iskuz(string name)
		{
			this.name = name;
		}

		public string ncczj
		{
			get { return name; }
		}

		public static iskuz vsmoi(string oid)
		{
			string name;
			if (!names.TryGetValue(oid, out name))
			{
				name = "OID." + oid;
			}
			return new iskuz(name);
		}
	}
}
