namespace pririvia
{
	internal enum SshProblem
	{
		fuxrn = 1,
		PacketParseError = 2,
		andnk = 3,
		dndft = 5,
		qgwpf = 6,
		wopwx = 7,
		uabbf = 8,
		mdzcw = 10,
		bfkcq = 11
	}
}
