/*
 * A CNG ML-DSA key. CNG's ML-DSA key blobs hold a header, the parameter set name ("44", "65" or
 * "87") and the key; public keys are exported and imported through them, private keys as the
 * seed blob when the key info has a seed, else as the expanded key blob. Signing takes the whole
 * message, with the context from the signature parameters when one is given.
 */
using System.Text;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace pririvia
{
	[tjodl("windows")]
	internal sealed class kglrg : myzat, ISignerInternal, IKeyInfoProviderInternal
	{
		private readonly string parameterSet;

		public kglrg(ejjws algorithmDescriptor)
			: base(algorithmDescriptor)
		{
			// "mldsa44" has the parameter set "44".
			parameterSet = algorithmDescriptor.hzgnx.pdkbt.Substring(5);
		}

		public override bool obvtf(SignatureParameters parameters)
		{
			return parameters.PaddingScheme == SignaturePadding.None;
		}

		public byte[] SignHash(byte[] message, SignatureParameters parameters)
		{
			return jjlzj(message, parameters);
		}

		public bool VerifyHash(byte[] message, byte[] signature, SignatureParameters parameters)
		{
			return enlwr(message, signature, parameters);
		}

		public override PublicKeyInfo GetPublicKeyInfo()
		{
			byte[] key = fhhzj.phwvp(BCryptNative.PqDsaPublicMagic, parameterSet, zqdaj());
			return new PublicKeyInfo(AlgorithmIdentifier.FromAlgorithmName(AlgorithmName), key);
		}

		public override void ytdqz(PublicKeyInfo publicKey)
		{
			japou();
			if (ifqsm())
			{
				njaln();
			}
			qhzxc(fhhzj.srvtm(BCryptNative.PqDsaPublicMagic, parameterSet, publicKey.ToBytes()));
		}

		public override void prcgj(PrivateKeyInfo privateKey)
		{
			byte[] seed = privateKey.GetPrivateSeed();
			if (seed != null)
			{
				vpdee(fhhzj.srvtm(BCryptNative.PqDsaPrivateSeedMagic, parameterSet, seed), BCryptNative.PqDsaPrivateSeedBlob);
			}
			else
			{
				vpdee(fhhzj.srvtm(BCryptNative.PqDsaPrivateMagic, parameterSet, privateKey.GetRawPrivateKey()), BCryptNative.PqDsaPrivateBlob);
			}
		}

		public override PrivateKeyInfo GetPrivateKeyInfo(bool exportable)
		{
			byte[] seed = fhhzj.phwvp(BCryptNative.PqDsaPrivateSeedMagic, parameterSet, vwlju(BCryptNative.PqDsaPrivateSeedBlob));
			byte[] expandedKey = fhhzj.phwvp(BCryptNative.PqDsaPrivateMagic, parameterSet, vwlju(BCryptNative.PqDsaPrivateBlob));
			return new PrivateKeyInfo(new MlDsaPrivateKey(AlgorithmName, seed, expandedKey), GetPublicKeyInfo().ToBytes(), AlgorithmIdentifier.FromAlgorithmName(AlgorithmName));
		}

		protected override void aomid(BCryptNative.SafeKeyHandle keyHandle, object options)
		{
			byte[] value = Encoding.Unicode.GetBytes(parameterSet + "\0");
			BCryptNative.CheckStatus(BCryptNative.BCryptSetProperty(keyHandle, BCryptNative.ParameterSetNameProperty, value, value.Length, 0));
		}
	}
}
