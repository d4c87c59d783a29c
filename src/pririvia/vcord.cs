/*
 * A transport whose whole life is driven by wqjxo: it creates one, runs nrtdp with the
 * identification and timeout, calls fleuv.ntsxe on the channel with a fresh 4096-byte buffer and
 * 5000, then disposes the channel. Its session, key-exchange and qxzhu factories throw
 * NotSupportedException.
 */
using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Rebex.Net;

namespace pririvia
{
	internal class vcord : gnbbi
	{
		/// <summary>
		/// Passes typeof(vcord), zero for both int settings and piwub.fejek as the role.
		/// </summary>
		public vcord(ISocketChannel channel, System.Net.EndPoint localEP, System.Net.EndPoint remoteEP, SshParameters parameters) : base(channel, localEP, remoteEP, typeof(vcord), 0, 0, piwub.fejek, parameters)
		{
		}

		/// <summary>
		/// The channel is disposed only when both awaited steps succeed, but the transport is
		/// disposed in every case by the finally block.
		/// </summary>
		internal static async Task wqjxo(ISocketChannel channel, EndPoint localEP, EndPoint remoteEP, string identification, int timeout, SshParameters parameters)
		{
			vcord transport = new vcord(channel, localEP, remoteEP, parameters);
			try
			{
				await TaskExtensions.ConfigureAwait(transport.nrtdp(identification, timeout), false);
				await TaskExtensions.ConfigureAwait<int>(fleuv.ntsxe(channel, new ArraySegment<byte>(new byte[4096]), 5000), false);
				await TaskExtensions.ConfigureAwait(channel.DisposeAsync(), false);
			}
			finally
			{
				await TaskExtensions.ConfigureAwait(transport.DisposeAsync(), false);
			}
		}

		/// <summary>
		/// Always false here, unlike the client transport, which reads it from provider settings.
		/// </summary>
		internal override bool ligrf
		{
			get
			{
				return false;
			}
		}

		internal override hpphe lshct()
		{
			throw new NotSupportedException();
		}

		internal override dpwzn toyln(string keyExchangeAlgorithm, string hostKeyAlgorithm)
		{
			throw new NotSupportedException();
		}

		internal override qxzhu xonbh(string name, bool enabled)
		{
			throw new NotSupportedException();
		}
	}
}
