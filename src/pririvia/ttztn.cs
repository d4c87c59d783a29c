using System;
using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// The TLS 1.3 key schedule (RFC 8446, section 7.1): each step takes the outcome of the one
	/// before and gives the secrets and record protections of the next stage.
	/// </summary>
	internal interface ttztn : IDisposable
	{
		jpvze vkyvn(kzcfd p0, fpvae p1, retps p2, rbyea p3 = null);

		jpvze yhvne(jpvze p0, retps p1);

		jpvze dhcdb(jpvze p0, retps p1, snefs<PrivatePublicServerKeyPair> p2, ihvgf? p3, StandardCipherSuite p4);

		jpvze tjtoq(jpvze p0, retps p1, snefs<PrivatePublicServerKeyPair> p2, ihvgf? p3, StandardCipherSuite p4);

		jpvze iyazq(jpvze p0, jpvze p1);

		jpvze orauu(jpvze p0);

		jpvze mgrmi(jpvze p0, retps p1);

		jpvze pbujs(jpvze p0);

		jpvze nnrdw(jpvze p0);

		jpvze vwspn(jpvze p0);

		jpvze sukjw(jpvze p0);
	}
}
