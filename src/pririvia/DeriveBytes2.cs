using System;
using System.Text;
using System.Security.Cryptography;
using Rebex;
using Rebex.Security.Cryptography;
using HMAC = Rebex.Security.Cryptography.HMAC;

namespace pririvia
{
	/// <summary>
	/// Implements password-based key derivation function 2 (PBKDF2).
	/// </summary>
	internal class DeriveBytes2 : DeriveBytes
	{
		private KeyedHashAlgorithm m_hmac;
		private int m_hashSize;
		private int m_iterations;
		private byte[] m_salt;

		private uint m_blockNumber;
		private int m_repeatStart;
		private int m_repeatEnd;
		private byte[] m_repeatBuffer;

		/// <summary>
		/// Initializes a new instance of the <see cref="DeriveBytes2"/> class with a newly created random
		/// salt and the specified password, salt size and a default number of iterations (1000).
		/// </summary>
		/// <param name="password">The secret password to derive bytes from.</param>
		/// <param name="saltSize">Size of the salt value to be used. A random salt with the specified size will be created.</param>
		public DeriveBytes2(string password, int saltSize) : this(password, saltSize, 1000)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DeriveBytes2"/> class with the specified password,
		/// salt and a default number of iterations (1000).
		/// </summary>
		/// <param name="password">The secret password to derive bytes from.</param>
		/// <param name="salt">The salt value to be used.</param>
		public DeriveBytes2(string password, byte[] salt) : this(password, salt, 1000)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DeriveBytes2"/> class with a newly created random
		/// salt and the specified password, salt size and number of iterations.
		/// </summary>
		/// <param name="password">The secret password to derive bytes from.</param>
		/// <param name="saltSize">Size of the salt value to be used. A random salt with the specified size will be created.</param>
		/// <param name="iterations">The number of iterations for the operation. Must be positive.</param>
		public DeriveBytes2(string password, int saltSize, int iterations)
		{
			if (saltSize < 0)
				throw new ArgumentOutOfRangeException("saltSize");
			if (password == null)
				throw new ArgumentNullException("password");

			byte[] newSaltValue = new byte[saltSize];
			CryptoHelper.CreateRandomNumberGenerator().GetBytes(newSaltValue);

			Salt = newSaltValue;
			IterationCount = iterations;

			IHashTransform hash = new HashingAlgorithm(HashingAlgorithmId.SHA1).CreateTransform();
			m_hmac = new HMAC(hash, Encoding.UTF8.GetBytes(password));
			m_hashSize = hash.HashSize / 8;

			ResetState();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DeriveBytes2"/> class with the specified password,
		/// salt and number of iterations.
		/// </summary>
		/// <param name="password">The secret password to derive bytes from.</param>
		/// <param name="salt">The salt value to be used.</param>
		/// <param name="iterations">The number of iterations for the operation. Must be positive.</param>
		public DeriveBytes2(string password, byte[] salt, int iterations)
			: this(HashingAlgorithmId.SHA1, Encoding.UTF8.GetBytes(password), salt, iterations)
		{
		}

		internal DeriveBytes2(HashingAlgorithmId algorithm, bewow password, byte[] salt, int iterations)
			: this(algorithm, password.ykgxr(EncodingTools.UTF8), salt, iterations)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DeriveBytes2"/> class with the specified password,
		/// salt and number of iterations.
		/// </summary>
		/// <param name="password">The secret password to derive bytes from.</param>
		/// <param name="salt">The salt value to be used.</param>
		/// <param name="iterations">The number of iterations for the operation. Must be positive.</param>
		public DeriveBytes2(byte[] password, byte[] salt, int iterations)
			: this(HashingAlgorithmId.SHA1, password, salt, iterations)
		{
		}

		private DeriveBytes2(HashingAlgorithmId algorithm, byte[] password, byte[] salt, int iterations)
			: this(new HashingAlgorithm(algorithm), password, salt, iterations)
		{
		}

		internal DeriveBytes2(HashingAlgorithm algorithm, byte[] password, byte[] salt, int iterations)
		{
			if (password == null)
				throw new ArgumentNullException("password");

			this.Salt = salt;
			this.IterationCount = iterations;

			var hash = algorithm.CreateTransform();
			m_hmac = new HMAC(hash, password);
			m_hashSize = hash.HashSize / 8;

			ResetState();
		}

		private byte[] ps2_func()
		{
			var blockNumberBuffer = BitConverter.GetBytes(m_blockNumber);

			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(blockNumberBuffer, 0, blockNumberBuffer.Length);
			}

			m_hmac.TransformBlock(m_salt, 0, m_salt.Length, m_salt, 0);
			m_hmac.TransformFinalBlock(blockNumberBuffer, 0, blockNumberBuffer.Length);

			// generate block
			var firstKey = m_hmac.Hash;
			m_hmac.Initialize();

			var currentKey = firstKey;

			for (int i = 2; i <= m_iterations; ++i)
			{
				currentKey = m_hmac.ComputeHash(currentKey);

				for (int j = 0; j < this.m_hashSize; ++j)
				{
					firstKey[j] ^= currentKey[j];
				}
			}

			m_blockNumber++;
			return firstKey;
		}

		private void ResetState()
		{
			if (m_repeatBuffer != null)
				Array.Clear(m_repeatBuffer, 0, m_repeatBuffer.Length);

			m_repeatBuffer = new byte[m_hashSize];
			m_blockNumber = 1;
			m_repeatStart = 0;
			m_repeatEnd = 0;
		}

		/// <summary>
		/// Resets the state of the operation.
		/// </summary>
		public override void Reset()
		{
			ResetState();
		}

		/// <summary>
		/// Returns a derived key bytes from the input keying material.
		/// </summary>
		/// <param name="cb">Number of bytes</param>
		/// <returns>Derived key bytes</returns>
		public override byte[] GetBytes(int cb)
		{
			if (cb <= 0)
				throw new ArgumentOutOfRangeException("cb");

			byte[] result = new byte[cb];

			// copy old keys:
			int len = m_repeatEnd - m_repeatStart;
			int n = 0;
			if (len > 0)
			{
				if (cb < len)
				{
					Array.Copy(m_repeatBuffer, m_repeatStart, result, 0, cb);
					m_repeatStart += cb;
					return result;
				}

				Array.Copy(m_repeatBuffer, m_repeatStart, result, 0, len);
				n = len;
				m_repeatStart = 0;
				m_repeatEnd = 0;
			}


			while (n < cb)
			{
				byte[] block = ps2_func();
				len = cb - n;

				if (len <= this.m_hashSize)
				{
					Array.Copy(block, 0, result, n, len);
					Array.Copy(block, len, m_repeatBuffer, m_repeatStart, this.m_hashSize - len);
					m_repeatEnd += (this.m_hashSize - len);
					break;
				}

				Array.Copy(block, 0, result, n, this.m_hashSize);
				n += this.m_hashSize;
			}

			return result;
		}

		/// <summary>
		/// Gets or sets the number of iterations for the operation.
		/// The number of iterations for the operation. The value of this property cannot be less than 1.
		/// </summary>
		public int IterationCount
		{
			get { return m_iterations; }
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException("value");
				m_iterations = value;
				ResetState();
			}
		}

		/// <summary>
		/// Gets or sets the key salt value.
		/// </summary>
		public byte[] Salt
		{
			get { return (byte[]) m_salt.Clone(); }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				if (value.Length < 8)
					throw new ArgumentException("Not enough data.", "value");

				m_salt = (byte[]) value.Clone();
				ResetState();
			}
		}
	}
}
