using System;
using System.Linq;
using Rebex.Security.Cryptography;

namespace pririvia
{
	/// <summary>
	/// Calculated hash of Client Hello + Hello Retry Request messages.
	/// </summary>
	internal struct yamrj : IEquatable<yamrj>
	{
		#region Properties

		/// <summary>
		/// Hash bytes.
		/// </summary>
		[ommug]
		private ArraySlice<byte> _hash;
		
		/// <summary>
		/// Type of the Hash.
		/// </summary>
		[ommug]
		private HashingAlgorithmId _hashAlgorithmId;
		
		/// <summary>
		/// Indicates whether the object has been initialized.
		/// </summary>
		[ommug]
		private bool _Initialized;

		#endregion

		/// <summary>
		/// Creates hash for Client Hello + Hello Retry Request messages.
		/// </summary>
		/// <param name="hash">Hash bytes.</param>
		/// <param name="hashAlgorithmId">Used hash algorithm.</param>
		public yamrj(ArraySlice<byte> hash, HashingAlgorithmId hashAlgorithmId)
		{
			this = default(yamrj);

			if (hash.Count != (int)rnazv.yknkl(hashAlgorithmId))
			{
				throw new ArgumentException(@"hash");
			}
			_hash = hash;
			_hashAlgorithmId = hashAlgorithmId;
			_Initialized = true;
		}

		/// <summary>
		/// Returns the hash bytes.
		/// </summary>
		public ArraySlice<byte> qczrg => _hash;
		public int ttrtb => qczrg.Count;
		public bool jfwyu => _Initialized;
		public HashingAlgorithmId xdizo => _hashAlgorithmId;

		/// <summary>
		/// If not initialized, throw.
		/// </summary>
		public void guzqw()
		{
			if (!jfwyu)
			{
				ThrowHelper.ThrowMisuseOfStruct<tzupz>();
			}
		}

		/// <summary>
		/// Compares for equality; all hash bytes have to be the same.
		/// </summary>
		/// <param name="other">Hash to compare with.</param>
		/// <returns>Whether the hashes are the same.</returns>
		public bool Equals(yamrj other) => qczrg.Equals(other.qczrg);

		/// <summary>
		/// Compares for equality; all hash bytes have to be the same.
		/// </summary>
		/// <param name="obj">Hash to compare with.</param>
		/// <returns>Whether the hashes are the same.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			return obj is yamrj && Equals((yamrj)obj);
		}

		/// <summary>
		/// Returns a unique hash code for this hash; only the hash bytes are included in the calculation.
		/// </summary>
		/// <returns>The hash code for all hash bytes.</returns>
		public override int GetHashCode() => qczrg.GetHashCode();

		/// <summary>
		/// Casts from HelloRetryRequestMessagesHash to ArraySlice.
		/// </summary>
		/// <param name="messagesHash">messagesHash object.</param>
		/// <returns></returns>
		public static implicit operator ArraySlice<byte>(yamrj messagesHash)
		{
			messagesHash.guzqw();
			return messagesHash.qczrg;
		}

