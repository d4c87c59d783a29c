/*
 * Runs the client side of an SSH key exchange that pairs an elliptic-curve Diffie-Hellman share
 * with an optional ML-KEM encapsulation. The constructor picks the KEM OID from the algorithm
 * flags, and if neither ML-KEM flag is set the OID stays null and urxpy does plain ECDH. urxpy
 * sends the client share, then parses the server reply and derives the shared secret from it. It
 * then hashes the transcript and hands the host key, exchange hash and signature to ictbb. Both
 * algorithm objects are disposed in the finally block.
 */
using System;
using System.Security.Cryptography;

using Rebex.Security.Cryptography;
using Rebex.Net;

namespace pririvia
{
	/// <summary>
	/// Key exchange for draft-kampanakis-curdle-ssh-pq-ke-01.
	/// </summary>
	internal class HybridKemKeyExchange : hahpd
	{
		readonly string kemOid;
		readonly string curveOid;
		readonly HashingAlgorithmId hashAlgorithm;

		public HybridKemKeyExchange(string identificationString, string providerName, SshKeyExchangeAlgorithm algorithm, string curveOid, HashingAlgorithmId hashAlgorithm, int sortOrder)
			: base(identificationString, providerName)
		{
			// MLKem768 is tested first, so if both flags are set the 768 OID is used.
			if ((algorithm & SshKeyExchangeAlgorithm.MLKem768) != 0)
				this.kemOid = "2.16.840.1.101.3.4.4.2";
			else if ((algorithm & SshKeyExchangeAlgorithm.MLKem1024) != 0)
				this.kemOid = "2.16.840.1.101.3.4.4.3";
			this.curveOid = curveOid;
			this.hashAlgorithm = hashAlgorithm;
		}

		public override void urxpy(SshSession session, byte[] clientIdentification, byte[] serverIdentification, byte[] clientKexInit, byte[] serverKexInit, out SharedSecretHasher keyContext, out byte[] exchangeHash, out SshPublicKey serverKey)
		{
			// output information
			session.lysdr(Rebex.LogLevel.Debug, "Negotiating key using '{0}'.", new object[] { jyqux });
			AsymmetricKeyAlgorithm ecdh = new AsymmetricKeyAlgorithm();
			gceld kem = null;
			try
			{
			ecdh.ferki(AsymmetricKeyAlgorithmId.ECDH, curveOid, 0);
			// sends his key and receives server key
			byte[] hostKey, signature;
			byte[] outgoing = ecdh.ExportSubjectPublicKey();
			byte[] clientPublic;
			if (this.kemOid != null) // Hybrid
			{
				kem = ydzqe.npkws(this.kemOid);
				// In hybrid mode the client share is the KEM public key followed by the ECDH
				// public key, and this same concatenation is hashed later as the client value.
				clientPublic = ByteUtil.dhset(kem.GeneratePublicKey(), outgoing);
			}
			else
				clientPublic = outgoing;
			henmd construct = new henmd(clientPublic);
			session.wfzbj(construct, true);

			byte[] incoming = session.xgztk(epwuc.jkkrf);
			guioa reply = new guioa(incoming, 0, incoming.Length, Rebex.EncodingTools.ASCII);
			hostKey = reply.laljb();
			byte[] serverPublic = reply.ctfio();
			signature = reply.symhs();
			byte[] serverEcdhPublic;
			byte[] kemSecret = null;
			if (this.kemOid != null) //Hybrid
			{
				serverEcdhPublic = new byte[outgoing.Length];
				// The server value is split as KEM ciphertext followed by an ECDH key of the same
				// length as the client's, e.g. 100 bytes with a 32-byte key gives a 68-byte
				// ciphertext.
				byte[] kemCiphertext = new byte[serverPublic.Length - serverEcdhPublic.Length];
				Array.Copy(serverPublic, 0, kemCiphertext, 0, kemCiphertext.Length);
				Array.Copy(serverPublic, kemCiphertext.Length, serverEcdhPublic, 0, serverEcdhPublic.Length);
				kemSecret = kem.qoizv(kemCiphertext);
			}
			else
				serverEcdhPublic = serverPublic;
			byte[] server = ecdh.dilvg(serverEcdhPublic);
			byte[] sshExchangeHash;
			if (this.kemOid != null) // Hybrid
			{
				// The hybrid secret is the hash of the KEM secret followed by the ECDH secret.
				sshExchangeHash = HashingAlgorithm.ComputeHash(hashAlgorithm, ByteUtil.dhset(kemSecret, server));
			}
			else
			{
				sshExchangeHash = ByteUtil.jevlu(server);
			}

			// k = shared secret
			// hash = exchange hash

			// part of result
			keyContext = new HashingSecretHasher(hashAlgorithm, sshExchangeHash);

			// clear
			nnatg(session);

			// signature by hash
			System.IO.MemoryStream hashData;
			// Fields are written in this fixed order so the resulting hash can match the one the
			// server signed.
			hashData = new System.IO.MemoryStream();
			aqhlx(hashData, clientIdentification);
			aqhlx(hashData, serverIdentification);
			aqhlx(hashData, clientKexInit);
			aqhlx(hashData, serverKexInit);
			aqhlx(hashData, hostKey);
			aqhlx(hashData, clientPublic);
			aqhlx(hashData, serverPublic);

			exchangeHash = keyContext.ComputeHash(hashData.ToArray(), null);

			// get the server public key
			ictbb(hostKey, exchangeHash, signature, out serverKey);
			}
			finally
			{
				// close all open algorithms
				ecdh.Dispose();
				// kem stays null in the plain ECDH path or if the failure came before it was
				// created.
				if (kem != null) // Hybrid
					kem.Dispose();
			}
		}
	}
}
