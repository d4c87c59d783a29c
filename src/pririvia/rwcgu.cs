using HandshakeType = Rebex.Net.HandshakeType;
using System;
using System.Collections.Generic;
using Rebex.Net.Tls13;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// What the handshake states of one connection share: the settings, the messages sent and
	/// received, the transcript hash, the key schedule and the keys of the step reached, and this
	/// end's key shares.
	/// </summary>
	internal class rwcgu : IDisposable
	{
		private readonly ConnectionEnd role;

		private readonly int id;

		private readonly ijnsf services;

		private readonly Logger log;

		private readonly Dictionary<HandshakeType, Tls13HandshakeMessage> messages = new Dictionary<HandshakeType, Tls13HandshakeMessage>();

		private readonly List<ArraySlice<byte>> unhashed = new List<ArraySlice<byte>>();

		private readonly List<PrivatePublicServerKeyPair> keyShares = new List<PrivatePublicServerKeyPair>();

		private readonly qyhsp hashes = new qyhsp();

		private readonly qgjyf keySchedule = new qgjyf(new KeyAgreementHelper(), new vgxlw());

		private readonly DefaultAsymmetricKeyPairFactory keyPairs = new DefaultAsymmetricKeyPairFactory();

		private Optional<retps> transcript;

		private bool disposed;

		public rwcgu(ConnectionEnd role, int id, ijnsf services, Logger log)
		{
			if (services == null)
			{
				throw new ArgumentNullException("services");
			}
			if (log == null)
			{
				throw new ArgumentNullException("log");
			}
			this.role = role;
			this.id = id;
			this.services = services;
			this.log = log;
			this.transcript = Optional<retps>.None;
			this.Keys = Optional<KeyScheduleResult>.None;
		}

		/// <summary>
		/// The role of this end.
		/// </summary>
		public ConnectionEnd Role
		{
			get { return this.role; }
		}

		/// <summary>
		/// The role of the other end, which the key schedule and the key shares take.
		/// </summary>
		public ConnectionEnd PeerRole
		{
			get { return this.role == ConnectionEnd.txvgr ? ConnectionEnd.botwi : ConnectionEnd.txvgr; }
		}

		/// <summary>
		/// The channel id.
		/// </summary>
		public int Id
		{
			get { return this.id; }
		}

		public ijnsf Services
		{
			get { return this.services; }
		}

		public Logger Log
		{
			get { return this.log; }
		}

		/// <summary>
		/// The settings of the handshake, once it started.
		/// </summary>
		public jlhvt Settings { get; set; }

		/// <summary>
		/// The agreed cipher suite, once the ServerHello chose it.
		/// </summary>
		public StandardCipherSuite Suite { get; private set; }

		/// <summary>
		/// The keys of the last step of the key schedule.
		/// </summary>
		public Optional<KeyScheduleResult> Keys { get; set; }

		/// <summary>
		/// The handshake keys, which protect the handshake messages after the ServerHello.
		/// </summary>
		public KeyScheduleResult HandshakeKeys { get; set; }

		/// <summary>
		/// The peer's certificate chain, once verified.
		/// </summary>
		public Rebex.Security.Certificates.CertificateChain PeerChain { get; set; }

		/// <summary>
		/// Whether the server answered with a HelloRetryRequest.
		/// </summary>
		public bool Retried { get; set; }

		/// <summary>
		/// The NewSessionTicket messages received, kept for resumption.
		/// </summary>
		public List<NewSessionTicketMessage> Tickets { get; } = new List<NewSessionTicketMessage>();

		public qgjyf KeySchedule
		{
			get { return this.keySchedule; }
		}

		public DefaultAsymmetricKeyPairFactory KeyPairs
		{
			get { return this.keyPairs; }
		}

		/// <summary>
		/// This end's key shares, one per offered group.
		/// </summary>
		public List<PrivatePublicServerKeyPair> KeyShares
		{
			get { return this.keyShares; }
		}

		/// <summary>
		/// The transcript hash, once the cipher suite is known.
		/// </summary>
		public Optional<retps> Transcript
		{
			get { return this.transcript; }
		}

		/// <summary>
		/// Starts the transcript hash of the suite and hashes the messages kept so far. After a
		/// HelloRetryRequest the first ClientHello is replaced by its message_hash (RFC 8446, 4.4.1).
		/// </summary>
		public void StartTranscript(StandardCipherSuite suite, bool replaceFirstMessage)
		{
			this.Suite = suite;
			retps hash = this.hashes.setbd(suite);
			for (int i = 0; i < this.unhashed.Count; i++)
			{
				if (i == 0 && replaceFirstMessage)
				{
					byte[] digest = HashingAlgorithm.ComputeHash(hash.dmcyi, this.unhashed[0].ToArray());
					byte[] messageHash = new byte[4 + digest.Length];
					messageHash[0] = (byte)HandshakeType.MessageHash;
					messageHash[3] = (byte)digest.Length;
					digest.CopyTo(messageHash, 4);
					hash.ezudj(messageHash);
				}
				else
				{
					hash.ezudj(this.unhashed[i]);
				}
			}
			this.unhashed.Clear();
			this.transcript = new Optional<retps>(hash);
		}

		/// <summary>
		/// Adds a message to the transcript and keeps it as the last of its type.
		/// </summary>
		public void Add(Tls13HandshakeMessage message)
		{
			if (this.transcript.HasValue)
			{
				this.transcript.GetValue().ezudj(message.jqwbb);
			}
			else
			{
				this.unhashed.Add(message.jqwbb);
			}
			this.messages[message.naimd.ooixu] = message;
		}

		/// <summary>
		/// Keeps a message that is not part of the transcript.
		/// </summary>
		public void Keep(Tls13HandshakeMessage message)
		{
			this.messages[message.naimd.ooixu] = message;
		}

		/// <summary>
		/// The last message of the type.
		/// </summary>
		public Optional<T> Find<T>(HandshakeType type) where T : Tls13HandshakeMessage
		{
			Tls13HandshakeMessage message;
			if (this.messages.TryGetValue(type, out message) && message is T)
			{
				return (T)message;
			}
			return Optional<T>.None;
		}

		/// <summary>
		/// Whether the server accepted the pre-shared key the client offered.
		/// </summary>
		public bool PskAccepted { get; set; }

		/// <summary>
		/// The verify_data of a Finished message over the transcript so far (RFC 8446, 4.4.4).
		/// </summary>
		public byte[] VerifyData(ivwhy trafficSecret)
		{
			return Hmac(trafficSecret, this.transcript.GetValue());
		}

		/// <summary>
		/// The HMAC of the hash with the finished key of the secret (RFC 8446, 4.4.4): the
		/// verify_data of Finished and the PSK binders (4.2.11.2).
		/// </summary>
		public static byte[] Hmac(ivwhy secret, retps hash)
		{
			byte[] finishedKey = ((ArraySlice<byte>)czfez.tmwyj(secret, mhqsw.ibtwl, new tzupz(ArraySlice<byte>.Empty), (int)hash.yzutt, hash.dmcyi)).ToArray();
			byte[] transcriptHash = ((ArraySlice<byte>)hash.oydnr).ToArray();
			return System.Security.Cryptography.CryptographicOperations.HmacData(HashingAlgorithm.GetName(hash.dmcyi), finishedKey, transcriptHash);
		}

		/// <summary>
		/// A transcript hash of the suite's algorithm over the messages so far and the bytes.
		/// </summary>
		public retps HashWith(StandardCipherSuite suite, ArraySlice<byte> data)
		{
			retps hash = this.transcript.HasValue ? this.transcript.GetValue().ghdbv() : this.hashes.setbd(suite);
			hash.ezudj(data);
			return hash;
		}

		public void Dispose()
		{
			if (this.disposed)
			{
				return;
			}
			this.disposed = true;
			foreach (PrivatePublicServerKeyPair share in this.keyShares)
			{
				share.Dispose();
			}
			if (this.transcript.HasValue)
			{
				this.transcript.GetValue().Dispose();
			}
			this.keySchedule.Dispose();
			this.keyPairs.Dispose();
			this.hashes.Dispose();
		}
	}
}
