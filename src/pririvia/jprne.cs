/*
 * Diffie-Hellman group exchange (RFC 4419): the client asks for a group within its size limits,
 * the server picks a prime and generator, and the exchange then runs as a fixed-group one over
 * them. The exchange hash also covers the requested sizes and the group.
 */
using System.IO;
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace pririvia
{
	internal class jprne : hahpd
	{
		private const int PreferredSize = 2048;

		private const int MaximumSize = 8192;

		private readonly HashingAlgorithmId hashAlgorithm;

		public jprne(string hostKeyAlgorithm, string keyExchangeAlgorithm, HashingAlgorithmId hashAlgorithm)
			: base(hostKeyAlgorithm, keyExchangeAlgorithm)
		{
			this.hashAlgorithm = hashAlgorithm;
		}

		public override void urxpy(SshSession session, byte[] clientIdentification, byte[] serverIdentification, byte[] clientKexInit, byte[] serverKexInit, out SharedSecretHasher keyContext, out byte[] exchangeHash, out SshPublicKey serverKey)
		{
			session.lysdr(LogLevel.Debug, "Negotiating key using '{0}'.", new object[] { jyqux });
			int minimum = session.Parameters.laisz();
			int preferred = System.Math.Max(minimum, PreferredSize);
			session.wfzbj(new dbkza(minimum, preferred, MaximumSize), true);

			byte[] packet = session.xgztk(epwuc.jkkrf);
			qavqy group = new qavqy(packet, 0, packet.Length, EncodingTools.ASCII);
			byte[] prime = group.yurmn();
			byte[] generator = group.tokwx();
			int size = Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo.BitLength(prime);
			if (size < minimum || size > MaximumSize)
			{
				throw new SshException(true, SshProblem.andnk, StringUtil.Format("The server's {0}-bit Diffie-Hellman prime is outside the requested range [{1},{2}].", size, minimum, MaximumSize));
			}
			session.lysdr(LogLevel.Debug, "Using {0}-bit Diffie-Hellman prime (minimum allowed size is {1} bits).", new object[] { size, minimum });

			byte[] hostKey, signature, clientValue, serverValue;
			using (AsymmetricKeyAlgorithm dh = new AsymmetricKeyAlgorithm())
			{
				DiffieHellmanParameters parameters = new DiffieHellmanParameters();
				parameters.P = ByteUtil.glgah(prime);
				parameters.G = ByteUtil.glgah(generator);
				dh.ImportKey(parameters);
				clientValue = ByteUtil.jevlu(dh.ExportSubjectPublicKey());
				session.wfzbj(new wamtn(clientValue), true);

				packet = session.xgztk(epwuc.jkkrf);
				qilsp reply = new qilsp(packet, 0, packet.Length, EncodingTools.ASCII);
				signature = reply.jdzny();
				hostKey = reply.qzicf();
				serverValue = reply.qaord();
				keyContext = new HashingSecretHasher(this.hashAlgorithm, ByteUtil.jevlu(dh.dilvg(serverValue)));
			}
			nnatg(session);

			MemoryStream data = new MemoryStream();
			hahpd.aqhlx(data, clientIdentification);
			hahpd.aqhlx(data, serverIdentification);
			hahpd.aqhlx(data, clientKexInit);
			hahpd.aqhlx(data, serverKexInit);
			hahpd.aqhlx(data, hostKey);
			byte[] sizes = new byte[12];
			ByteUtil.xcfps(sizes, 0, minimum);
			ByteUtil.xcfps(sizes, 4, preferred);
			ByteUtil.xcfps(sizes, 8, MaximumSize);
			data.Write(sizes, 0, sizes.Length);
			hahpd.aqhlx(data, prime);
			hahpd.aqhlx(data, generator);
			hahpd.aqhlx(data, clientValue);
			hahpd.aqhlx(data, serverValue);
			exchangeHash = keyContext.ComputeHash(data.ToArray(), null);
			ictbb(hostKey, exchangeHash, signature, out serverKey);
		}
	}
}
