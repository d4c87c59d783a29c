using System;
using pririvia;
using Xunit;

namespace Security.Tests
{
	public class OptionTests
	{
		[Fact]
		public void OptionHoldsValueOrFallsBack()
		{
			snefs<string> none = (string)null;
			snefs<string> some = "x";

			Assert.True(none.wihny);
			Assert.False(none.nfdht);
			Assert.Throws<InvalidOperationException>(() => none.bxzeb());
			Assert.Equal("d", none.oqxwy("d"));
			Assert.Equal("f", none.gltzr(() => "f"));
			Assert.Equal("n", none.xsyee(v => v, () => "n"));
			Assert.Equal("y", none.vxgwc(() => "y").bxzeb());

			Assert.Equal("x", some.bxzeb());
			Assert.Equal("x", some.oqxwy("d"));
			Assert.Equal("x!", some.xsyee(v => v + "!", () => "n"));
			Assert.Equal("x", some.vxgwc(() => "y").bxzeb());

			Assert.True(none.xxpdn(snefs<string>.mxgcc));
			Assert.True(some.xxpdn("x"));
			Assert.False(some.xxpdn(none));
			Assert.False(some.xxpdn("z"));
		}

		[Fact]
		public void OptionMapsFiltersAndFlattens()
		{
			snefs<string> some = "abc";
			Assert.Equal(3, zoozl.nzpfb(some, s => s.Length).bxzeb());
			Assert.True(zoozl.nzpfb(some, s => (object)null).wihny);
			Assert.True(zoozl.nzpfb(snefs<string>.mxgcc, s => s.Length).wihny);
			Assert.True(zoozl.omuxz(some, s => s.Length > 5).wihny);
			Assert.Equal("abc", zoozl.omuxz(some, s => s.Length == 3).bxzeb());
			Assert.True(zoozl.ujuae(new snefs<snefs<string>>(snefs<string>.mxgcc)).wihny);
			Assert.Equal("abc", zoozl.ujuae(new snefs<snefs<string>>(some)).bxzeb());
		}

		[Fact]
		public void EitherAndResultConvertBothWays()
		{
			mwpst<string, int> right = 5;
			mwpst<string, int> left = "bad";
			Assert.False(right.ftwux);
			Assert.Equal(5, right.ozfrm);
			Assert.True(left.ftwux);
			Assert.Throws<InvalidOperationException>(() => left.ozfrm);
			Assert.Equal("bad", left.qidvt(l => l, r => r.ToString()));
		}

		[Fact]
		public void OneOrManyTellsItsForms()
		{
			jxaao<int> one = 7;
			jxaao<int> many = new[] { 1, 2, 3 };
			Assert.Equal(1, one.blagq);
			Assert.Equal(7, one[0]);
			Assert.Equal(3, many.blagq);
			Assert.Equal(new[] { 1, 2, 3 }, (int[])many);
		}

		[Theory]
		[InlineData("", "")]
		[InlineData("f", "MY======")]
		[InlineData("foobar", "MZXW6YTBOI======")]
		public void Base32RoundTripsThroughGrowableList(string text, string encoded)
		{
			byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
			Assert.Equal(encoded, fpyaw.ToBase32(data));
			Assert.Equal(data, fpyaw.FromBase32(encoded));
		}

		[Fact]
		public void Base32RefusesBadPadding()
		{
			Assert.Throws<FormatException>(() => fpyaw.FromBase32("M======="));
			Assert.Throws<FormatException>(() => fpyaw.FromBase32("MZXW6"));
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
