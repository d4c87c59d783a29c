/*
 * Extension that turns a HashingAlgorithm into the rzpls value of its Algorithm id through
 * rnazv.yknkl, and throws ArgumentNullException on null.
 */
using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using pririvia;

namespace pririvia
{
	
	
	internal static class hemuw
	{
		
		
		public static rzpls wysfr(this HashingAlgorithm hashingAlgorithm)
		{
			if (hashingAlgorithm == null)
			{
				throw new ArgumentNullException("hashingAlgorithm");
			}
			return hashingAlgorithm.Algorithm.yknkl();
		}
	}
}
