using System;
using pririvia;
using Xunit;

namespace Security.Tests
{
	public class OptionTests
	{
		[Theory]
		[InlineData("", "")]
		[InlineData("f", "MY======")]
		[InlineData("foobar", "MZXW6YTBOI======")]
		public void Base32RoundTripsThroughGrowableList(string text, string encoded)
		{
			byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
			Assert.Equal(encoded, StringUtil.ToBase32(data));
			Assert.Equal(data, StringUtil.FromBase32(encoded));
		}

		[Fact]
		public void Base32RefusesBadPadding()
		{
			Assert.Throws<FormatException>(() => StringUtil.FromBase32("M======="));
			Assert.Throws<FormatException>(() => StringUtil.FromBase32("MZXW6"));
		}

		[Fact]
		public void ListInsertsRemovesAndGrowsPastItsFirstArray()
		{
			frkks<int, SharedArrayPoolAllocator<int>> list = tjbqw.hcxcx<int>(2);
			for (int i = 0; i < 20; i++)
				list.iqvzq(i);
			list.ibhsv(0, -1);
			list.kpild(1, 18);
			list.ibiuu(1);
			Assert.Equal(new[] { -1, 19 }, list.jtupx());
			Assert.True(list.myckm(19));
			list.kvwdz();
			Assert.Equal(0, list.suwkg);

			frkks<int, xoiaq<int>> fixedList = tjbqw.bborn(new int[1]);
			fixedList.iqvzq(1);
			Assert.Throws<InvalidOperationException>(() => fixedList.iqvzq(2));
		}
	}
}
