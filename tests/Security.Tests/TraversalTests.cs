using System;
using System.IO;
using System.Linq;
using pririvia;
using Rebex.IO;
using Xunit;

namespace Security.Tests
{
	public class TraversalTests
	{
		private static readonly char[] Separators = { '/' };

		[Theory]
		[InlineData("Recursive", "a.txt,dir.txt,dir.txt/f.log")]
		[InlineData("NonRecursive", "a.txt,dir.txt")]
		[InlineData("MatchFilesShallow", "a.txt")]
		[InlineData("MatchFilesDeep", "a.txt,sub/c.txt,sub/deep/e.txt")]
		public void WalkListsTheMatchingItems(string modeName, string expected)
		{
			string root = Path.Combine(Path.GetTempPath(), "traversal-" + Guid.NewGuid().ToString("N"));
			try
			{
				foreach (string file in new[] { "a.txt", "b.log", "sub/c.txt", "sub/d.log", "sub/deep/e.txt", "dir.txt/f.log" })
				{
					Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, file)));
					File.WriteAllText(Path.Combine(root, file), file);
				}

				var set = new bxisz(root + "/*.txt", Enum.Parse<TraversalMode>(modeName), Separators);
				string listed = string.Join(",", set.Traverse().Select(item => item.Path.Substring(root.Length + 1)));
				Assert.Equal(expected, listed);
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}

		[Theory]
		[InlineData("Recursive", "d*r/a.txt", "Illegal use of wildcards in path.")]
		[InlineData("NonRecursive", "dir/..", null)]
		[InlineData("NonRecursive", "/a?/b/", "Illegal use of wildcards in path.")]
		[InlineData("MatchFilesShallow", "a.", null)]
		[InlineData("MatchFilesShallow", "dir/", "Ambiguous usage of path and mode.")]
		[InlineData("MatchFilesDeep", "dir/a..", null)]
		[InlineData("MatchFilesDeep", "dir/..", "Ambiguous usage of path and mode.")]
		public void PathCheckFollowsMode(string modeName, string path, string error)
		{
			Exception thrown = Record.Exception(() => qocoi.kyypm(path, Enum.Parse<TraversalMode>(modeName), Separators, "path"));
			Assert.Equal(error, (thrown as ArgumentException)?.Message.Split(" (")[0]);
		}
	}
}
