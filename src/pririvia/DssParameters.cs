/*
 * Holds the DSA domain values p, q and g as a three-element ASN.1 sequence and turns them into
 * DSAParameters. The three holders are created once and handed to the parser as children 0 to 2.
 * Decode parses bytes into a fresh instance and adds the derived J.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace pririvia
{
	internal class DssParameters : IAsnNode
	{
		internal DssParameters()
		{
		}

		internal DssParameters(qvmfl p, qvmfl q, qvmfl g)
		{
			prime = p;
			subprime = q;
			generator = g;
		}

		public DSAParameters ToDsaParameters()
		{
			return new DSAParameters
			{
				P = qvmfl.hahah(prime.jegdb),
				Q = qvmfl.hahah(subprime.jegdb),
				G = qvmfl.hahah(generator.jegdb)
			};
		}

		void IAsnNode.kqhzt(AsnType tag, bool constructed, int index)
		{
			AsnSerializer.drxsh(AsnType.axsqx, tag, constructed);
		}

		IAsnNode IAsnNode.dmwqb(AsnType tag, bool constructed, int index)
		{
			switch (index)
			{
			case 0:
				return prime;
			case 1:
				return subprime;
			case 2:
				// Reaching child 2 is what marks the sequence as complete, so input with fewer
				// than three elements fails in iekrt.
				generatorRead = true;
				return generator;
			default:
				return null;
			}
		}

		void IAsnNode.vlksc(byte[] data, int offset, int count)
		{
		}

		void IAsnNode.iekrt()
		{
			if (!generatorRead)
			{
				throw new CryptographicException("Invalid DssParms.");
			}
		}

		public void ryllp(DerWriter writer)
		{
			writer.paggj(new IAsnNode[3] { prime, subprime, generator });
		}

		internal static DSAParameters Decode(byte[] data)
		{
			DssParameters parameters = new DssParameters();
			AsnSerializer.iyfpu(parameters, data);
			DSAParameters dsaParameters = parameters.ToDsaParameters();
			BigInteger p = BigInteger.iqxta(dsaParameters.P);
			BigInteger q = BigInteger.iqxta(dsaParameters.Q);
			// J is (P - 1) / Q; for P = 23 and Q = 11 that gives 22 / 11 = 2.
			BigInteger j = (p - 1) / q;
			dsaParameters.J = j.ToByteArray(false);
			return dsaParameters;
		}

		private bool generatorRead;

		private readonly qvmfl prime = new qvmfl();

		private readonly qvmfl subprime = new qvmfl();

		private readonly qvmfl generator = new qvmfl();
	}
}
