/*
 * ML-DSA operations from BouncyCastle, handed out as the named delegates that
 * MLDsaSshKeyInternal.CreateOrNull expects. The platform's own ML-DSA is not used.
 */
using System;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;

namespace Rebex.Security.Cryptography
{
	internal static class MLDsaSupport
	{
		public static bool IsAvailable()
		{
			return true;
		}

		/// <summary>
		/// Returns the lookup for mldsa44, mldsa65 or mldsa87, or null for any other name. Keys are
		/// BouncyCastle key parameter objects; null gives a type from the BouncyCastle assembly.
		/// </summary>
		public static Func<string, object> GetMethods(string algorithm)
		{
			MLDsaParameters parameters;
			switch (algorithm)
			{
			case "mldsa44":
				parameters = MLDsaParameters.ml_dsa_44;
				break;
			case "mldsa65":
				parameters = MLDsaParameters.ml_dsa_65;
				break;
			case "mldsa87":
				parameters = MLDsaParameters.ml_dsa_87;
				break;
			default:
				return null;
			}
			return name => GetMethod(parameters, name);
		}

		private static object GetMethod(MLDsaParameters parameters, string name)
		{
			switch (name)
			{
			case null:
				return typeof(MLDsaSigner);
			case "GenerateKey":
				return new Func<object>(() =>
				{
					MLDsaKeyPairGenerator generator = new MLDsaKeyPairGenerator();
					generator.Init(new MLDsaKeyGenerationParameters(new SecureRandom(), parameters));
					return generator.GenerateKeyPair().Private;
				});
			case "ImportPrivateSeed":
				return new Func<byte[], object>(seed => MLDsaPrivateKeyParameters.FromSeed(parameters, seed));
			case "ImportPrivateKey":
				return new Func<byte[], object>(key => MLDsaPrivateKeyParameters.FromEncoding(parameters, key));
			case "ImportPublicKey":
				return new Func<byte[], object>(key => MLDsaPublicKeyParameters.FromEncoding(parameters, key));
			case "ExportPublicKey":
				return new Func<object, byte[]>(key =>
				{
					MLDsaPrivateKeyParameters privateKey = key as MLDsaPrivateKeyParameters;
					return (privateKey != null) ? privateKey.GetPublicKeyEncoded() : ((MLDsaPublicKeyParameters)key).GetEncoded();
				});
			case "ExportPrivateKey":
				return new Func<object, byte[]>(key => ((MLDsaPrivateKeyParameters)key).GetEncoded());
			case "ExportPrivateSeed":
				return new Func<object, byte[]>(key => ((MLDsaPrivateKeyParameters)key).GetSeed());
			case "SignMessage":
				return new Func<object, byte[], byte[], byte[]>((key, message, context) =>
				{
					MLDsaSigner signer = new MLDsaSigner(parameters, false);
					signer.Init(true, new ParametersWithContext(new ParametersWithRandom((ICipherParameters)key, new SecureRandom()), context ?? new byte[0]));
					signer.BlockUpdate(message, 0, message.Length);
					return signer.GenerateSignature();
				});
			case "VerifyMessage":
				return new Func<object, byte[], byte[], byte[], bool>((key, message, signature, context) =>
				{
					MLDsaSigner signer = new MLDsaSigner(parameters, false);
					MLDsaPrivateKeyParameters privateKey = key as MLDsaPrivateKeyParameters;
					ICipherParameters publicKey = (privateKey != null) ? privateKey.GetPublicKey() : (ICipherParameters)key;
					signer.Init(false, new ParametersWithContext(publicKey, context ?? new byte[0]));
					signer.BlockUpdate(message, 0, message.Length);
					return signer.VerifySignature(signature);
				});
			case "Dispose":
				return new Action<object>(key => { });
			default:
				return null;
			}
		}
	}
}
