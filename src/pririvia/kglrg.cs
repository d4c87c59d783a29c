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
	internal sealed class kglrg : myzat, ingjl, wmxlt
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

		public byte[] hgrdf(byte[] message, SignatureParameters parameters)
		{
			return jjlzj(message, parameters);
		}

		public bool munri(byte[] message, byte[] signature, SignatureParameters parameters)
		{
			return enlwr(message, signature, parameters);
		}

		public override PublicKeyInfo envjc()
		{
			byte[] key = fhhzj.phwvp(kwkuw.PqDsaPublicMagic, parameterSet, zqdaj());
			return new PublicKeyInfo(AlgorithmIdentifier.FromAlgorithmName(nxkel), key);
		}

		public override void ytdqz(PublicKeyInfo publicKey)
		{
			japou();
			if (ifqsm())
			{
				njaln();
			}
			qhzxc(fhhzj.srvtm(kwkuw.PqDsaPublicMagic, parameterSet, publicKey.ToBytes()));
		}

		public override void prcgj(PrivateKeyInfo privateKey)
		{
			byte[] seed = privateKey.GetPrivateSeed();
			if (seed != null)
			{
				vpdee(fhhzj.srvtm(kwkuw.PqDsaPrivateSeedMagic, parameterSet, seed), kwkuw.PqDsaPrivateSeedBlob);
			}
			else
			{
				vpdee(fhhzj.srvtm(kwkuw.PqDsaPrivateMagic, parameterSet, privateKey.GetRawPrivateKey()), kwkuw.PqDsaPrivateBlob);
			}
		}

		public override PrivateKeyInfo xdjto(bool exportable)
		{
			byte[] seed = fhhzj.phwvp(kwkuw.PqDsaPrivateSeedMagic, parameterSet, vwlju(kwkuw.PqDsaPrivateSeedBlob));
			byte[] expandedKey = fhhzj.phwvp(kwkuw.PqDsaPrivateMagic, parameterSet, vwlju(kwkuw.PqDsaPrivateBlob));
			return new PrivateKeyInfo(new MlDsaPrivateKey(nxkel, seed, expandedKey), envjc().ToBytes(), AlgorithmIdentifier.FromAlgorithmName(nxkel));
		}

		protected override void aomid(kwkuw.pvpis keyHandle, object options)
		{
			byte[] value = Encoding.Unicode.GetBytes(parameterSet + "\0");
			kwkuw.bvucq(kwkuw.BCryptSetProperty(keyHandle, kwkuw.ParameterSetNameProperty, value, value.Length, 0));
		}
	}
}
