/*
 * Converts elliptic-curve keys between the CNG key blobs and the encoded forms. A CNG ECC blob
 * (BCRYPT_ECCKEY_BLOB) is a little-endian magic and a coordinate length in bytes, then X and Y
 * and, in a private blob, d, each that long. The magic tells the algorithm (ECDSA or ECDH), the
 * curve (P-256, P-384, P-521, or a generic curve such as curve25519) and whether the blob is
 * public or private. An encoded public key is the uncompressed point 04||X||Y, or the 32-byte
 * u-coordinate of an X25519 key, which a CNG blob holds as X with Y zero.
 */
using System;
using System.Buffers.Binary;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
	internal static class xatbh
	{
		private const int HeaderLength = 8;

		private const int X25519Length = 32;

		private const int GenericEcdhPublicMagic = 0x504B4345;

		private const int GenericEcdhPrivateMagic = 0x564B4345;

		/// <summary>
		/// The key kind used for key agreement with keys of the given kind.
		/// </summary>
		public static qweuo vsrxt(qweuo keyType)
		{
			switch (keyType)
			{
			case qweuo.prwgi:
			case qweuo.kzfgw:
				return qweuo.kzfgw;
			default:
				return qweuo.None;
			}
		}

		/// <summary>
		/// The key kind for private key blobs; throws for a kind that has none.
		/// </summary>
		public static qweuo iklgp(qweuo keyType)
		{
			switch (keyType)
			{
			case qweuo.prwgi:
			case qweuo.kzfgw:
				return keyType;
			default:
				throw new CryptographicException("Unsupported curve type.");
			}
		}

		/// <summary>
		/// The key kind for public key blobs; throws for a kind that has none.
		/// </summary>
		public static qweuo obuzm(qweuo keyType)
		{
			return iklgp(keyType);
		}

		/// <summary>
		/// Makes a public key blob of an encoded public key.
		/// </summary>
		public static byte[] ujrjg(byte[] publicKey, qweuo keyType, int keySize, bool isCurve25519)
		{
			if (publicKey == null)
			{
				throw new ArgumentNullException("publicKey");
			}
			if (isCurve25519)
			{
				if (publicKey.Length != X25519Length)
				{
					throw new CryptographicException("Invalid public key.");
				}
				byte[] result = CreateBlob(GenericEcdhPublicMagic, X25519Length, 2);
				publicKey.CopyTo(result, HeaderLength);
				return result;
			}

			int length = GetLength(keySize);
			if (publicKey.Length != 1 + 2 * length || publicKey[0] != 4)
			{
				throw new CryptographicException("Invalid public key.");
			}
			byte[] blob = CreateBlob(GetPublicMagic(keyType, keySize), length, 2);
			Buffer.BlockCopy(publicKey, 1, blob, HeaderLength, 2 * length);
			return blob;
		}

		/// <summary>
		/// Gets the encoded public key of a public key blob.
		/// </summary>
		public static byte[] wmuks(byte[] keyBlob, bool isCurve25519)
		{
			int length = ReadHeader(keyBlob, 2);
			if (isCurve25519)
			{
				byte[] key = new byte[length];
				Buffer.BlockCopy(keyBlob, HeaderLength, key, 0, length);
				return key;
			}
			byte[] point = new byte[1 + 2 * length];
			point[0] = 4;
			Buffer.BlockCopy(keyBlob, HeaderLength, point, 1, 2 * length);
			return point;
		}

		/// <summary>
		/// Makes a private key blob of an ECPrivateKey structure. The public point is computed
		/// when the structure lacks it.
		/// </summary>
		public static byte[] hrpkx(byte[] keyData, qweuo keyType, int keySize)
		{
			EcPrivateKey key = new EcPrivateKey();
			AsnSerializer.iyfpu(key, keyData);

			int length = GetLength(keySize);
			byte[] d = ByteUtil.glgah(key.PrivateKey);
			if (d.Length > length)
			{
				throw new CryptographicException("Invalid private key.");
			}
			byte[] point = key.PublicKey;
			if (point == null)
			{
				ECParameters parameters = new ECParameters();
				parameters.Curve = ECCurve.CreateFromValue(GetCurveOid(keySize));
				parameters.D = ByteUtil.pcdvb(d, length);
				using (ECDsa ecdsa = ECDsa.Create(parameters))
				{
					ECParameters full = ecdsa.ExportParameters(false);
					point = new byte[1 + 2 * length];
					point[0] = 4;
					full.Q.X.CopyTo(point, 1);
					full.Q.Y.CopyTo(point, 1 + length);
				}
			}
			if (point.Length != 1 + 2 * length || point[0] != 4)
			{
				throw new CryptographicException("Invalid public key.");
			}

			byte[] blob = CreateBlob(GetPublicMagic(keyType, keySize) + 0x01000000, length, 3);
			Buffer.BlockCopy(point, 1, blob, HeaderLength, 2 * length);
			d.CopyTo(blob, HeaderLength + 3 * length - d.Length);
			return blob;
		}

		/// <summary>
		/// Makes a private key blob of an X25519 private key; innerKey is the 32-byte key.
		/// </summary>
		public static byte[] wgnqx(byte[] keyData, byte[] innerKey, qweuo keyType, int keySize)
		{
			if (innerKey == null || innerKey.Length != X25519Length)
			{
				throw new CryptographicException("Invalid private key.");
			}
			byte[] publicKey = new byte[X25519Length];
			Org.BouncyCastle.Math.EC.Rfc7748.X25519.ScalarMultBase(innerKey, 0, publicKey, 0);

			byte[] blob = CreateBlob(GenericEcdhPrivateMagic, X25519Length, 3);
			publicKey.CopyTo(blob, HeaderLength);
			innerKey.CopyTo(blob, HeaderLength + 2 * X25519Length);
			return blob;
		}

		/// <summary>
		/// Gets X, Y and d of a private key blob of a named curve, one after another.
		/// </summary>
		public static byte[] kxwfn(byte[] keyBlob)
		{
			int length = ReadHeader(keyBlob, 3);
			byte[] key = new byte[3 * length];
			Buffer.BlockCopy(keyBlob, HeaderLength, key, 0, key.Length);
			return key;
		}

		/// <summary>
		/// Gets the private key (as CurvePrivateKey, an encoded OCTET STRING) and the public key
		/// of an X25519 private key blob.
		/// </summary>
		public static void gavum(byte[] keyBlob, out byte[] privateKey, out byte[] publicKey)
		{
			int length = ReadHeader(keyBlob, 3);
			if (length != X25519Length)
			{
				throw new CryptographicException("Unexpected key blob.");
			}
			publicKey = new byte[length];
			Buffer.BlockCopy(keyBlob, HeaderLength, publicKey, 0, length);
			byte[] key = new byte[length];
			Buffer.BlockCopy(keyBlob, HeaderLength + 2 * length, key, 0, length);
			privateKey = new hpkkf(key).aqjkn();
		}

		private static byte[] CreateBlob(int magic, int length, int parts)
		{
			byte[] blob = new byte[HeaderLength + parts * length];
			BinaryPrimitives.WriteInt32LittleEndian(blob, magic);
			BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(blob, 4, 4), length);
			return blob;
		}

		private static int ReadHeader(byte[] keyBlob, int parts)
		{
			if (keyBlob == null)
			{
				throw new ArgumentNullException("keyBlob");
			}
			if (keyBlob.Length < HeaderLength)
			{
				throw new CryptographicException("Unexpected key blob.");
			}
			int length = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(keyBlob, 4, 4));
			if (length <= 0 || keyBlob.Length != HeaderLength + parts * length)
			{
				throw new CryptographicException("Unexpected key blob.");
			}
			return length;
		}

		private static int GetLength(int keySize)
		{
			switch (keySize)
			{
			case 256:
			case 384:
			case 521:
				return (keySize + 7) / 8;
			default:
				throw new CryptographicException("Unsupported curve.");
			}
		}

		private static string GetCurveOid(int keySize)
		{
			switch (keySize)
			{
			case 256:
				return "1.2.840.10045.3.1.7";
			case 384:
				return "1.3.132.0.34";
			default:
				return "1.3.132.0.35";
			}
		}

		/// <summary>
		/// "ECS1", "ECK1" and so on for the public blobs; a private blob's digit is one higher.
		/// </summary>
		private static int GetPublicMagic(qweuo keyType, int keySize)
		{
			char kind;
			switch (keyType)
			{
			case qweuo.prwgi:
				kind = 'S';
				break;
			case qweuo.kzfgw:
				kind = 'K';
				break;
			default:
				throw new CryptographicException("Unsupported curve type.");
			}
			int digit = (keySize == 256) ? 1 : (keySize == 384) ? 3 : 5;
			return 0x00004345 | (kind << 16) | (('0' + digit) << 24);
		}
	}
}
