/*
 * Holds an ML-DSA private key as a 32-byte seed, an expanded key, or both, and moves it to and
 * from ASN.1 through the IAsnNode callbacks. The public constructor checks sizes against the named
 * variant. When parsing, kqhzt picks one of three encodings by the element's tag and builds an
 * inner handler, and the later dmwqb, vlksc and iekrt calls are forwarded to it. ryllp writes back
 * the form that matches whichever values are set.
 */
using System;
using System.Security.Cryptography;

namespace pririvia
{
	internal class MlDsaPrivateKey : IAsnNode
	{
		/// <summary>
		/// Returns the seed bytes, or null when the key holds only an expanded key.
		/// </summary>
		public byte[] Seed
		{
			get
			{
				if (seedValue != null)
				{
					return seedValue.jegdb;
				}
				return null;
			}
		}

		public byte[] ExpandedKey
		{
			get
			{
				if (keyValue != null)
				{
					return keyValue.jegdb;
				}
				return null;
			}
		}

		internal MlDsaPrivateKey()
		{
		}

		/// <summary>
		/// At least one of seed and expandedKey must be given, and a seed must be exactly 32 bytes.
		/// </summary>
		public MlDsaPrivateKey(string algName, byte[] seed, byte[] expandedKey)
		{
			if (!CryptoInternals.SignatureFormatHelper.IsMLDsaAlgorithm(algName))
			{
				throw new ArgumentException("ML-DSA algorithm expected.", "algName");
			}
			if (seed == null && expandedKey == null)
			{
				throw new ArgumentException("At least one value has to be specified.");
			}
			if (seed != null)
			{
				if (seed.Length != 32)
				{
					throw new ArgumentException("Invalid seed length.", "seed");
				}
				seedValue = new hpkkf(seed);
			}
			if (expandedKey != null)
			{
				// Each variant is accepted by its dotted identifier or its short name, and the
				// expanded key must have that variant's size. For example, mldsa65 takes 4032
				// bytes, so a 2560-byte key given with it throws. A name that passed the first
				// check but is none of these six also throws here.
				switch (algName)
				{
				case "2.16.840.1.101.3.4.3.17":
				case "mldsa44":
					if (expandedKey.Length != 2560)
					{
						throw new ArgumentException("Invalid key length.", "expandedKey");
					}
					break;
				case "2.16.840.1.101.3.4.3.18":
				case "mldsa65":
					if (expandedKey.Length != 4032)
					{
						throw new ArgumentException("Invalid key length.", "expandedKey");
					}
					break;
				case "2.16.840.1.101.3.4.3.19":
				case "mldsa87":
					if (expandedKey.Length != 4896)
					{
						throw new ArgumentException("Invalid key length.", "expandedKey");
					}
					break;
				default:
					throw new ArgumentException("ML-DSA algorithm expected.", "algName");
				}
				keyValue = new hpkkf(expandedKey);
			}
		}

		void IAsnNode.kqhzt(AsnType tag, bool constructed, int index)
		{
			switch (tag)
			{
			// A tohts element is accepted only at index 65536, and its content goes to a jcgmf
			// built around a new seed holder with 0 and terba. A bare terba at index 0 holds just
			// the expanded key, and axsqx holds the seed followed by the key.
			case AsnType.tohts:
				if (index != 65536)
				{
					throw new CryptographicException("Unexpected ASN.1 position.");
				}
				inner = new jcgmf(seedValue = new hpkkf(), 0, AsnType.terba);
				break;
			case AsnType.terba:
				if (index != 0)
				{
					throw new CryptographicException("Unexpected ASN.1 position.");
				}
				inner = keyValue = new hpkkf();
				break;
			case AsnType.axsqx:
				inner = new SeedWithKey(seedValue = new hpkkf(), keyValue = new hpkkf());
				break;
			default:
				throw new CryptographicException("Unexpected ASN.1 data.");
			}
			AsnSerializer.drxsh(tag, tag, constructed);
		}

		IAsnNode IAsnNode.dmwqb(AsnType tag, bool constructed, int index)
		{
			return inner.dmwqb(tag, constructed, index);
		}

		void IAsnNode.vlksc(byte[] data, int offset, int count)
		{
			inner.vlksc(data, offset, count);
		}

		void IAsnNode.iekrt()
		{
			inner.iekrt();
			// Parsing has no algorithm name, so the expanded key may have any of the three variant
			// sizes. The seed, if present, must still be 32 bytes.
			if (seedValue == null && keyValue == null)
			{
				throw new CryptographicException("No key or seed is present.");
			}
			if (seedValue != null && seedValue.qsjjo != 32)
			{
				throw new CryptographicException("Unexpected seed length.");
			}
			if (keyValue != null)
			{
				switch (keyValue.qsjjo)
				{
				case 2560:
				case 4032:
				case 4896:
					break;
				default:
					throw new CryptographicException("Unexpected key length.");
				}
			}
		}

		void IAsnNode.ryllp(DerWriter writer)
		{
			if (inner != null)
			{
				inner.ryllp(writer);
				return;
			}
			// A seed alone is written through kxtzr with 0, a key alone through bagsm, and both as
			// a two-element paggj sequence with the seed first.
			if (keyValue == null)
			{
				writer.kxtzr(0, seedValue);
			}
			else if (seedValue == null)
			{
				writer.bagsm(keyValue);
			}
			else
			{
				writer.paggj(new IAsnNode[2] { seedValue, keyValue });
			}
		}

		private IAsnNode inner;

		private hpkkf seedValue;

		private hpkkf keyValue;

		/// <summary>
		/// Reads and writes the form that holds both values: child 0 is the seed, child 1 is the
		/// expanded key, and any further child throws.
		/// </summary>
		private class SeedWithKey : IAsnNode
		{
			public SeedWithKey(hpkkf seed, hpkkf expandedKey)
			{
				seedElement = seed;
				keyElement = expandedKey;
			}

			public void kqhzt(AsnType tag, bool constructed, int index)
			{
				AsnSerializer.drxsh(AsnType.axsqx, tag, constructed);
			}

			public IAsnNode dmwqb(AsnType tag, bool constructed, int index)
			{
				switch (index)
				{
				case 0:
					return seedElement;
				case 1:
					return keyElement;
				default:
					throw new CryptographicException("Unexpected ASN.1 position.");
				}
			}

			public void iekrt()
			{
			}

			public void vlksc(byte[] data, int offset, int count)
			{
			}

			public void ryllp(DerWriter writer)
			{
				writer.paggj(new IAsnNode[2] { seedElement, keyElement });
			}

			private hpkkf seedElement;

			private hpkkf keyElement;
		}
	}
}
