/*
 * A CNG elliptic-curve key: ECDSA signs and verifies hashes with raw r||s signatures, ECDH
 * agrees secrets with the other party's public key bytes (the uncompressed point, or the X25519
 * u-coordinate), which are made into a CNG public key blob of this key's curve.
 */
using Rebex.Security.Cryptography;

namespace pririvia
{
	[tjodl("windows")]
	internal sealed class zarvu : myzat, ISignerInternal, IKeyInfoProviderInternal, hcnuw
	{
		public zarvu(ejjws algorithmDescriptor)
			: base(algorithmDescriptor)
		{
		}

		public override bool obvtf(SignatureParameters parameters)
		{
			return AlgorithmId == AsymmetricKeyAlgorithmId.ECDsa && parameters.PaddingScheme == SignaturePadding.None;
		}

		public byte[] SignHash(byte[] hash, SignatureParameters parameters)
		{
			return jjlzj(hash, parameters);
		}

		public bool VerifyHash(byte[] hash, byte[] signature, SignatureParameters parameters)
		{
			return enlwr(hash, signature, parameters);
		}

		public KeyMaterialDeriver ergmi(byte[] otherPublicKey)
		{
			return awirq(otherPublicKey);
		}

		protected override byte[] kfgbk(byte[] otherRawPublicKey)
		{
			ejjws descriptor = wzywy;
			return xatbh.ujrjg(otherRawPublicKey, descriptor.hzgnx.ahklf, descriptor.gxfxo.thrfb.ijuyn, descriptor.hzgnx.pdkbt == SshAlgorithmNames.nyobj);
		}
	}
}
