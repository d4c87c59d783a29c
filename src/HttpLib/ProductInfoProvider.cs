/*
 * Builds a fixed ProductInfo record describing this HTTP component's identity and edition.
 */
namespace HttpLib
{
	internal static class ProductInfoProvider
	{
		public static ProductInfo GetProductInfo()
		{
			return new ProductInfo(ProductId.Http, "Http", 9709, "8.0.9709", ".NET Framework 4.0-4.8", ProductEdition.Standard);
		}
	}
}
