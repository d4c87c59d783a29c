using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Computes hashes with the algorithm given by a <see cref="HashingAlgorithmId"/>, over the
	/// platform's <see cref="IncrementalHash"/>.
	/// </summary>
	public class HashingAlgorithm : HashAlgorithm
	{
		private readonly HashingAlgorithmId algorithm;

		private IncrementalHash hash;

		/// <summary>
		/// Initializes a new instance of the <see cref="HashingAlgorithm"/> class.
		/// </summary>
		/// <param name="algorithm">Hash algorithm.</param>
		/// <exception cref="CryptographicException">The algorithm is not supported.</exception>
		public HashingAlgorithm(HashingAlgorithmId algorithm)
		{
			EnsureSupported(algorithm, false);

			this.algorithm = algorithm;
			this.HashSizeValue = crtil(algorithm).Value * 8;
		}

		/// <summary>
		/// Gets the hash algorithm.
		/// </summary>
		public HashingAlgorithmId Algorithm
		{
			get { return this.algorithm; }
		}

		/// <summary>
		/// Creates a new streaming hash transform of this algorithm.
		/// </summary>
		public IHashTransform CreateTransform()
		{
			return new Transform(this.algorithm);
		}

		/// <summary>
		/// Computes the hash of the specified data.
		/// </summary>
		public static byte[] ComputeHash(HashingAlgorithmId algorithm, byte[] buffer)
		{
			return ComputeHash(algorithm, buffer, 0, buffer.Length);
		}

		/// <summary>
		/// Computes the hash of the specified part of the data.
		/// </summary>
		public static byte[] ComputeHash(HashingAlgorithmId algorithm, byte[] buffer, int offset, int count)
		{
			EnsureSupported(algorithm, false);

			using (var hash = IncrementalHash.CreateHash(GetName(algorithm)))
			{
				hash.AppendData(buffer, offset, count);
				return hash.GetHashAndReset();
			}
		}

		/// <summary>
		/// Determines whether the specified hash algorithm is supported.
		/// </summary>
		public static bool IsSupported(HashingAlgorithmId algorithm)
		{
			return GetName(algorithm).Name != null;
		}

		/// <summary>
		/// Throws when the specified hash algorithm is not supported; <paramref name="hmac"/> tells
		/// whether it is wanted for HMAC.
		/// </summary>
		internal static void EnsureSupported(HashingAlgorithmId algorithm, bool hmac)
		{
			if (!IsSupported(algorithm))
				throw new CryptographicException((hmac ? "HMAC-" : "") + "Hash algorithm '" + algorithm + "' is not supported.");
		}

		/// <summary>
		/// Returns the hash size in bytes, or null for an unknown algorithm.
		/// </summary>
		internal static int? crtil(HashingAlgorithmId algorithm)
		{
			switch (algorithm)
			{
				case HashingAlgorithmId.MD4:
				case HashingAlgorithmId.MD5:
					return 16;
				case HashingAlgorithmId.SHA1:
					return 20;
				case HashingAlgorithmId.SHA224:
					return 28;
				case HashingAlgorithmId.SHA256:
					return 32;
				case HashingAlgorithmId.SHA384:
					return 48;
				case HashingAlgorithmId.SHA512:
					return 64;
				default:
					return null;
			}
		}

		internal static HashAlgorithmName GetName(HashingAlgorithmId algorithm)
		{
			switch (algorithm)
			{
				case HashingAlgorithmId.MD5:
					return HashAlgorithmName.MD5;
				case HashingAlgorithmId.SHA1:
					return HashAlgorithmName.SHA1;
				case HashingAlgorithmId.SHA256:
					return HashAlgorithmName.SHA256;
				case HashingAlgorithmId.SHA384:
					return HashAlgorithmName.SHA384;
				case HashingAlgorithmId.SHA512:
					return HashAlgorithmName.SHA512;
				default:
					return default(HashAlgorithmName);
			}
		}

		/// <summary>
		/// Discards the data hashed so far.
		/// </summary>
		public override void Initialize()
		{
			if (this.hash != null)
			{
				this.hash.Dispose();
				this.hash = null;
			}
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			if (this.hash == null)
				this.hash = IncrementalHash.CreateHash(GetName(this.algorithm));

			this.hash.AppendData(array, ibStart, cbSize);
		}

		protected override byte[] HashFinal()
		{
			if (this.hash == null)
				return ComputeHash(this.algorithm, Array.Empty<byte>());

			return this.hash.GetHashAndReset();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Initialize();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Streaming hash: <see cref="GetHash"/> returns the hash of all data processed since the last
		/// <see cref="Reset"/> and leaves that data in place.
		/// </summary>
		private sealed class Transform : IHashTransform
		{
			private readonly HashingAlgorithmId algorithm;

			private IncrementalHash hash;

			public Transform(HashingAlgorithmId algorithm)
			{
				this.algorithm = algorithm;
				this.hash = IncrementalHash.CreateHash(GetName(algorithm));
			}

			public int HashSize
			{
				get { return crtil(this.algorithm).Value * 8; }
			}

			public void Process(byte[] buffer, int offset, int count)
			{
				this.hash.AppendData(buffer, offset, count);
			}

			public byte[] GetHash()
			{
				return this.hash.GetCurrentHash();
			}

			public void Reset()
			{
				this.hash.GetHashAndReset();
			}

			public void Dispose()
			{
				this.hash.Dispose();
			}
		}
	}
}
