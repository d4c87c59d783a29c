using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using pririvia;
using Rebex.Net;
using Rebex.Net.Internal;
using Xunit;

namespace Security.Tests
{
	public class HttpBlocksTests
	{
		[Theory]
		[InlineData("Sun, 06 Nov 1994 08:49:37 GMT")]
		[InlineData("Sunday, 06-Nov-94 08:49:37 GMT")]
		[InlineData("Sun Nov  6 08:49:37 1994")]
		[InlineData("Sun, 06 Nov 1994 03:49:37 EST")]
		[InlineData("Sun, 06 Nov 1994 10:49:37 +0200")]
		public void HttpDateLayoutsGiveSameInstant(string text)
		{
			DateTime date;
			Assert.True(HttpHelper.TryParseDate(text, out date));
			Assert.Equal(new DateTime(1994, 11, 6, 8, 49, 37, DateTimeKind.Utc), date);
			Assert.Equal(DateTimeKind.Utc, date.Kind);
		}

		[Theory]
		[InlineData("")]
		[InlineData("Sun, 06 Nov 1994 24:49:37 GMT")]
		[InlineData("Sun, 31 Feb 1994 08:49:37 GMT")]
		[InlineData("Sun, 06 Xyz 1994 08:49:37 GMT")]
		[InlineData("Sun, 06 Nov 1994 08:49")]
		[InlineData("Sun, 06 Nov 1994 08:49:37 XYZ")]
		public void MalformedHttpDateIsRefused(string text)
		{
			DateTime date;
			Assert.False(HttpHelper.TryParseDate(text, out date));
			Assert.Equal(default(DateTime), date);
		}

		[Fact]
		public void SetCookieHeaderLandsInCookieContainer()
		{
			var uri = new Uri("http://www.example.com:8080/app/page");
			bool hasErrors;
			var parsed = dtvwg.oxmtk(
				"a=1; Expires=Wed, 09 Jun 2100 10:18:14 GMT; Domain=.example.com; Path=/app, " +
				"b=\"q v\"; Version=1; Port=\"80, 8080\", " +
				"old=x; Expires=Sat, 09 Jun 2001 10:18:14 GMT",
				out hasErrors);

			Assert.False(hasErrors);
			Assert.Equal(3, parsed.Count);
			Assert.Equal(new[] { 80, 8080 }, parsed[1].Ports);
			Assert.Null(parsed[0].Ports);

			var container = new CookieContainer();
			foreach (var item in parsed)
				container.Add(uri, item.NetCookie);

			var sent = container.GetCookies(uri);
			Assert.Equal(2, sent.Count);
			Assert.Equal("1", sent["a"].Value);
			Assert.Equal(new DateTime(2100, 6, 9, 10, 18, 14, DateTimeKind.Utc), sent["a"].Expires.ToUniversalTime());
			Assert.Equal("\"q v\"", sent["b"].Value);
			Assert.Null(sent["old"]);
			Assert.Null(container.GetCookies(new Uri("http://www.example.com:8080/other"))["a"]);
			Assert.Null(container.GetCookies(new Uri("http://www.example.com:443/app/page"))["b"]);
		}

		[Theory]
		[InlineData("=x; a=1")]
		[InlineData("p=1; Port=80")]
		[InlineData("m=1; Max-Age=soon")]
		public void BadCookieIsDroppedAndFlagged(string header)
		{
			bool hasErrors;
			var parsed = dtvwg.oxmtk(header + ", ok=2", out hasErrors);

			Assert.True(hasErrors);
			Assert.Equal("ok", Assert.Single(parsed).NetCookie.Name);
		}

		[Fact]
		public void FormBodyIsUrlEncoded()
		{
			var form = new NameValueCollection();
			form.Add("a b", "\u00e9");
			form.Add("x", "y/z*");

			var body = new MemoryStream();
			HttpHelper.WriteUrlEncodedForm(form, body, Encoding.UTF8);

			Assert.Equal("a+b=%C3%A9&x=y%2Fz*", Encoding.ASCII.GetString(body.ToArray()));
			Assert.Equal(body.Length, HttpHelper.GetUrlEncodedFormLength(form, Encoding.UTF8));
		}

		[Fact]
		public async Task StringBodyKeepsCharactersSplitAcrossChunks()
		{
			// The surrogate pair straddles the 2048-char write chunk, and its four UTF-8 bytes the
			// 4096-byte read buffer.
			string text = new string('a', 2047) + "\U0001F600" + new string('\u00e9', 1024) + "\U0001F600" + "end";

			var body = new MemoryStream();
			HttpHelper.WriteString(text, body, Encoding.UTF8);

			Assert.Equal(Encoding.UTF8.GetBytes(text), body.ToArray());
			body.Position = 0;
			Assert.Equal(text, await HttpHelper.ReadStringAsync(body, Encoding.UTF8));
		}

		[Fact]
		public async Task DirectBodyStreamEnforcesContentLength()
		{
			// Exactly the declared length reaches the consumer.
			var received = new MemoryStream();
			var exact = new lfkjv(4, CancellationToken.None);
			Task consumer = ((uwjic<byte>)exact).CopyToAsync((segment, state) =>
			{
				received.Write(segment.Array, segment.Offset, segment.Count);
				return Task.CompletedTask;
			}, null);
			await exact.WriteAsync(new byte[] { 1, 2, 3 }, 0, 3, CancellationToken.None);
			await exact.WriteAsync(new byte[] { 4 }, 0, 1, CancellationToken.None);
			await exact.bxref();
			await consumer;
			Assert.Equal(new byte[] { 1, 2, 3, 4 }, received.ToArray());

			// One byte too many is refused whole.
			var tooLong = new lfkjv(4, CancellationToken.None);
			consumer = ((uwjic<byte>)tooLong).CopyToAsync((segment, state) => Task.CompletedTask, null);
			await tooLong.WriteAsync(new byte[3], 0, 3, CancellationToken.None);
			await Assert.ThrowsAsync<IOException>(() => tooLong.WriteAsync(new byte[2], 0, 2, CancellationToken.None));
			await Assert.ThrowsAsync<HttpException>(() => tooLong.bxref());

			// Closing short of the declared length fails both sides.
			var tooShort = new lfkjv(4, CancellationToken.None);
			consumer = ((uwjic<byte>)tooShort).CopyToAsync((segment, state) => Task.CompletedTask, null);
			await tooShort.WriteAsync(new byte[3], 0, 3, CancellationToken.None);
			var error = await Assert.ThrowsAsync<HttpException>(() => tooShort.bxref());
			Assert.Equal(HttpInternal.HttpExceptionStatus.RequestCanceled, error.Status);
			Assert.Same(error, await Assert.ThrowsAsync<HttpException>(() => consumer));
		}
	}
}
