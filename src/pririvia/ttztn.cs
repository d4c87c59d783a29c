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
		KeyScheduleResult vkyvn(ConnectionEnd p0, fpvae p1, retps p2, rbyea p3 = null);

		KeyScheduleResult yhvne(KeyScheduleResult p0, retps p1);

		KeyScheduleResult dhcdb(KeyScheduleResult p0, retps p1, Optional<PrivatePublicServerKeyPair> p2, NamedGroup? p3, StandardCipherSuite p4);

		KeyScheduleResult tjtoq(KeyScheduleResult p0, retps p1, Optional<PrivatePublicServerKeyPair> p2, NamedGroup? p3, StandardCipherSuite p4);

		KeyScheduleResult iyazq(KeyScheduleResult p0, KeyScheduleResult p1);

		KeyScheduleResult orauu(KeyScheduleResult p0);

		KeyScheduleResult mgrmi(KeyScheduleResult p0, retps p1);

		KeyScheduleResult pbujs(KeyScheduleResult p0);

		KeyScheduleResult nnrdw(KeyScheduleResult p0);

		KeyScheduleResult vwspn(KeyScheduleResult p0);

		KeyScheduleResult sukjw(KeyScheduleResult p0);
	}
}
