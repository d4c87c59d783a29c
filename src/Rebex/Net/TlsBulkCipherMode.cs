namespace Rebex.Net
{
	internal enum TlsBulkCipherMode
	{
		None = 0,
		CBC = 1,
		GCM = 2
	}
}
