/*
 * Describes one key algorithm of the CNG keys: its name, the CNG algorithm its provider is opened
 * with, its key blob types and the codec that turns the blobs into key infos. xcfbw finds the
 * descriptor of a name: ECDSA and ECDH on P-256, P-384 and P-521, X25519 ("curve25519-sha256")
 * and ML-DSA (mldsa44, mldsa65, mldsa87); the finite-field Diffie-Hellman descriptors are made
 * by modulus length alone. Off Windows there are none. The provider is opened on first use and
 * kept for the process.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Rebex.Security.Cryptography;

namespace pririvia
{
	[tjodl("windows")]
	internal sealed class ejjws
	{
		private static readonly Dictionary<string, ejjws> descriptors = new Dictionary<string, ejjws>();

		private static readonly Dictionary<int, ejjws> dhDescriptors = new Dictionary<int, ejjws>();

		private static readonly object syncRoot = new object();

		private readonly lafhq name;

		private readonly KeyFormat format;

		private qlomz provider;

		private ejjws(lafhq name, KeyFormat format)
		{
			this.name = name;
			this.format = format;
		}

		/// <summary>
		/// The key blob types and codec of an algorithm.
		/// </summary>
		internal sealed class KeyFormat
		{
			private readonly orzbz sizes;

			private readonly vsuhi formatter;

			private readonly string privateBlobType;

			private readonly string publicBlobType;

			public KeyFormat(orzbz sizes, vsuhi formatter, string privateBlobType, string publicBlobType)
			{
				this.sizes = sizes;
				this.formatter = formatter;
				this.privateBlobType = privateBlobType;
				this.publicBlobType = publicBlobType;
			}

			public orzbz thrfb
			{
				get { return sizes; }
			}

			public vsuhi lhwax
			{
				get { return formatter; }
			}

			public string rvgdu
			{
				get { return privateBlobType; }
			}

			public string skgoy
			{
				get { return privateBlobType; }
			}

			public string sispn
			{
				get { return publicBlobType; }
			}

			public string badhk
			{
				get { return publicBlobType; }
			}
		}

		public lafhq hzgnx
		{
			get { return name; }
		}

		public AsymmetricKeyAlgorithmId nkwkr
		{
			get { return name.kxoim; }
		}

		public KeyFormat gxfxo
		{
			get { return format; }
		}

		/// <summary>
		/// The open CNG provider of the algorithm.
		/// </summary>
		public qlomz iyaxk
		{
			get
			{
				lock (syncRoot)
				{
					if (provider == null)
					{
						qlomz opened = new qlomz(name.sezcp.gnuwl);
						if (name.pdkbt == SshAlgorithmNames.nyobj)
						{
							byte[] curve = Encoding.Unicode.GetBytes(BCryptNative.CurveCurve25519 + "\0");
							BCryptNative.CheckStatus(BCryptNative.BCryptSetProperty((BCryptNative.SafeAlgorithmHandle)opened, BCryptNative.EccCurveNameProperty, curve, curve.Length, 0));
						}
						provider = opened;
					}
					return provider;
				}
			}
		}

		/// <summary>
		/// Creates a key of the algorithm, with no key material yet.
		/// </summary>
		public myzat zathn()
		{
			switch (nkwkr)
			{
			case AsymmetricKeyAlgorithmId.MLDsa:
				return new kglrg(this);
			case AsymmetricKeyAlgorithmId.DiffieHellman:
				return new wnqrb(this);
			default:
				return new zarvu(this);
			}
		}

		/// <summary>
		/// Finds the descriptor of an algorithm name; null (or an exception when asked) when CNG
		/// lacks the algorithm.
		/// </summary>
		public static ejjws xcfbw(string algorithmName, bool throwIfUnsupported)
		{
			ejjws descriptor = null;
			if (algorithmName != null && CryptoHelper.IsBCryptSupported)
			{
				lock (syncRoot)
				{
					if (!descriptors.TryGetValue(algorithmName, out descriptor))
					{
						descriptor = Create(algorithmName);
						if (descriptor != null)
						{
							descriptors.Add(algorithmName, descriptor);
						}
					}
				}
			}
			if (descriptor == null && throwIfUnsupported)
			{
				throw new CryptographicException("Unsupported key algorithm" + ((algorithmName != null) ? " '" + algorithmName + "'." : "."));
			}
			return descriptor;
		}

		/// <summary>
		/// The descriptor of finite-field Diffie-Hellman keys with the given modulus length.
		/// </summary>
		internal static ejjws ForDiffieHellman(int modulusLength)
		{
			string algorithmName = SshAlgorithmNames.gftph + SshAlgorithmNames.xnvhf + modulusLength.ToString(CultureInfo.InvariantCulture);
			lock (syncRoot)
			{
				ejjws descriptor;
				if (!dhDescriptors.TryGetValue(modulusLength, out descriptor))
				{
					lafhq dhName = new lafhq(algorithmName, qweuo.None, yrpfu.socss, AsymmetricKeyAlgorithmId.DiffieHellman);
					descriptor = new ejjws(dhName, new KeyFormat(new orzbz(modulusLength, modulusLength), new zvzkc(), BCryptNative.DhPrivateBlob, BCryptNative.DhPublicBlob));
					dhDescriptors.Add(modulusLength, descriptor);
				}
				return descriptor;
			}
		}

		private static ejjws Create(string algorithmName)
		{
			string name, curveOid;
			AsymmetricKeyAlgorithmId algorithm;
			int length, keySize, publicMagic;
			HashingAlgorithmId hashAlgorithm;
			if (eodht.kbadu(algorithmName, out name, out algorithm, out curveOid, out length, out keySize, out publicMagic, out hashAlgorithm))
			{
				if (name != algorithmName)
				{
					return null;
				}
				qweuo type = (algorithm == AsymmetricKeyAlgorithmId.ECDH) ? qweuo.kzfgw : qweuo.prwgi;
				yrpfu tag;
				orzbz sizes;
				if (name == SshAlgorithmNames.nyobj)
				{
					tag = new yrpfu(BCryptNative.AlgEcdh);
					sizes = new orzbz(keySize, 255);
				}
				else
				{
					tag = new yrpfu(((algorithm == AsymmetricKeyAlgorithmId.ECDH) ? BCryptNative.AlgEcdh : BCryptNative.AlgEcdsa) + "_P" + keySize);
					sizes = new orzbz(keySize, keySize);
				}
				lafhq ecName = new lafhq(name, type, tag, algorithm);
				return new ejjws(ecName, new KeyFormat(sizes, new csqxu(ecName, sizes), BCryptNative.EccPrivateBlob, BCryptNative.EccPublicBlob));
			}

			switch (algorithmName)
			{
			case SshAlgorithmNames.wxpwn:
			case SshAlgorithmNames.ignqq:
			case SshAlgorithmNames.kjwid:
				lafhq mlDsaName = new lafhq(algorithmName, qweuo.None, new yrpfu(BCryptNative.AlgMlDsa), AsymmetricKeyAlgorithmId.MLDsa);
				return new ejjws(mlDsaName, new KeyFormat(new orzbz(eodht.vusfp(algorithmName), eodht.vusfp(algorithmName)), null, BCryptNative.PqDsaPrivateBlob, BCryptNative.PqDsaPublicBlob));
			default:
				return null;
			}
		}
	}
}
