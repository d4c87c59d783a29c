/*
 * Hash-length helpers. yknkl wraps the value from HashingAlgorithm.crtil in an rzpls. wcoaq
 * returns a zero-filled buffer of that length, cached once per algorithm.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using Rebex.Security.Cryptography;
using pririvia;

namespace pririvia
{
	internal static class rnazv
	{
		
		
		public static rzpls yknkl(this HashingAlgorithmId algorithm)
		{
			return new rzpls(HashingAlgorithm.crtil(algorithm).Value);
		}
		
		
		public static ArraySlice<byte> wcoaq(this HashingAlgorithmId algorithm)
		{
			// Every caller gets the same cached slice, so its bytes must not be written. GetOrAdd
			// stores a single value per algorithm even if the factory runs twice under contention.
			return rnazv.zeroBuffers.GetOrAdd(algorithm, rnazv.createZeroBuffer);
		}
		
		
		private static readonly ConcurrentDictionary<HashingAlgorithmId, ArraySlice<byte>> zeroBuffers = new ConcurrentDictionary<HashingAlgorithmId, ArraySlice<byte>>();
		
		
		private static readonly Func<HashingAlgorithmId, ArraySlice<byte>> createZeroBuffer = (HashingAlgorithmId algorithm) => (ArraySlice<byte>)new byte[(int)algorithm.yknkl()];
	}
}
