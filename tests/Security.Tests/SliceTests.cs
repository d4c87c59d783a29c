using System;
using pririvia;
using Xunit;

namespace Security.Tests
{
	public class SliceTests
	{
		[Fact]
		public void SlicesShareTheArrayWithRelativeOffsets()
		{
			byte[] data = { 0, 1, 2, 3, 4, 5, 6, 7 };
			ArraySlice<byte> slice = ArrayUtil.AsMemory<byte>(data, 2, 5).Slice(1, 3);

			Assert.Equal(new byte[] { 3, 4, 5 }, slice.ToArray());
			Assert.Equal(3, slice.Offset);
			Assert.Equal(1, slice.zsskh(4));
			Assert.Equal(-1, slice.zsskh(6));
			Assert.True(slice.Skip(3).IsEmpty);

			slice[0] = 9;
			Assert.Equal(9, data[3]);
		}

		[Fact]
		public void ConcatenationKeepsPartsAndReadsAcrossThem()
		{
			byte[] first = { 1, 2, 3 };
			byte[] second = { 4, 5 };
			ArraySlice<byte> joined = ArrayUtil.AsMemory(first).ConcatWith(ArrayUtil.AsMemory(second));

			Assert.True(joined.smspx);
			Assert.Equal(5, joined.Count);
			Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, joined.ToArray());
			Assert.Equal(3, joined.zsskh(4));
			Assert.Equal(new byte[] { 3, 4 }, joined.Slice(2, 2).ToArray());
			Assert.Throws<InvalidOperationException>(() => joined.Array);

			// Nothing is copied: a write through the joined view lands in the second array.
			joined[4] = 7;
			Assert.Equal(7, second[1]);

			ArraySlice<byte> contiguous = joined.ConcatWith(new byte[] { 6 }).tjirn();
			Assert.True(contiguous.IsFlatArray);
			Assert.Equal(new byte[] { 1, 2, 3, 4, 7, 6 }, contiguous.Array);
		}

		[Fact]
		public void OutOfRangeUseThrows()
		{
			ArraySlice<byte> slice = ArrayUtil.AsMemory<byte>(new byte[8], 2, 4);

			Assert.Throws<ArgumentNullException>(() => ArrayUtil.AsMemory<byte>(null, 0, 0));
			Assert.Throws<ArgumentNullException>(() => new ArraySlice<byte>(null, "buffer", 0, "offset", 1, "count"));
			Assert.Throws<ArgumentOutOfRangeException>(() => slice.Slice(2, 3));
			Assert.Throws<ArgumentOutOfRangeException>(() => slice.Skip(5));
			Assert.Throws<ArgumentOutOfRangeException>(() => slice[4]);
			Assert.Throws<ArgumentException>(() => slice.CopyTo(new byte[3]));
			Assert.True(new ArraySlice<byte>(null).IsNull);
		}

		[Fact]
		public void PlainAllocatorClearsOnRelease()
		{
			var allocator = default(jdwds<byte>);
			pxdkp<byte> lease = allocator.qejmx(4);
			lease.cwwcc[0] = 5;

			allocator.kzcab(lease);

			Assert.Equal(new byte[4], lease.cwwcc);
		}
	}
}
