namespace pririvia
{
	internal enum laxeo
	{
		fuxrn = 1,
		pdysz = 2,
		andnk = 3,
		dndft = 5,
		qgwpf = 6,
		wopwx = 7,
		uabbf = 8,
		mdzcw = 10,
		bfkcq = 11
	}
}
