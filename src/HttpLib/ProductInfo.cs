namespace HttpLib
{
	/// <summary>
	/// Identity, build, version, target platform and edition of a component.
	/// </summary>
	internal class ProductInfo
	{
		private readonly ProductId id;
		private readonly string name;
		private readonly int build;
		private readonly string version;
		private readonly string platform;
		private readonly ProductEdition edition;

		public ProductInfo(ProductId id, string name, int build, string version, string platform, ProductEdition edition)
		{
			this.id = id;
			this.name = name;
			this.build = build;
			this.version = version;
			this.platform = platform;
			this.edition = edition;
		}
	}
}