		/// <summary>
		/// Casts from HelloRetryRequestMessagesHash to tzupz.
		/// </summary>
		/// <param name="messagesHash">messagesHash object.</param>
		/// <returns></returns>
		public static implicit operator tzupz(yamrj messagesHash)
		{
			messagesHash.guzqw();
			return new tzupz(messagesHash.qczrg);
		}
	}

	/// <summary>
	/// Not yet a secret, input for clear text secret derivation.
	/// </summary>
	internal struct yklat : IEquatable<yklat>
	{
		#region Properties

		/// <summary>
		/// Defines the process for using PreBaseSecret value as input to key derivation function.
		/// </summary>
		[ommug]
		private ivwhy _preBaseSecretKeyDerivationProcessInfo;
		
		/// <summary>
		/// Hash size used to derive PreBaseSecret.
		/// </summary>
		[ommug]
		private rzpls _preBaseSecretHashSizeInBytes;

		/// <summary>
		/// Indicates whether the PreBaseSecret is initialized.
		/// </summary>
		[ommug]
		private bool _preBaseSecretInformationSpecified;

		#endregion

		/// <summary>
		/// PreBaseSecret with all necessary information.
		/// </summary>
		/// <param name="preBaseSecretKeyDerivationProcessInfo">Information about what value to use as PreBaseSecret - PSK or DHES.</param>
		/// <param name="preBaseSecretHashSizeInBytes">Information about what size to use for PreBaseSecret.</param>
		public yklat(ivwhy preBaseSecretKeyDerivationProcessInfo, rzpls preBaseSecretHashSizeInBytes)
		{
			// Validate inputs.
			preBaseSecretKeyDerivationProcessInfo.qduig();
			preBaseSecretHashSizeInBytes.phhfq();
			
			_preBaseSecretKeyDerivationProcessInfo = preBaseSecretKeyDerivationProcessInfo;
			_preBaseSecretHashSizeInBytes = preBaseSecretHashSizeInBytes;

			if (preBaseSecretKeyDerivationProcessInfo.teufm.Count != (int)preBaseSecretHashSizeInBytes)
			{
				throw new ArgumentException(@"secret");
			}
			
			_preBaseSecretInformationSpecified = true;
		}

		/// <summary>
		/// Shows state of the object - whether the information is properly initialized.
		/// </summary>
		public bool hnijh => _preBaseSecretInformationSpecified;

		/// <summary>
		/// Throws if not initialized.
		/// </summary>
		public void xdfom()
		{
			if (!hnijh)
			{
				ThrowHelper.ThrowMisuseOfStruct<yklat>();
			}
		}

		/// <summary>
		/// Gets the value of the structure, which should be used for PreBaseSecret calculation.
		/// </summary>
		public ArraySlice<byte> rozsl => _preBaseSecretKeyDerivationProcessInfo.teufm;

		/// <summary>
		/// Gets the hash size for the PreBaseSecret calculation.
		/// </summary>
		public rzpls fpybd => _preBaseSecretHashSizeInBytes;

		/// <summary>
		/// Compares for equality; secret and hash string have to be the same.
		/// </summary>
		/// <param name="other">PreBaseSecretKeyDerivationProcessInfo to compare with.</param>
		/// <returns>Whether the PreBaseSecretKeyDerivationProcessInfo info structures are the same.</returns>
		public bool Equals(yklat other) => _preBaseSecretKeyDerivationProcessInfo.Equals(other._preBaseSecretKeyDerivationProcessInfo) && _preBaseSecretHashSizeInBytes.Equals(other._preBaseSecretHashSizeInBytes);

		/// <summary>
		/// Compares for equality; secret and hash string have to be the same.
		/// </summary>
		/// <param name="obj">PreBaseSecretKeyDerivationProcessInfo to compare with.</param>
		/// <returns>Whether the PreBaseSecretKeyDerivationProcessInfo info structures are the same.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			return obj is yklat && Equals((yklat)obj);
		}

		/// <summary>
		/// Returns a unique hash code for this hash; only the hash bytes are included in the calculation.
		/// </summary>
		/// <returns>The hash code for all hash bytes.</returns>
		public override int GetHashCode() => _preBaseSecretKeyDerivationProcessInfo.GetHashCode() * 397 ^ _preBaseSecretHashSizeInBytes.GetHashCode();
		
		public override string ToString() => StringUtil.Format("PreBaseSecret: HashHashSizeInBytes: {0}, Secret: {1}", _preBaseSecretHashSizeInBytes, _preBaseSecretKeyDerivationProcessInfo);

		/// <summary>
		/// Casts to PreBaseSecretKeyDerivationProcessInfo.
		/// </summary>
		/// <param name="preBaseSecret">Object to cast.</param>
		/// <returns>Stored Secret.</returns>
		public static implicit operator ivwhy(yklat preBaseSecret)
		{
			preBaseSecret.xdfom();
			return preBaseSecret._preBaseSecretKeyDerivationProcessInfo;
		}

		/// <summary>
		/// Casts to Secret.
		/// </summary>
		/// <param name="preBaseSecret">Object to cast.</param>
		/// <returns>Value.</returns>
		public static implicit operator ArraySlice<byte>(yklat preBaseSecret)
		{
			preBaseSecret.xdfom();
			return preBaseSecret.rozsl;
		}

		/// <summary>
		/// Returns the PreBaseSecretKeyDerivationProcessInfo object representing PreBaseSecret without pre-shared key.
		/// </summary>
		/// <param name="hash">Hashing algorithm, that will be used in all used key derivations.</param>
		/// <returns>PreBaseSecretKeyDerivationProcessInfo object representing Zero salt.</returns>
		public static yklat rnzas(HashingAlgorithmId hash)
		{
			return new yklat(new ivwhy(rnazv.wcoaq(hash)), rnazv.yknkl(hash));
		}
	}

	/// <summary>
	/// Not yet a secret, input for clear text secret derivation.
	/// </summary>
	internal struct eosff : IEquatable<eosff>
	{
		#region Properties

		/// <summary>
		/// Proceed of the resumption secret derivation.
		/// </summary>
		[ommug]
		private ivwhy _resumptionSecretKeyDerivationProcessInfo;
		
		/// <summary>
		/// Information about what size to use for resumption secret.
		/// </summary>
		[ommug]
		private rzpls _resumptionSecretHashSizeInBytes;
		
		/// <summary>
		/// Indicates whether the object has been initialized.
		/// </summary>
		[ommug]
		private bool _Initialized;

		#endregion

		/// <summary>
		/// Resumption secret with all necessary information.
		/// </summary>
		/// <param name="resumptionSecretKeyDerivationProcessInfo">Resumption secret derivation proceed.</param>
		/// <param name="resumptionSecretHashSizeInBytes">Size of the secret.</param>
		public eosff(ivwhy resumptionSecretKeyDerivationProcessInfo, rzpls resumptionSecretHashSizeInBytes)
		{
			// Validate inputs.
			resumptionSecretKeyDerivationProcessInfo.qduig();
			resumptionSecretHashSizeInBytes.phhfq();
			
			_resumptionSecretKeyDerivationProcessInfo = resumptionSecretKeyDerivationProcessInfo;
			_resumptionSecretHashSizeInBytes = resumptionSecretHashSizeInBytes;

			if (resumptionSecretKeyDerivationProcessInfo.teufm.Count != (int)resumptionSecretHashSizeInBytes)
			{
				throw new ArgumentException(@"secret");
			}
			_Initialized = true;
		}

		/// <summary>
		/// Shows state of the object - whether the information is properly initialized.
		/// </summary>
		public bool kbknc => _Initialized;

		/// <summary>
		/// Cross-checks the state of the object.
		/// </summary>
		public void nosyc()
		{
			if (!kbknc)
			{
				ThrowHelper.ThrowMisuseOfStruct<eosff>();
			}
		}

		/// <summary>
		/// Value to use for a resumption secret.
		/// </summary>
		public ArraySlice<byte> rxrbg => _resumptionSecretKeyDerivationProcessInfo.teufm;

		/// <summary>
		/// Resumption secret hash size.
		/// </summary>
		public rzpls dadok => _resumptionSecretHashSizeInBytes;

		/// <summary>
		/// Compares for equality; secret and hash string have to be the same.
		/// </summary>
		/// <param name="other">ResumptionSecretKeyDerivationProcessInfo to compare with.</param>
		/// <returns>Whether the ResumptionSecretKeyDerivationProcessInfo info structures are the same.</returns>
		public bool Equals(eosff other) => _resumptionSecretKeyDerivationProcessInfo.Equals(other._resumptionSecretKeyDerivationProcessInfo) && _resumptionSecretHashSizeInBytes.Equals(other._resumptionSecretHashSizeInBytes);

		/// <summary>
		/// Compares for equality; secret and hash string have to be the same.
		/// </summary>
		/// <param name="obj">ResumptionSecretKeyDerivationProcessInfo to compare with.</param>
		/// <returns>Whether the ResumptionSecretKeyDerivationProcessInfo info structures are the same.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			return obj is eosff && Equals((eosff)obj);
		}

		/// <summary>
		/// Returns a unique hash code for this hash; only the hash bytes are included in the calculation.
		/// </summary>
		/// <returns>The hash code for all hash bytes.</returns>
		public override int GetHashCode() => _resumptionSecretKeyDerivationProcessInfo.GetHashCode() * 397 ^ _resumptionSecretHashSizeInBytes.GetHashCode();
		
		public override string ToString() => StringUtil.Format("ResumptionSecret: HashHashSizeInBytes: {0}, Secret: {1}", _resumptionSecretHashSizeInBytes, _resumptionSecretKeyDerivationProcessInfo);

		/// <summary>
		/// Casts to ResumptionSecretKeyDerivationProcessInfo.
		/// </summary>
		/// <param name="resumptionSecret">Object to cast.</param>
		/// <returns>Stored Secret.</returns>
		public static implicit operator ivwhy(eosff resumptionSecret)
		{
			resumptionSecret.nosyc();
			return resumptionSecret._resumptionSecretKeyDerivationProcessInfo;
		}
		/// <summary>
		/// Casts to Secret.
		/// </summary>
		/// <param name="resumptionSecret">Object to cast.</param>
		/// <returns>Value.</returns>
		public static implicit operator ArraySlice<byte>(eosff resumptionSecret)
		{
			resumptionSecret.nosyc();
			return resumptionSecret.rxrbg;
		}
	}

	/// <summary>
	/// Information about secret, from which all subsequent secrets are derived.
	/// </summary>
	internal struct ivwhy : IEquatable<ivwhy>
	{
		/// <summary>
		/// A secret bytes as received from the key derivation function.
		/// </summary>
		[ommug]
		private ArraySlice<byte> _secret;
		
		/// <summary>
		/// Informs about the state of the object. If it has been initialized.
		/// </summary>
		[ommug]
		private bool _Initialized;

		/// <summary>
		/// Creates the secret information from the secret bytes.
		/// </summary>
		/// <param name="preBaseSecretDerivationProcess">Secret bytes.</param>
		public ivwhy(ArraySlice<byte> preBaseSecretDerivationProcess)
		{
			this = default(ivwhy);

			if (preBaseSecretDerivationProcess.IsEmpty)
			{
				throw new ArgumentNullException(@"secret");
			}
			_secret = preBaseSecretDerivationProcess;
			_Initialized = true;
		}

		/// <summary>
		/// Informs about the state of the object. If it has been initialized.
		/// </summary>
		public bool fxlch => _Initialized;

		/// <summary>
		/// Actual secret bytes.
		/// </summary>
		public ArraySlice<byte> teufm => _secret;

		/// <summary>
		/// Validates whether the object was initialized.
		/// </summary>
		public void qduig()
		{
			if(!fxlch)
			{
				ThrowHelper.ThrowMisuseOfStruct<ivwhy>();
			}
		}

		/// <summary>
		/// Compares for equality; secret bytes have to be the same.
		/// </summary>
		/// <param name="other">PreBaseSecretDerivationProcess to compare with.</param>
		/// <returns>Whether the secret bytes are the same.</returns>
		public bool Equals(ivwhy other) => _secret.Equals(other._secret);

		/// <summary>
		/// Compares for equality; secret bytes have to be the same.
		/// </summary>
		/// <param name="obj">PreBaseSecretDerivationProcess to compare with.</param>
		/// <returns>Whether the secret bytes are the same.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			return obj is ivwhy && Equals((ivwhy)obj);
		}

		/// <summary>
		/// Returns a unique hash code for this hash; only the hash bytes are included in the calculation.
		/// </summary>
		/// <returns>The hash code for all hash bytes.</returns>
		public override int GetHashCode() => _secret.GetHashCode();

		/// <summary>
		/// Casts from PreBaseSecretKeyDerivationProcessInfo to ArraySlice.
		/// </summary>
		/// <param name="secret">secret object.</param>
		/// <returns></returns>
		public static implicit operator ArraySlice<byte>(ivwhy secret)
		{
			secret.qduig();
			return secret._secret;
		}

		/// <summary>
		/// Casts from PreBaseSecretKeyDerivationProcessInfo to PseudoRandomKey.
		/// </summary>
		/// <param name="secret">secret object.</param>
		/// <returns></returns>
		public static implicit operator szrfj(ivwhy secret)
		{
			secret.qduig();
			return new szrfj(secret._secret);
		}

		/// <summary>
		/// Casts from PseudoRandomkey to PreBaseSecretKeyDerivationProcessInfo.
		/// An early secret is also pseudo random key.
		/// </summary>
		/// <param name="pseudoRandomKey">PseudoRandomKey object to cast.</param>
		public static implicit operator ivwhy(szrfj pseudoRandomKey)
		{
			return new ivwhy(pseudoRandomKey.qxtii);
		}

		/// <summary>
		/// Casts from Okm to PreBaseSecretKeyDerivationProcessInfo.
		/// A secret is also pseudo random key.
		/// </summary>
		/// <param name="outputKeyingMaterial">PseudoRandomKey object to cast.</param>
		public static implicit operator ivwhy(mbbih outputKeyingMaterial)
		{
			return new ivwhy(outputKeyingMaterial.jnmri);
		}
		
		public override string ToString() => StringUtil.Format("Value: {0}", _secret);

	}

	/// <summary>
	/// A server secret.
	/// </summary>
	internal struct dchbc : IEquatable<dchbc>
	{
		#region Properties

		/// <summary>
		/// A proceed of the server secret derivation.
		/// </summary>
		[ommug]
		private ivwhy _serverSecretKeyDerivationProcessInfo;
		
		/// <summary>
		/// Size of the server secret.
		/// </summary>
		[ommug]
		private rzpls _serverSecretHashSizeInBytes;
		
		/// <summary>
		/// Information whether the server secret has been initialized.
		/// </summary>
		[ommug]
		private bool _serverSecretInformationSpecified;

		#endregion

		/// <summary>
		/// Server secret with all necessary information.
		/// </summary>
		/// <param name="serverSecretKeyDerivationProcessInfo">Server secret derivation key, with the information
		/// what proceed to use.</param>
		/// <param name="serverSecretHashSizeInBytes">Server secret hash size.</param>
		public dchbc(ivwhy serverSecretKeyDerivationProcessInfo, rzpls serverSecretHashSizeInBytes)
		{
			// Validate inputs.
			serverSecretKeyDerivationProcessInfo.qduig();
			serverSecretHashSizeInBytes.phhfq();
			
			_serverSecretKeyDerivationProcessInfo = serverSecretKeyDerivationProcessInfo;
			_serverSecretHashSizeInBytes = serverSecretHashSizeInBytes;

			if (serverSecretKeyDerivationProcessInfo.teufm.Count != (int)serverSecretHashSizeInBytes)
			{
				throw new ArgumentException(@"secret");
			}
			
			_serverSecretInformationSpecified = true;
		}

		/// <summary>
		/// Indicates that the structure is initialized.
		/// </summary>
		public bool vnght => _serverSecretInformationSpecified;

		/// <summary>
		/// Throws if not initialized.
		/// </summary>
		public void morjz()
		{
			if (!vnght)
			{
				ThrowHelper.ThrowMisuseOfStruct<dchbc>();
			}
		}

		/// <summary>
		/// A value used for a server secret derivation.
		/// </summary>
		public ArraySlice<byte> woznm => _serverSecretKeyDerivationProcessInfo.teufm;
		
		/// <summary>
		/// Hash size of the resulting server secret.
		/// </summary>
		public rzpls mpvlv => _serverSecretHashSizeInBytes;

		/// <summary>
		/// Compares for equality; secret and hash string have to be the same.
		/// </summary>
		/// <param name="other">ServerSecretKeyDerivationProcessInfo to compare with.</param>
		/// <returns>Whether the ServerSecretKeyDerivationProcessInfo info structures are the same.</returns>
		public bool Equals(dchbc other) => _serverSecretKeyDerivationProcessInfo.Equals(other._serverSecretKeyDerivationProcessInfo) && _serverSecretHashSizeInBytes.Equals(other._serverSecretHashSizeInBytes);

		/// <summary>
		/// Compares for equality; secret and hash string have to be the same.
		/// </summary>
		/// <param name="obj">ServerSecretKeyDerivationProcessInfo to compare with.</param>
		/// <returns>Whether the ServerSecretKeyDerivationProcessInfo info structures are the same.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			return obj is dchbc && Equals((dchbc)obj);
		}

		/// <summary>
		/// Returns a unique hash code for this hash; only the hash bytes are included in the calculation.
		/// </summary>
		/// <returns>The hash code for all hash bytes.</returns>
		public override int GetHashCode() => _serverSecretKeyDerivationProcessInfo.GetHashCode() * 397 ^ _serverSecretHashSizeInBytes.GetHashCode();
		
		public override string ToString() => StringUtil.Format("ServerSecret: HashHashSizeInBytes: {0}, Secret: {1}", _serverSecretHashSizeInBytes, _serverSecretKeyDerivationProcessInfo);

		/// <summary>
		/// Casts to PreBaseSecretKeyDerivationProcessInfo.
		/// </summary>
		/// <param name="serverSecret">Object to cast.</param>
		/// <returns>Stored Secret.</returns>
		public static implicit operator ivwhy(dchbc serverSecret)
		{
			serverSecret.morjz();
			return serverSecret._serverSecretKeyDerivationProcessInfo;
		}

		/// <summary>
		/// Casts to Secret.
		/// </summary>
		/// <param name="serverSecret">Object to cast.</param>
		/// <returns>Value.</returns>
		public static implicit operator ArraySlice<byte>(dchbc serverSecret)
		{
			serverSecret.morjz();
			return serverSecret.woznm;
		}
	}
}
