using System;
using Rebex.Net.Tls13;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// Makes transcript hashes for the hash of a cipher suite.
	/// </summary>
	internal interface utdfx : IDisposable
	{
		retps setbd(StandardCipherSuite p0);

		retps uncgc(HashingAlgorithmId p0);

		bool ifikb(StandardCipherSuite p0);

		HashingAlgorithm eeugk(HashingAlgorithmId p0);

		HashingAlgorithmId tnkwd(StandardCipherSuite p0);
	}
}
