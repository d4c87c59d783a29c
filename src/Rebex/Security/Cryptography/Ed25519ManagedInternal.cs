/*
 * Signs and verifies messages with Ed25519 using big-integer arithmetic, with curve points held in
 * extended coordinates. A key can start from a 32-byte private seed, a 32-byte encoded public key,
 * or both. The expanded private scalar and the decoded public point are each computed on first
 * need and cached in fields. Whichever of the two is computed second triggers a check that the
 * seed yields the supplied public point. Signing hashes the seed, derives a nonce from the upper
 * half of that hash and the message, and emits R followed by S; verification decodes R, bounds S
 * and compares sB with R + kA.
 */
using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using pririvia;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Pure managed implementation of the Ed25519 signature algorithm.
	/// </summary>
	internal sealed class Ed25519ManagedInternal : IAsymmetricKeyInternal, IKeyInfoProviderInternal, ISignerInternal
	{

		#region Constants

		/// <summary>
		/// Reported as the key size, and the only size CreateOrNull accepts for EdDsa; it equals
		/// the 32-byte key length in bits.
		/// </summary>
		private const int KeySizeConst = 256;

		#endregion


		#region Static members

		/// <summary>
		/// Static initializers run in textual order, and every later field calls Mod or Invert,
		/// which read P1, so P1 must stay first. Bx needs D and SqrtM1 already set, and B needs Bx.
		/// P1 is the field prime 2^255 - 19.
		/// </summary>
		private static readonly BigInteger P1 = BigIntegerInternal.Pow(BigInteger.Two, 255) - 19;
		/// <summary>
		/// The curve constant d = -121665 / 121666 in the field, with the division done by
		/// multiplying by the inverse from Invert.
		/// </summary>
		private static readonly BigInteger D = Mod(-121665 * Invert(121666));

		/// <summary>
		/// Q is the prime order of the base point's subgroup; SHA512Int reduces hashes by it,
		/// SignHash reduces S by it, and VerifyHash rejects any S at or above it.
		/// </summary>
		private static readonly BigInteger Q = BigIntegerInternal.Pow(BigInteger.Two, 252) + BigIntegerInternal.ParseToBigInteger("27742317777372353535851937790883648493");
		/// <summary>
		/// 2 raised to (p - 1) / 4 gives a square root of -1 mod p, which DecodeX uses when its
		/// first candidate root squares to -x² instead of x².
		/// </summary>
		private static readonly BigInteger SqrtM1 = BigInteger.Two.ModPow((P1 - 1) / 4, P1);
		/// <summary>
		/// The base point's y is 4/5 mod p, and DecodeX recovers its even x. B is built with Z = 1
		/// and T = x·y, as extended coordinates require.
		/// </summary>
		private static readonly BigInteger By = Mod(4 * Invert(5));
		private static readonly BigInteger Bx = DecodeX(By, false);
		private static readonly Point B = new Point(Bx, By, BigInteger.One, Mod(Bx * By));

		#endregion


		#region Fields

		/// <summary>
		/// Raw 32-byte seed as supplied, or null for a public-only key.
		/// </summary>
		private byte[] privateKey;
		/// <summary>
		/// Encoded 32-byte public key; it stays null until the PublicKey getter derives it, when
		/// only a seed was supplied.
		/// </summary>
		private byte[] publicKey;

		/// <summary>
		/// Caches filled once, by InitializeExpandedPrivateKeyInfo and by EnsurePublicKey or the
		/// PublicKey getter; CheckPublicKey compares them once both exist.
		/// </summary>
		private ExpandedPrivateKeyInfo expandedPrivateKeyInfo;
		private DecodedPublicKeyInfo decodedPublicKey;

		#endregion


		#region Instance construction

		/// <summary>
		/// Initializes a new instance of the <see cref="Ed25519ManagedInternal" /> class with provided keys. If
		/// both keys are available, then <paramref name="privateKey"/> is checked to correspond
		/// to <paramref name="publicKey"/>. If <paramref name="publicKey"/> is not available, it is calculated from provided
		/// <paramref name="privateKey"/>.
		/// </summary>
		/// <param name="privateKey">The Ed25519 private key.</param>
		/// <param name="publicKey">The Ed25519 public key.</param>
		/// <exception cref="System.ArgumentException">
		/// Both keys are null.
		/// or
		/// <paramref name="privateKey"/> is not null, its length must be 32 bytes.
		/// or
		/// <paramref name="publicKey"/> is not null, its length must be 32 bytes.
		/// </exception>
		public Ed25519ManagedInternal(byte[] privateKey, byte[] publicKey)
		{
			// Only lengths are checked here. Whether a supplied public key decodes to a curve
			// point, and whether it matches the seed, is found out later, when those values are
			// first computed.
			if (privateKey == null && publicKey == null)
			{
				throw new ArgumentException("At least one key has to be specified.");
			}

			if ((privateKey != null) && (privateKey.Length != 32))
			{
				throw new ArgumentException("Private key has invalid length.");
			}

			if ((publicKey != null) && (publicKey.Length != 32))
			{
				throw new ArgumentException("Public key has invalid length.");
			}

			CryptoHelper.RecordUnsafeAlgorithmUse("Ed25519Managed");

			this.privateKey = privateKey;
			this.publicKey = publicKey;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Returns public key in compact format.
		/// </summary>
		/// <exception cref="System.Security.Cryptography.CryptographicException">
		/// Private key is not available.
		/// </exception>
		internal byte[] PublicKey
		{
			get
			{
				// With no supplied public key the seed must exist, since the constructor rejects
				// two nulls, so deriving cannot hit the missing-key error. The decoded point is
				// taken straight from the derived point A, which lets EnsurePublicKey skip
				// decoding.
				if (publicKey == null)
				{
					publicKey = CalculatePublicKey();
					decodedPublicKey = new DecodedPublicKeyInfo(expandedPrivateKeyInfo.A);
				}
				return publicKey;
			}
		}

		string IAsymmetricKeyInternal.AlgorithmName
		{
			get
			{
				return "ed25519-sha512";
			}
		}

		AsymmetricKeyAlgorithmId IAsymmetricKeyInternal.AlgorithmId
		{
			get
			{
				return AsymmetricKeyAlgorithmId.EdDsa;
			}
		}

		int IAsymmetricKeyInternal.KeySize
		{
			get
			{
				return KeySizeConst;
			}
		}

		#endregion


		#region Key info

		CspParameters IKeyInfoProviderInternal.GetCapiParameters()
		{
			return null;
		}

		PublicKeyInfo IKeyInfoProviderInternal.GetPublicKeyInfo()
		{
			// The same identifier fills both arguments, and reading PublicKey may first derive the
			// public key from the seed.
			return new PublicKeyInfo(AlgorithmIdentifier.Create((ObjectIdentifier)"1.3.101.112", (ObjectIdentifier)"1.3.101.112"), PublicKey);
		}

		PrivateKeyInfo IKeyInfoProviderInternal.GetPrivateKeyInfo(bool includePublic)
		{
			if (privateKey == null)
			{
				throw new CryptographicException("Private key is not available.");
			}

			// PublicKey is always passed here, so exporting a seed-only key derives the public key
			// first.
			return new PrivateKeyInfo(AlgorithmIdentifier.Create((ObjectIdentifier)"1.3.101.112", (ObjectIdentifier)"1.3.101.112"), EdDsaKeyEncoder.EncodePrivateKey(privateKey, PublicKey), PublicKey, AsymmetricKeyAlgorithmId.EdDsa);
		}

		#endregion


		#region Private key operations

		bool ISignerInternal.obvtf(SignatureParameters parameters)
		{
			return true;
		}

		/// <summary>
		/// Signs the specified message (the actual hashing is not performed, it is part of Ed25519 algorithm).
		/// </summary>
		/// <param name="value">The data.</param>
		/// <param name="parameters">The requested signature parameters.</param>
		/// <returns>The signature.</returns>
		/// <exception cref="System.Security.Cryptography.CryptographicException">
		/// The hash algorithm is not supported.
		/// or
		/// Private key is not available.
		/// </exception>
		/// <remarks>
		/// This implementation of Ed25519 based on RFC 8032. It uses SHA-512 hash function.
		/// </remarks>
		byte[] ISignerInternal.SignHash(byte[] value, SignatureParameters parameters)
		{
			// According to RFC 8032, only SHA-512 is supported.
			if (parameters.HashAlgorithm != Rebex.Security.Certificates.SignatureHashAlgorithm.SHA512)
			{
				throw new CryptographicException("Only SHA-512 is supported.");
			}

			// Yields a, the clamped scalar from hash bytes 0..31, the public key encoding derived
			// from the seed, and the 64-byte SHA-512 of the seed. It throws if there is no seed.
			InitializeExpandedPrivateKeyInfo();

			var a = expandedPrivateKeyInfo.S;
			var public_key = expandedPrivateKeyInfo.PublicKey;
			var hash = expandedPrivateKeyInfo.Hash;

			var signBuffer = new byte[32 + value.Length];
			// The nonce r = SHA-512(hash[32..63] || message) mod Q depends only on the seed and
			// the message, so the same message always yields the same signature.
			Buffer.BlockCopy(hash, 32, signBuffer, 0, 32);
			Buffer.BlockCopy(value, 0, signBuffer, 32, value.Length);

			var r = SHA512Int(signBuffer);

			// R = rB, encoded in 32 bytes. The offsets 32 and 64 below rely on both R and the
			// public key being exactly 32 bytes.
			var p_bytes = EncodePoint(ScalarMultiplyVertime(r, B));

			signBuffer = new byte[p_bytes.Length + public_key.Length + value.Length];
			p_bytes.CopyTo(signBuffer, 0);
			public_key.CopyTo(signBuffer, 32);
			Buffer.BlockCopy(value, 0, signBuffer, 64, value.Length);

			// S = (r + k·a) mod Q, with k = SHA-512(R || A || M) mod Q; VerifyHash recomputes the
			// same k.
			var s = (r + SHA512Int(signBuffer) * a).Mod(Q);

			// Signature layout: R in bytes 0..31 and S written by WriteToArray from byte 32. S < Q
			// fits in 32 bytes, and any unwritten bytes of the new array stay zero.
			var result = new byte[64];
			p_bytes.CopyTo(result, 0);
			s.WriteToArray(result, 32);

			return result;
		}

		#endregion


		#region Public key operations

		/// <summary>
		/// Verifies the signature (the actual hashing is not performed, it is part of Ed25519 algorithm).
		/// </summary>
		/// <param name="value">The data.</param>
		/// <param name="signature">The signature.</param>
		/// <param name="parameters">The requested signature parameters.</param>
		/// <returns>
		///   <c>true</c> if the specified signature is valid; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="System.Security.Cryptography.CryptographicException">
		/// The hash algorithm is not supported.
		/// or
		/// Public key is invalid.
		/// </exception>
		/// <remarks>
		/// This implementation of Ed25519 based on RFC 8032. It uses SHA-512 hash function.
		/// </remarks>
		bool ISignerInternal.VerifyHash(byte[] value, byte[] signature, SignatureParameters parameters)
		{
			// According to RFC 8032, only SHA-512 is supported.
			if (parameters.HashAlgorithm != Rebex.Security.Certificates.SignatureHashAlgorithm.SHA512)
			{
				throw new CryptographicException("Only SHA-512 is supported.");
			}

			// Signature must be 64 bytes long. Prefix=32 + suffix=32.
			if (signature.Length != 64)
			{
				// A wrong length is reported as an invalid signature rather than as an exception.
				return false;
			}

			// Reading PublicKey first derives it from the seed when none was supplied.
			// DecodedPublicKey then decodes it once and throws if the encoding is not a curve
			// point.
			var public_key = PublicKey;

			var decodedPublicKey = DecodedPublicKey;

			Point decodedSignaturePoint;
			var decodeSignaturePointResult = DecodePointFromByteArray(signature, 0, out decodedSignaturePoint);

			// S must lie in [0, Q), the range SignHash produces. A failed decode of R shares the
			// same false return.
			var s = IntegerFromByteArray(signature, 32, 32);
			if (!decodeSignaturePointResult || s < BigInteger.Zero || s >= Q)
			{
				return false;
			}

			// The hash input is R || A || M, with R taken from the signature bytes as given rather
			// than re-encoded from the decoded point.
			var signBuffer = new byte[64 + value.Length];
			Buffer.BlockCopy(signature, 0, signBuffer, 0, 32);
			Buffer.BlockCopy(public_key, 0, signBuffer, 32, 32);
			Buffer.BlockCopy(value, 0, signBuffer, 64, value.Length);

			var k = SHA512Int(signBuffer);

			// Checks sB = R + kA. Point.Equals compares projective coordinates, so differing Z
			// values do not matter.
			var sB = ScalarMultiplyVertime(s, B);
			var kA = ScalarMultiplyVertime(k, decodedPublicKey);

			var sBkA = PointAddVertime(decodedSignaturePoint, kA);

			return sB.Equals(sBkA);
		} 

		#endregion


		#region Factory

		internal static IAsymmetricKeyAlgorithmAdapterInternal CreateOrNull(string algorithm)
		{
			// Returns null rather than throwing when FIPS-only mode is on, when the name does not
			// parse, or when it names another algorithm or key size.
			if (CryptoHelper.UseFipsAlgorithmsOnly)
			{
				return null;
			}

			AsymmetricKeyAlgorithmId algorithmId;
			int keySize;
			if (!AsymmetricKeyAlgorithmNames.TryParse(algorithm, out algorithmId, out keySize))
			{
				return null;
			}

			if (algorithmId != AsymmetricKeyAlgorithmId.EdDsa || keySize != KeySizeConst)
			{
				return null;
			}

			return new AlgorithmAdapter();
		}

		#endregion


		#region Private functions

		private Point DecodedPublicKey
		{
			get
			{
				EnsurePublicKey();
				return decodedPublicKey.Point;
			}
		}

		/// <summary>
		/// Decodes the public key once and caches it. Reading PublicKey first means a derived key
		/// already has decodedPublicKey set and returns at once. After a fresh decode,
		/// CheckPublicKey compares the point with the seed-derived point if that was computed
		/// earlier.
		/// </summary>
		private void EnsurePublicKey()
		{
			var public_key = PublicKey;
			if (decodedPublicKey != null)
			{
				return;
			}

			Point point;
			if (DecodePointFromByteArray(public_key, 0, out point))
			{
				decodedPublicKey = new DecodedPublicKeyInfo(point);
			}
			else
			{
				throw new CryptographicException("Public key is invalid.");
			}

			CheckPublicKey();
		}

		private byte[] CalculatePublicKey()
		{
			InitializeExpandedPrivateKeyInfo();
			return expandedPrivateKeyInfo.PublicKey;
		}

		/// <summary>
		/// Computes the expanded private key once: SHA-512 of the seed, the clamped scalar a from
		/// its first half, A = aB and the encoding of A. The final CheckPublicKey catches a
		/// supplied public key that was already decoded and does not equal A.
		/// </summary>
		private void InitializeExpandedPrivateKeyInfo()
		{
			if (expandedPrivateKeyInfo != null)
			{
				return;
			}

			if (privateKey == null)
			{
				throw new CryptographicException("Private key is required.");
			}

			var expandedPrivateKey = new ExpandedPrivateKey(privateKey);

			var a = ScalarFromExpandedPrivateKey(expandedPrivateKey);

			var a_point = ScalarMultiplyVertime(a, B);

			var public_key = EncodePoint(a_point);

			this.expandedPrivateKeyInfo = new ExpandedPrivateKeyInfo(a, expandedPrivateKey.Hash, a_point, public_key);

			CheckPublicKey();
		}


		/// <summary>
		/// Does nothing until both the seed-derived point and the decoded public point exist, so a
		/// mismatch surfaces when the later of the two is computed.
		/// </summary>
		private void CheckPublicKey()
		{
			if (expandedPrivateKeyInfo == null || decodedPublicKey == null)
			{
				return;
			}

			if (decodedPublicKey.Point.Equals(expandedPrivateKeyInfo.A))
			{
				return;
			}

			throw new CryptographicException("Public key does not correspond to the private key.");
		}

		/// <summary>
		/// Reduces modulo the field prime; all coordinate arithmetic goes through it.
		/// </summary>
		private static BigInteger Mod(BigInteger x)
		{
			return x.Mod(P1);
		}

		/// <summary>
		/// Field inverse by Fermat's little theorem, x^(p-2) mod p; zero maps to zero.
		/// </summary>
		private static BigInteger Invert(BigInteger x)
		{
			return x.ModPow(P1 - 2, P1);
		}

		private static byte[] SHA512(byte[] source)
		{
			return SHA512(source, 0, source.Length);
		}

		private static byte[] SHA512(byte[] source, int sourceOffset, int count)
		{
			return Rebex.Security.Cryptography.HashingAlgorithm.ComputeHash(Rebex.Security.Cryptography.HashingAlgorithmId.SHA512, source, sourceOffset, count);
		}

		private static BigInteger IntegerFromByteArray(byte[] source)
		{
			return BufferToIntegerAndScalar(source, 0, source.Length, null);
		}

		private static BigInteger IntegerFromByteArray(byte[] source, int sourceOffset, int count)
		{
			return BufferToIntegerAndScalar(source, sourceOffset, count, null);
		}

		/// <summary>
		/// When a callback is given it works on a copy of the count bytes, so the caller's array is
		/// never altered. The offset is reset to 0 so it indexes into that copy.
		/// </summary>
		private static BigInteger BufferToIntegerAndScalar(byte[] source, int sourceOffset, int count, Action<byte[]> buffer2Scalar)
		{
			var source_temp = source;

			if (buffer2Scalar != null)
			{
				source_temp = new byte[count];
				Buffer.BlockCopy(source, sourceOffset, source_temp, 0, count);
				sourceOffset = 0;
				buffer2Scalar(source_temp);
			}

			return BigInteger.FromByteArray(source_temp, sourceOffset, count, 1);
		}

		private static BigInteger SHA512Int(byte[] source)
		{
			// Reduces a 64-byte SHA-512 digest to a scalar below Q; this gives both the nonce r
			// and the challenge k.
			return IntegerFromByteArray(SHA512(source)).Mod(Q);
		}

		/// <summary>
		/// Adds two points in extended coordinates using the twisted Edwards formula with a = -1.
		/// Inside this method the parameter P1 shadows the field prime, though Mod still reads the
		/// field. The four results are left unreduced, and each later use passes them through Mod
		/// or Invert before any comparison or encoding.
		/// </summary>
		private static Point PointAddVertime(Point P1, Point P2)
		{
			var a = Mod((P1.Y - P1.X) * (P2.Y - P2.X));
			var b = Mod((P1.Y + P1.X) * (P2.Y + P2.X));
			var c = Mod(P1.T * 2 * D * P2.T);
			var d = Mod(P1.Z * 2 * P2.Z);

			var e = b - a;
			var f = d - c;
			var g = d + c;
			var h = b + a;

			return new Point(e * f, g * h, f * g, e * h);
		}

		/// <summary>
		/// Doubles a point; unlike PointAddVertime, it reduces every output coordinate.
		/// </summary>
		private static Point PointDoubleVertime(Point P)
		{
			var a = Mod(P.X * P.X);
			var b = Mod(P.Y * P.Y);
			var c = Mod(2 * P.Z * P.Z);
			var h = Mod(P.X + P.Y);

			var sum = a + b;
			var e = sum - Mod(h * h);
			var g = a - b;
			var f = c + g;

			return new Point(Mod(e * f), Mod(g * sum), Mod(f * g), Mod(e * sum));
		}

		/// <summary>
		/// Right-to-left double-and-add: each step consumes the lowest bit of k and adds the
		/// current power-of-two multiple of P when that bit is set. For k = 5 (binary 101), result
		/// becomes P, P doubles to 2P and then 4P, and the third step adds 4P to give 5P. Zero or
		/// negative k returns the identity, and the number of steps equals the bit length of k.
		/// </summary>
		private static Point ScalarMultiplyVertime(BigInteger k, Point P)
		{
			var result_point = Point.Identity;
			for (; k > BigInteger.Zero; k >>= 1)
			{
				if (k.IsOdd())
				{
					result_point = PointAddVertime(result_point, P);
				}
				P = PointDoubleVertime(P);
			}

			return result_point;
		}

		private static BigInteger DecodeX(BigInteger y, bool sign)
		{
			BigInteger decodedX;
			var result = DecodeX(y, sign, out decodedX);
			if (!result)
			{
				throw new CryptographicException("Cannot decode X-coordinate.");
			}
			return decodedX;
		}

		/// <summary>
		/// Recovers x from y using x² = (y² - 1) / (d·y² + 1). It fails for y ≥ p, for a y with no
		/// square root, or for x = 0 with the odd sign requested.
		/// </summary>
		private static bool DecodeX(BigInteger y, bool sign, out BigInteger decodedX)
		{
			decodedX = BigInteger.Zero;

			if (y >= P1)
			{
				return false;
			}

			var x_2 = (y * y - BigInteger.One) * Invert(D * y * y + BigInteger.One);

			// x² = 0 leaves only x = 0, which is even, so a requested odd x cannot be met.
			if (x_2 == BigInteger.Zero)
			{
				if (sign)
				{
					return false;
				}

				return true;
			}

			// Because p ≡ 5 mod 8, the candidate x²^((p+3)/8) squares to either x² or -x². In the
			// second case, multiplying by the square root of -1 fixes it.
			var x = x_2.ModPow((P1 + 3) / 8, P1);
			if (Mod(x * x - x_2) != BigInteger.Zero)
			{
				x = Mod(x * SqrtM1);
			}

			if (Mod(x * x - x_2) != BigInteger.Zero)
			{
				return false;
			}

			// p is odd, so replacing x with p - x flips its parity to match the requested sign.
			if (x.IsOdd() != sign)
			{
				x = P1 - x;
			}

			decodedX = x;

			return true;
		}

		/// <summary>
		/// Converts to affine form by multiplying by the inverse of Z, writes y into 32 bytes via
		/// WriteToArray, and stores the parity of x in the top bit of byte 31. That bit is free
		/// because y &lt; 2^255.
		/// </summary>
		private static byte[] EncodePoint(Point P)
		{
			var z_inverse = Invert(P.Z);
			var x = Mod(P.X * z_inverse);
			var y = Mod(P.Y * z_inverse);

			var result = new byte[32];

			y.WriteToArray(result);

			if (x.IsOdd())
			{
				result[31] = (byte)(result[31] | 0x80);
			}

			return result;
		}

		/// <summary>
		/// Reverses EncodePoint: it reads the top bit of byte 31 as the parity of x and clears that
		/// bit on a copy to get y. It then requires both a square root from DecodeX and the curve
		/// equation. Fewer than 32 bytes after the offset throws, while other bad encodings return
		/// false with P set to the identity.
		/// </summary>
		private static bool DecodePointFromByteArray(byte[] source, int sourceOffset, out Point P)
		{
			bool xIsOdd = false;

			if (sourceOffset + 32 > source.Length)
			{
				throw new CryptographicException("Invalid data.");
			}

			var y = BufferToIntegerAndScalar(source, sourceOffset, 32, buffer =>
			{
				xIsOdd = (buffer[31] & 0x80) == 0x80;
				buffer[31] = (byte)(buffer[31] & 127);
			});

			BigInteger x;
			if (DecodeX(y, xIsOdd, out x) && IsPointOnCurve(x, y))
			{
				P = new Point(x, y, BigInteger.One, Mod(x * y));
				return true;
			}

			P = Point.Identity;
			return false;
		}

		private static bool IsPointOnCurve(BigInteger x, BigInteger y)
		{
			var x_2 = x * x;
			var y_2 = y * y;
			// The twisted Edwards equation with a = -1, -x² + y² = 1 + d·x²·y², rearranged so that
			// it must reduce to zero.
			var left = Mod(y_2 - x_2 - 1 - D * x_2 * y_2);

			return left == 0;
		}

		private static BigInteger ScalarFromExpandedPrivateKey(ExpandedPrivateKey expandedPrivateKey)
		{
			// Only the first 32 hash bytes form the scalar; the second 32 serve SignHash as the
			// nonce prefix.
			return BufferToIntegerAndScalar(expandedPrivateKey.Hash, 0, 32, buffer2ScalarForX25519);
		}

		private static void buffer2ScalarForX25519(byte[] source)
		{
			// Curve25519 has cofactor = 8, that is why the lowest 3 bits are zeroed out.
			source[31] = (byte)(source[31] & 127);
			// Together with the mask above, the last byte gets bit 7 cleared and bit 6 set, so
			// 0x00 becomes 0x40 and 0xFF becomes 0x7F; the mask below turns a first byte of 0xFF
			// into 0xF8.
			source[31] = (byte)(source[31] | 64);
			source[0] = (byte)(source[0] & 248);
		}

		#endregion


		#region Types

		/// <summary>
		/// Everything derived from the seed: the scalar S used as a in signing, the 64-byte seed
		/// hash, the point A = aB and the 32-byte encoding of A.
		/// </summary>
		private sealed class ExpandedPrivateKeyInfo
		{

			public BigInteger S { get; private set; }

			public byte[] Hash { get; private set; }

			public Point A { get; private set; }

			public byte[] PublicKey { get; private set; }


			public ExpandedPrivateKeyInfo(BigInteger s, byte[] hash, Point a, byte[] publicKey)
			{
				S = s;
				Hash = hash;
				A = a;
				PublicKey = publicKey;
			}
		}

		private sealed class DecodedPublicKeyInfo
		{
			public Point Point { get; private set; }

			public DecodedPublicKeyInfo(Point point)
			{
				Point = point;
			}
		}

		private sealed class ExpandedPrivateKey
		{
			public byte[] OriginalPrivateKey { get; private set; }

			public byte[] Hash { get; private set; }

			public ExpandedPrivateKey(byte[] privateKey)
			{
				OriginalPrivateKey = privateKey;
				Hash = SHA512(privateKey, 0, 32);
			}
		}

		/// <summary>
		/// A point in extended coordinates: affine x = X/Z, y = Y/Z, and T = X·Y/Z. Identity is the
		/// point (0, 1) with Z = 1.
		/// </summary>
		private struct Point
		{
			public static readonly Point Identity = new Point(0, 1, 1, 0);

			public BigInteger X;
			public BigInteger Y;
			public BigInteger Z;
			public BigInteger T;

			public Point(BigInteger x, BigInteger y, BigInteger z, BigInteger t)
			{
				X = x;
				Y = y;
				Z = z;
				T = t;
			}

			/// <summary>
			/// Compares by cross-multiplying instead of dividing, so the same point with different
			/// Z values is equal; T is not compared.
			/// </summary>
			public override bool Equals(object obj)
			{
				var self = this;
				var p1 = (Point)obj;

				// X1/Z1 = X2/Z2
				if (Mod(self.X * p1.Z - p1.X * self.Z) != BigInteger.Zero)
				{
					return false;
				}

				// Y1/Z1 = Y2/Z2
				if (Mod(self.Y * p1.Z - p1.Y * self.Z) != BigInteger.Zero)
				{
					return false;
				}

				return true;
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			public override string ToString()
			{
				return ToString("X");
			}

			public string ToString(string format)
			{
				return string.Format("[\n  {0},\n  {1},\n  {2},\n  {3}\n]", this.X.ToFormattedString(format), this.Y.ToFormattedString(format), this.Z.ToFormattedString(format), this.T.ToFormattedString(format));
			}
		}

		private class AlgorithmAdapter : IAsymmetricKeyAlgorithmAdapterInternal
		{
			public IAsymmetricKeyInternal FromPrivateKeyInfo(PrivateKeyInfo privateKeyInfo)
			{
				// A null public key lets the seed stand alone. Both keys null, or a length other
				// than 32, throws ArgumentException in the constructor.
				return new Ed25519ManagedInternal(privateKeyInfo.GetPrivateSeed(), privateKeyInfo.GetPublicKey()?.ToBytes());
			}

			public IAsymmetricKeyInternal FromPublicKeyInfo(PublicKeyInfo publicKeyInfo)
			{
				return new Ed25519ManagedInternal(null, publicKeyInfo.ToBytes());
			}

			public IAsymmetricKeyInternal CreateKey()
			{
				// A fresh key is 32 random bytes used as the seed; its public key is derived on
				// first use.
				return new Ed25519ManagedInternal(CryptoHelper.GetRandomBytes(32), null);
			}
		}

		#endregion

	}
}
