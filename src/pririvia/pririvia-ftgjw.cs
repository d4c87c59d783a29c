/*
 * Pairs a public-key algorithm with a private key: encryption, verification and public key info go
 * to the public half, while decryption, signing and private export go to the private half. For
 * some requests, decryption and signing go through a copy of the private key made by a factory,
 * created on first use and then cached. Also deletes a key container, described by copied CSP
 * settings, on dispose or finalization. Supplies `lsmxn` nodes that receive parsed content through
 * kqhzt, dmwqb, vlksc and iekrt in that order, and write themselves out through ryllp.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
	internal sealed class ftgjw : jltkn, ingjl, yjhbj, wmxlt, IDisposable
	{
		private readonly jltkn publicKeyAlgorithm;

		private readonly AsymmetricKeyAlgorithmId algorithmId;

		private readonly kmlnu privateKey;

		/// <summary>
		/// Null until GetModernKey first succeeds, then reused for later calls and disposed with
		/// the other keys.
		/// </summary>
		private jltkn modernKey;

		private bool disposed;

		public string nxkel => publicKeyAlgorithm.nxkel;

		public int KeySize => publicKeyAlgorithm.KeySize;

		public AsymmetricKeyAlgorithmId kukge => algorithmId;

		public ftgjw(jltkn publicKeyAlgorithm, kmlnu privateKey)
		{
			if (publicKeyAlgorithm == null)
			{
				throw new ArgumentNullException("publicKeyAlgorithm");
			}
			if (privateKey == null)
			{
				throw new ArgumentNullException("privateKey");
			}
			this.publicKeyAlgorithm = publicKeyAlgorithm;
			algorithmId = publicKeyAlgorithm.kukge;
			this.privateKey = privateKey;
		}

		/// <summary>
		/// Always reports support whatever the parameters; xruzr throws later if the public key
		/// does not implement yjhbj.
		/// </summary>
		bool yjhbj.rutke(ucuop parameters)
		{
			return true;
		}

		byte[] yjhbj.xruzr(byte[] data, ucuop parameters)
		{
			yjhbj encryptor = publicKeyAlgorithm as yjhbj;
			if (encryptor == null)
			{
				throw new CryptographicException("Not supported for this key algorithm.");
			}
			return encryptor.xruzr(data, parameters);
		}

		byte[] yjhbj.qyobp(byte[] data, ucuop parameters)
		{
			kmlnu key = privateKey;
			// The copied key is used only for padding lofqj.ururl with a hash other than SHA1 on
			// an njgja private key; for example, ururl with SHA256 goes to the copy, while ururl
			// with SHA1 goes straight to the private key. If no copy can be made, or it lacks
			// yjhbj, the private key is used too.
			if (parameters.panab == lofqj.ururl && parameters.fhtyp != HashingAlgorithmId.SHA1 && privateKey is njgja)
			{
				yjhbj decryptor = GetModernKey() as yjhbj;
				if (decryptor != null)
				{
					return decryptor.qyobp(data, parameters);
				}
			}
			return key.qyobp(data, parameters);
		}

		bool ingjl.obvtf(jczsk parameters)
		{
			return true;
		}

		byte[] ingjl.hgrdf(byte[] hash, jczsk parameters)
		{
			kmlnu key = privateKey;
			// Same fallback rule as decryption, but the only test is padding rawde.gcioz on an
			// njgja private key; the hash is not checked.
			if (parameters.fgqxb == rawde.gcioz && privateKey is njgja)
			{
				ingjl signer = GetModernKey() as ingjl;
				if (signer != null)
				{
					return signer.hgrdf(hash, parameters);
				}
			}
			return key.hgrdf(hash, parameters);
		}

		bool ingjl.munri(byte[] hash, byte[] signature, jczsk parameters)
		{
			ingjl verifier = publicKeyAlgorithm as ingjl;
			if (verifier == null)
			{
				throw new CryptographicException("Not supported for this key algorithm.");
			}
			return verifier.munri(hash, signature, parameters);
		}

		PublicKeyInfo wmxlt.envjc()
		{
			wmxlt keyInfoProvider = publicKeyAlgorithm as wmxlt;
			if (keyInfoProvider != null)
			{
				return keyInfoProvider.envjc();
			}
			throw new CryptographicException("Not supported for this key algorithm.");
		}

		PrivateKeyInfo wmxlt.xdjto(bool exportable)
		{
			return privateKey.xdjto(exportable);
		}

		System.Security.Cryptography.CspParameters wmxlt.vaxno()
		{
			return privateKey.vaxno();
		}

		/// <summary>
		/// When nothing is cached and CryptoHelper.amoox is false, it returns null. Otherwise it
		/// exports the private key, as exportable only when CryptoHelper.hrzpb is false, and wraps
		/// any export failure. If aynaf.ppqoa finds no factory, it returns null without caching, so
		/// the next call exports again.
		/// </summary>
		private jltkn GetModernKey()
		{
			jltkn key = modernKey;
			if (key == null && CryptoHelper.amoox)
			{
				PrivateKeyInfo keyInfo;
				try
				{
					bool exportable = !CryptoHelper.hrzpb;
					keyInfo = privateKey.xdjto(exportable);
				}
				catch (Exception innerException)
				{
					throw new CryptographicException("Unable to transfer private key to a modern provider.", innerException);
				}
				azvxa factory = aynaf.ppqoa(keyInfo.rpqxd());
				if (factory == null)
				{
					return null;
				}
				modernKey = key = factory.yotoz(keyInfo);
			}
			return key;
		}

		public void Dispose()
		{
			// The flag makes repeated Dispose calls do nothing after the first.
			if (!disposed)
			{
				disposed = true;
				xjexe.mczso(privateKey);
				xjexe.mczso(modernKey);
				xjexe.mczso(publicKeyAlgorithm);
			}
		}
	}
	/// <summary>
	/// Copies the CSP settings when constructed, so later changes to the caller's CspParameters do
	/// not change which container is deleted.
	/// </summary>
	[tjodl("windows")]
	internal class jaybn : IDisposable
	{
		private readonly int providerType;

		private readonly string providerName;

		private readonly string keyContainerName;

		private readonly int keyNumber;

		private readonly CspProviderFlags flags;

		private bool deleteKey;

		public jaybn(System.Security.Cryptography.CspParameters parameters)
		{
			providerType = parameters.ProviderType;
			providerName = parameters.ProviderName;
			keyContainerName = parameters.KeyContainerName;
			keyNumber = parameters.KeyNumber;
			flags = parameters.Flags;
			deleteKey = true;
		}

		/// <summary>
		/// Passing false keeps the container; new instances default to deleting it.
		/// </summary>
		public void wqppk(bool value)
		{
			deleteKey = value;
		}

		~jaybn()
		{
			DeleteKey(false);
		}

		public void Dispose()
		{
			DeleteKey(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose and the finalizer share this path and the disposing argument is not read. It
		/// rebuilds CspParameters from the stored fields and hands them to yjxjf.hzcvq with false.
		/// </summary>
		private void DeleteKey(bool disposing)
		{
			if (deleteKey)
			{
				yjxjf.hzcvq(new System.Security.Cryptography.CspParameters
				{
					ProviderType = providerType,
					ProviderName = providerName,
					KeyContainerName = keyContainerName,
					KeyNumber = keyNumber,
					Flags = flags
				}, false);
			}
		}
	}
	/// <summary>
	/// Wraps a node under a tag. Only the outer header is checked here; the inner node then sees
	/// its own stored type, not the type that was read.
	/// </summary>
	internal class jcgmf : lsmxn
	{
		private lsmxn inner;

		private readonly int tag;

		private readonly obnwk innerType;

		internal lsmxn gymbz => inner;

		public int tqmnv => tag;

		public jcgmf(lsmxn inner, int tag, obnwk innerType)
		{
			if (inner == null)
			{
				throw new ArgumentNullException("inner");
			}
			this.inner = inner;
			this.tag = tag;
			this.innerType = innerType;
		}

		/// <summary>
		/// Checks the read type against obnwk.tohts, then forwards innerType so the inner node's
		/// kqhzt gets its expected type.
		/// </summary>
		public void kqhzt(obnwk type, bool constructed, int length)
		{
			mcnos.drxsh(obnwk.tohts, type, constructed);
			inner.kqhzt(innerType, constructed, length);
		}

		public lsmxn dmwqb(obnwk type, bool constructed, int length)
		{
			return inner.dmwqb(type, constructed, length);
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
			inner.vlksc(buffer, offset, count);
		}

		public void iekrt()
		{
			inner.iekrt();
		}

		void lsmxn.ryllp(kuwyz writer)
		{
			writer.kxtzr(tag, inner);
		}
	}
	/// <summary>
	/// On parse, records whether the outer header was constructed. Nested nodes are allowed only
	/// when both this header and the child are constructed, and raw bytes only when the header is
	/// primitive.
	/// </summary>
	internal class kqays : iuqaq, lsmxn
	{
		private readonly lsmxn inner;

		private bool isConstructed;

		public kqays(lsmxn inner, int tag)
			: base(inner, tag)
		{
			this.inner = inner;
		}

		void lsmxn.kqhzt(obnwk type, bool constructed, int length)
		{
			isConstructed = constructed;
			mcnos.drxsh(obnwk.tohts, type, true);
		}

		lsmxn lsmxn.dmwqb(obnwk type, bool constructed, int length)
		{
			if (!isConstructed || !constructed)
			{
				throw new CryptographicException("Unable to parse explicit node.");
			}
			// Resolves to the base class's public dmwqb, because the explicit interface member
			// cannot be called by name.
			return dmwqb(type, constructed, length);
		}

		void lsmxn.vlksc(byte[] buffer, int offset, int count)
		{
			if (isConstructed)
			{
				throw new CryptographicException("Unable to parse explicit node.");
			}
			inner.vlksc(buffer, offset, count);
		}
	}
	/// <summary>
	/// Collects raw bytes. kqhzt opens a buffer, vlksc and any nested child append to it, and iekrt
	/// moves the bytes into data. xrtrc returns the buffer contents while parsing is under way.
	/// </summary>
	internal class rhvol : qqcbn, lsmxn, IComparable<rhvol>
	{
		private byte[] data;

		private MemoryStream buffer;

		private qqcbn child;

		public byte[] xrtrc
		{
			get
			{
				if (buffer != null)
				{
					return buffer.ToArray();
				}
				return data;
			}
		}

		public rhvol(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			this.data = data;
		}

		internal rhvol()
		{
		}

		/// <summary>
		/// Copies only finished data; bytes still in an open buffer are not carried over.
		/// </summary>
		public rhvol xvcfw()
		{
			rhvol copy = new rhvol();
			if (data != null)
			{
				copy.data = (byte[])data.Clone();
			}
			return copy;
		}

		public void kqhzt(obnwk type, bool constructed, int length)
		{
			buffer = new MemoryStream();
		}

		/// <summary>
		/// One child is created and reused for every nested level, so all nested content lands flat
		/// in the same buffer.
		/// </summary>
		public virtual lsmxn dmwqb(obnwk type, bool constructed, int length)
		{
			if (child == null)
			{
				child = new ChildNode(this);
			}
			return child;
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
			this.buffer.Write(buffer, offset, count);
		}

		public virtual void iekrt()
		{
			data = buffer.ToArray();
			buffer.Close();
			buffer = null;
			child = null;
		}

		void lsmxn.ryllp(kuwyz writer)
		{
			writer.kgzwd(data);
		}

		/// <summary>
		/// Orders by unsigned bytes, and a prefix sorts first; null data sorts lowest. Example:
		/// {1,2} against {1,2,0} gives -1, and {2} against {1,9} gives 1.
		/// </summary>
		int IComparable<rhvol>.CompareTo(rhvol other)
		{
			byte[] array = xrtrc;
			byte[] array2 = other?.xrtrc;
			if (array == null)
			{
				if (array2 == null)
				{
					return 0;
				}
				return -1;
			}
			if (array2 == null)
			{
				return 1;
			}
			int num = Math.Min(array.Length, array2.Length);
			for (int i = 0; i < num; i++)
			{
				int num2 = array[i].CompareTo(array2[i]);
				if (num2 != 0)
				{
					return num2;
				}
			}
			return array.Length.CompareTo(array2.Length);
		}

		/// <summary>
		/// Ignores structure and forwards every byte to the owner's buffer.
		/// </summary>
		private class ChildNode : qqcbn, lsmxn
		{
			private readonly rhvol owner;

			public ChildNode(rhvol owner)
			{
				this.owner = owner;
			}

			public void kqhzt(obnwk type, bool constructed, int length)
			{
			}

			public lsmxn dmwqb(obnwk type, bool constructed, int length)
			{
				return this;
			}

			public void vlksc(byte[] buffer, int offset, int count)
			{
				owner.vlksc(buffer, offset, count);
			}

			public void iekrt()
			{
			}

			void lsmxn.ryllp(kuwyz writer)
			{
			}
		}
	}
	/// <summary>
	/// Write-only: any parse call throws. Output places the inner node's encoding between kevhk and
	/// uypzi.
	/// </summary>
	internal class edqdw : lsmxn
	{
		private readonly lsmxn inner;

		public edqdw(lsmxn inner)
		{
			this.inner = inner;
		}

		void lsmxn.kqhzt(obnwk type, bool constructed, int length)
		{
			throw new NotSupportedException();
		}

		lsmxn lsmxn.dmwqb(obnwk type, bool constructed, int length)
		{
			throw new NotSupportedException();
		}

		void lsmxn.iekrt()
		{
			throw new NotSupportedException();
		}

		void lsmxn.vlksc(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		void lsmxn.ryllp(kuwyz writer)
		{
			writer.kevhk();
			inner.ryllp(writer);
			writer.uypzi();
		}
	}
	/// <summary>
	/// A shared instance that accepts any content and discards it. dmwqb returns itself, so nested
	/// content is dropped too, and ryllp writes nothing.
	/// </summary>
	internal sealed class zhjyg : lsmxn
	{
		public static readonly zhjyg ktoim = new zhjyg();

		private zhjyg()
		{
		}

		public void kqhzt(obnwk type, bool constructed, int length)
		{
		}

		public lsmxn dmwqb(obnwk type, bool constructed, int length)
		{
			return this;
		}

		public void vlksc(byte[] buffer, int offset, int count)
		{
		}

		public void iekrt()
		{
		}

		void lsmxn.ryllp(kuwyz writer)
		{
		}
	}
}
