/*
 * Record ciphers turn one record held in a byte array into its protected form and back, in place,
 * and return the new total length including the 5-byte header. Each cipher keeps its own sequence
 * counter, which advances once per record, so the sending and receiving sides must handle records
 * in the same order. Before each record is sealed or opened, the header is rewritten to the length
 * of the plaintext. Certificate-request details, a default chain selector, a session cache and the
 * change-cipher message round out the handshake support.
 */
using System;
using System.Net.Sockets;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace pririvia
{
	/// <summary>
	/// The output layout is the 5-byte header, 8 explicit bytes taken from dqqvp, the ciphertext
	/// and a 16-byte tag.
	/// </summary>
	internal class GcmRecordEncryptor : gskvr
	{
		private readonly ppvms encryptor;
		private long sequenceNumber;
		
		public GcmRecordEncryptor(ppvms clientstate, byte[] key) : base(key)
		{
			this.encryptor = clientstate;
		}

		public override int yvkkq(byte[] buffer, int length)
		{
			ByteUtil.zmlxu(dqqvp, 0, sequenceNumber);
			sequenceNumber++; 
			// The header is copied before its length bytes are changed, so the additional data
			// carries the plaintext length.
			Array.Copy(buffer, 0, dqqvp, 8, 5); 
			Array.Copy(dqqvp, 0, zphqt, 4, 8);
			ArraySlice<byte> plaintextBuffer = new ArraySlice<byte>(buffer, 5, length - 5); 
			ArraySlice<byte> tmp1 = new ArraySlice<byte>(buffer, 13, plaintextBuffer.Count); 
			ArraySlice<byte> tmp2 = new ArraySlice<byte>(buffer, 13 + plaintextBuffer.Count, 16);
			int additionalBytes = encryptor.affdt(
					plaintextBuffer, tmp1, cynjw, tmp2, wbudh);
			// The 16-byte tag and the 13 bytes of header and explicit part are added. For example,
			// if affdt returns 100, the total is 129 and bytes 3-4 become 0x00 0x7C (124).
			additionalBytes += 16;
			additionalBytes += 13;
			buffer[3] = (byte)((additionalBytes - 5) >> 8);
			buffer[4] = (byte)((additionalBytes - 5) & 255);
			// This copy runs after encryption because the plaintext is read from offset 5, which
			// these 8 bytes overwrite.
			Array.Copy(dqqvp, 0, buffer, 5, 8);
			return additionalBytes;
		}

		public override void qqmlq()
		{
			this.encryptor.Dispose(); 
		}
	}

	internal class GcmRecordDecryptor : gskvr
	{
		private readonly djsmz decryptor;
		private long sequenceNumber;
		
		public GcmRecordDecryptor(djsmz bufferCrypt, byte[] key) : base(key)
		{
			this.decryptor = bufferCrypt;
		}

		/// <summary>
		/// This reverses the encryptor's layout: it reads the explicit bytes at 5, the ciphertext
		/// at 13 and the tag at the end, and writes the plaintext at 5.
		/// </summary>
		public override int yvkkq(byte[] buffer, int length)
		{
			ArraySlice<byte> mac = new ArraySlice<byte>(buffer, length - 16, 16);
			Array.Copy(buffer, 5, zphqt, 4, 8);
			// Removes the 8 explicit bytes and the 16-byte tag. For example, 129 becomes 105, so
			// the header records 100, the same value the encryptor put in its additional data.
			length -= 24;
			buffer[3] = (byte)((length - 5) >> 8);
			buffer[4] = (byte)((length - 5) & 255);
			
			Array.Copy(buffer, 0, dqqvp, 8, 5); 
			ByteUtil.zmlxu(dqqvp, 0, sequenceNumber);
			sequenceNumber++;
			
			try
			{
				ArraySlice<byte> src = new ArraySlice<byte>(buffer, 13, length - 5);
				ArraySlice<byte> data1 = new ArraySlice<byte>(buffer, 5, src.Count);
				return decryptor.ixwkp(src, data1, cynjw, mac, wbudh) + 5;
			}
			catch (Exception inner)
			{
					throw new TlsException(TlsAlertDescription.DecryptionFailed, inner);
			}
		}

		public override void qqmlq()
		{
			this.decryptor.Dispose();
		}
	}

	/// <summary>
	/// The 12-byte nonce is the fixed IV with its last 8 bytes XORed with the sequence bytes. The
	/// 13 bytes of additional data are 8 sequence bytes plus the 5-byte header. No nonce bytes are
	/// sent with the record.
	/// </summary>
	internal abstract class XorNonceRecordCipher : qiyjm
	{
		protected readonly byte[] fixedIv;
		protected readonly byte[] nonce;
		protected readonly byte[] additionalData;
		
		[ommug]
		protected ArraySlice<byte> nonceBuffer;
		
		[ommug]
		protected ArraySlice<byte> additionalDataBuffer;
		
		public XorNonceRecordCipher(byte[] iv)
		{
			fixedIv = iv;
			nonce = new byte[12]; 
			nonceBuffer = (ArraySlice<byte>)nonce;
			additionalData = new byte[13];
			additionalDataBuffer = (ArraySlice<byte>)additionalData;
		}
	}

	internal class XorNonceRecordEncryptor : XorNonceRecordCipher
	{
		private readonly ppvms encryptor;
		private long sequenceNumber;
		
		public XorNonceRecordEncryptor(ppvms encryptiongCipher, byte[] iv) : base(iv)
		{
			this.encryptor = encryptiongCipher;
		}

		public override int yvkkq(byte[] buffer, int length)
		{
			ByteUtil.zmlxu(additionalData, 0, sequenceNumber);
			sequenceNumber++;
			Array.Copy(buffer, 0, additionalData, 8, 5);
			// fixedIv must be no longer than 12 bytes, or CopyTo throws.
			fixedIv.CopyTo(nonce, 0);
			for (int index = 0; index < 8; ++index)
				nonce[index + 4] ^= additionalData[index];
			               
			ArraySlice<byte> tmp1;
			int additionalBytes;
			tmp1 = new ArraySlice<byte>(buffer, 5, length - 5);
			// The record is encrypted in place at offset 5, and the tag goes right after the
			// ciphertext.
			additionalBytes = encryptor.affdt(
					tmp1, tmp1,
					nonceBuffer, ArrayUtil.AsMemory<byte>(buffer, 5 + tmp1.Count, 16),
					additionalDataBuffer);
			// Only the tag and the header are added. For example, a return of 100 gives 121, and
			// the header length becomes 116.
			additionalBytes += 16;
			additionalBytes += 5;
			buffer[3] = (byte)((additionalBytes - 5) >> 8); 
			buffer[4] = (byte)((additionalBytes - 5) & 255);
			return additionalBytes;
		}

		public override void qqmlq()
		{
			this.encryptor.Dispose();
		}
	}

	internal class XorNonceRecordDecryptor : XorNonceRecordCipher
	{
		private readonly djsmz decryptor;
		private long sequenceNumber;
		
		public XorNonceRecordDecryptor(djsmz decryptingServer, byte[] iv) : base(iv)
		{
			this.decryptor = decryptingServer;
		}

		public override int yvkkq(byte[] buffer, int length)
		{
			ArraySlice<byte> mac = new ArraySlice<byte>(buffer, length - 16, 16);
			// Only the tag is removed before the header is rewritten, which matches the length the
			// encryptor used as additional data.
			length -= 16;
			buffer[3] = (byte)((length - 5) >> 8);
			buffer[4] = (byte)((length - 5) & 255);
			
			Array.Copy(buffer, 0, additionalData, 8, 5);
			ByteUtil.zmlxu(additionalData, 0, sequenceNumber);
			sequenceNumber++;
			
			fixedIv.CopyTo(nonce, 0);
			for (int index = 0; index < 8; ++index)
				nonce[index + 4] ^= additionalData[index];
				
			try
			{
				ArraySlice<byte> tmp1 = new ArraySlice<byte>(buffer, 5, length - 5);
				return decryptor.ixwkp(tmp1, tmp1, nonceBuffer, mac, additionalDataBuffer) + 5;
			}
			catch (Exception inner)
			{
				throw new TlsException(TlsAlertDescription.DecryptionFailed, inner);
			}
		}

		public override void qqmlq()
		{
			this.decryptor.Dispose();
		}
	}	

	/// <summary>
	/// Every field except SelectedChain and Description is fixed at construction or through
	/// SetAvailableChains. The three-argument constructor starts with
	/// ArraySlice&lt;CertificateChain&gt;.Empty as the available chains.
	/// </summary>
	internal class CertificateRequestInfo
	{
		[ommug]
		private OneOrMany<string> acceptableIssuers;
		private string hostName;
		private bool flag;
		private ArraySlice<CertificateChain> availableChains;
		private ArraySlice<CertificateChain> selectedChain;
		private string description;

		public CertificateRequestInfo(string hostName, OneOrMany<string> issuers, bool flag) : 
				this(hostName, issuers, ArraySlice<CertificateChain>.Empty, flag)
		{
		}

		public CertificateRequestInfo(string hostName, OneOrMany<string> issuers, 
			ArraySlice<CertificateChain> chains, bool flag)
		{
			HostName = hostName;
			acceptableIssuers = issuers;
			Flag = flag;
			AvailableChains = chains;
		}

		public void SetAvailableChains(ArraySlice<CertificateChain> chains)
		{
			AvailableChains = chains;
		}
		
		public string HostName { get { return hostName; } private set { hostName = value; } }

		public OneOrMany<string> AcceptableIssuers { get { return acceptableIssuers; } }
		
		public bool Flag { get { return flag; } private set { flag = value; } }

		public ArraySlice<CertificateChain> AvailableChains
		{
			get { return availableChains; }
			private set { availableChains = value; }
		}

		public ArraySlice<CertificateChain> SelectedChain { get { return selectedChain; } set { selectedChain = value; } }
		public string Description { get { return description; } set { description = value; } }
	}

	internal class DefaultCertificateRequestHandler : ypqje
	{
		private DefaultCertificateRequestHandler() { }

		void ypqje.iayst(CertificateRequestInfo info)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			// The default choice is simply every available chain, and a null info throws
			// ArgumentNullException.
			info.SelectedChain = info.AvailableChains;
		}

		public static readonly DefaultCertificateRequestHandler Instance = new DefaultCertificateRequestHandler();
	}

	internal class DefaultSessionCache : dswky
	{
		public static dswky Default { get { return instance; } }

		private DefaultSessionCache() { }

		/// <summary>
		/// cqupf is always called before the lookup. Lookups and stores both derive their key
		/// through wkcit, so an id stored by uwzrt is found again by wwfau.
		/// </summary>
		public Rebex.Net.TlsSession wwfau(byte[] data)
		{
			Rebex.Net.TlsSession.Cleanup();
			return Rebex.Net.TlsSession.Find(Rebex.Net.TlsSession.GetId(data));
		}

		public void uwzrt(byte[] id, Rebex.Net.TlsSession session)
		{
			Rebex.Net.TlsSession.Add(Rebex.Net.TlsSession.GetId(id), session);
		}

		private static readonly dswky instance = new DefaultSessionCache();
	}
	
	[Serializable]
	internal abstract class HandshakeMessage
	{
		private ContentType messageType;

		public abstract int Length { get; }
		public abstract void Write(byte[] data, int offset);

		public ContentType MessageType { get { return messageType; } }
		/// <summary>
		/// Write must fill exactly Length bytes starting at the given offset, because ToArray sizes
		/// the array from Length.
		/// </summary>
		public byte[] ToArray()
		{
			byte[] data = new byte[Length];
			Write(data, 0);
			return data;
		}

		public HandshakeMessage(ContentType type)
		{
			messageType = type;
		}
	}

	internal class ChangeCipherSpecMessage : HandshakeMessage
	{
		public override int Length { get { return 1; } }

		public override void Write(byte[] data, int offset)
		{
			// The message is always the single byte 1, so the one shared Instance can be reused
			// for every message.
			data[offset] = 1;
		}

		public ChangeCipherSpecMessage() : base(ContentType.cpycc) { }
		
		public static readonly ChangeCipherSpecMessage Instance = new ChangeCipherSpecMessage();
	}
}
