using Rebex.Net;

namespace pririvia
{
	/// <summary>
	/// The protocol versions of the parameters that the TLS 1.3 engine speaks.
	/// </summary>
	internal static class fhfqi
	{
		public static jxaao<sfjwy> mloza(TlsParameters parameters)
		{
			if ((parameters.Version & TlsVersion.TLS13) != 0)
			{
				return (jxaao<sfjwy>)sfjwy.qwamk;
			}
			return medna.rrboy<sfjwy>();
		}
	}
}
