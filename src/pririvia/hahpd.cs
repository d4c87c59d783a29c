/*
 * Base of the client's key exchanges. Each exchange is made for the host key algorithm and the key
 * exchange method that the KEXINIT negotiation picked; urxpy runs its messages over the session
 * and gives the shared-secret hasher, the exchange hash and the server's host key, whose signature
 * over the exchange hash ictbb checks. aqhlx writes the length-prefixed strings that the exchange
 * hash covers.
 */
using System;
using System.IO;
using Rebex;
using Rebex.Net;

namespace pririvia
{
	internal abstract class hahpd
	{
		private readonly string hostKeyAlgorithm;

		private readonly string keyExchangeAlgorithm;

		protected hahpd(string hostKeyAlgorithm, string keyExchangeAlgorithm)
		{
			this.hostKeyAlgorithm = hostKeyAlgorithm;
			this.keyExchangeAlgorithm = keyExchangeAlgorithm;
		}

		/// <summary>
		/// Gets the name of the key exchange method.
		/// </summary>
		public string jyqux
		{
			get { return this.keyExchangeAlgorithm; }
		}

		/// <summary>
		/// Runs the exchange: the session has sent and received KEXINIT, whose payloads are given
		/// with both identification lines (without their line ends).
		/// </summary>
		public abstract void urxpy(SshSession session, byte[] clientIdentification, byte[] serverIdentification, byte[] clientKexInit, byte[] serverKexInit, out SharedSecretHasher keyContext, out byte[] exchangeHash, out SshPublicKey serverKey);

		/// <summary>
		/// Ends the exchange's own messages (types 30 to 49): once the server's reply is read, the
		/// session takes none of them any more.
		/// </summary>
		protected void nnatg(SshSession session)
		{
			session.nnatg();
		}

		/// <summary>
		/// Writes the value as an SSH string: its length as a big-endian uint32, then the bytes.
		/// </summary>
		public static void aqhlx(Stream stream, byte[] value)
		{
			byte[] length = new byte[4];
			ByteUtil.xcfps(length, 0, value.Length);
			stream.Write(length, 0, 4);
			stream.Write(value, 0, value.Length);
		}

		/// <summary>
		/// Reads the server's host key and checks that it is of the negotiated algorithm and that
		/// its signature over the exchange hash is valid.
		/// </summary>
		protected void ictbb(byte[] hostKey, byte[] exchangeHash, byte[] signature, out SshPublicKey serverKey)
		{
			try
			{
				serverKey = new SshPublicKey(hostKey);
			}
			catch (Exception ex)
			{
				throw new SshException(true, SshProblem.andnk, "Invalid server host key.", ex);
			}
			if (serverKey.KeyAlgorithm != SshPublicKey.nmrhr(this.hostKeyAlgorithm))
			{
				throw new SshException(true, SshProblem.andnk, StringUtil.Format("The server sent a host key of another algorithm than '{0}'.", this.hostKeyAlgorithm));
			}
			if (!serverKey.VerifySignature(this.hostKeyAlgorithm, exchangeHash, signature))
			{
				throw new SshException(true, SshProblem.andnk, "The server's host key signature is not valid.");
			}
		}
	}
}
