/*
 * A Windows CNG finite-field Diffie-Hellman key. bqoow imports a group with its private value, or
 * makes a new key on the group when there is none; a key never given a group gets one from CNG.
 * uqmrp exports the group and the public value, and the private value when asked. Key agreement
 * takes the other party's public value on the same group.
 */
using Rebex.Security.Cryptography;
using Num = System.Numerics.BigInteger;

namespace pririvia
{
	[tjodl("windows")]
	internal sealed class wnqrb : myzat, hcnuw
	{
		public wnqrb(ejjws algorithmDescriptor)
			: base(algorithmDescriptor)
		{
		}

		public override bool obvtf(SignatureParameters parameters)
		{
			return false;
		}

		/// <summary>
		/// Imports the group, with the key when X is given (Y is computed when missing).
		/// </summary>
		public void bqoow(DiffieHellmanParameters parameters)
		{
			if (parameters.X != null)
			{
				if (parameters.Y == null)
				{
					Num prime = new Num(parameters.P, true, true);
					parameters.Y = Num.ModPow(new Num(parameters.G, true, true), new Num(parameters.X, true, true), prime).ToByteArray(true, true);
				}
				vpdee(zvzkc.bxxbk(parameters, true, true), BCryptNative.DhPrivateBlob);
				return;
			}
			japou();
			if (ifqsm())
			{
				njaln();
			}
			nkrdi(parameters);
		}

		public DiffieHellmanParameters uqmrp(bool includePrivateParameters)
		{
			if (includePrivateParameters)
			{
				return zvzkc.wfbvt(cwson());
			}
			return zvzkc.lehpt(zqdaj());
		}

		public KeyMaterialDeriver ergmi(byte[] otherPublicKey)
		{
			return awirq(otherPublicKey);
		}

		protected override void aomid(BCryptNative.SafeKeyHandle keyHandle, object options)
		{
			if (options is DiffieHellmanParameters)
			{
				byte[] blob = zvzkc.bxxbk((DiffieHellmanParameters)options, false, false);
				BCryptNative.CheckStatus(BCryptNative.BCryptSetProperty(keyHandle, BCryptNative.DhParametersProperty, blob, blob.Length, 0));
			}
		}

		protected override byte[] kfgbk(byte[] otherRawPublicKey)
		{
			DiffieHellmanParameters parameters = uqmrp(false);
			parameters.Y = otherRawPublicKey;
			return zvzkc.bxxbk(parameters, false, true);
		}
	}
}
