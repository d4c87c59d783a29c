using Xunit;

namespace Security.Tests
{
	public class BuildTests
	{
		[Fact]
		public void HttpLibExceptionKeepsInnerMessage()
		{
			var inner = new System.InvalidOperationException("inner");
			var ex = new HttpLib.HttpLibException(inner);
			Assert.Equal("inner", ex.Message);
			Assert.Same(inner, ex.InnerException);
		}
	}
}
