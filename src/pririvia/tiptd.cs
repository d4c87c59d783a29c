/*
 * Returns the product description record for this library's Standard edition.
 */
namespace pririvia
{
	static class tiptd
	{
		public static HttpLib.ProductInfo poxbm() { return new HttpLib.ProductInfo(HttpLib.ProductId.Tls, "Tls", 9709, "8.0.9709", ".NET Framework 4.0-4.8", HttpLib.ProductEdition.Standard); }
	}
}
