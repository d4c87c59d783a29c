/*
 * Holds a TLS 1.3 session cache that is created at most once, on demand. bxiww builds it from a
 * PSK ticket service and the constructor's limits, and uwzrt and wwfau forward to it. After
 * disposal, every public member except Dispose throws ObjectDisposedException.
 */
using System;
using System.Threading;
using Rebex.Net;
using pririvia;

namespace pririvia
{
	internal class rybfy : dswky, IDisposable
	{
		
		
		/// <summary>
		/// All three limits must be positive. The defaults are 100 items, a tolerance of 50 and a
		/// session lifetime of 3600 seconds.
		/// </summary>
		public rybfy(int maxCacheItems = 100, int maxCacheItemTolerance = 50, int sessionLifeTimeInSeconds = 3600) : base()
		{
			if (maxCacheItems <= 0)
			{
				throw new ArgumentException("maxCacheItems");
			}
			if (maxCacheItemTolerance <= 0)
			{
				throw new ArgumentException("maxCacheItemTolerance");
			}
			if (sessionLifeTimeInSeconds <= 0)
			{
				throw new ArgumentException("sessionLifeTimeInSeconds");
			}
			this.maxCacheItems = maxCacheItems;
			this.maxCacheItemTolerance = maxCacheItemTolerance;
			this.sessionLifeTimeInSeconds = sessionLifeTimeInSeconds;
			this.disposed = false;
		}
		
		
		/// <summary>
		/// sessionCache stays null until bxiww has run, so calling this or wwfau earlier throws
		/// NullReferenceException.
		/// </summary>
		public void uwzrt(byte[] sessionId, TlsSession session)
		{
			this.ThrowIfDisposed();
			this.sessionCache.uwzrt(sessionId, session);
		}
		
		
		public TlsSession wwfau(byte[] sessionId)
		{
			this.ThrowIfDisposed();
			return this.sessionCache.wwfau(sessionId);
		}
		
		
		public bool txdbz
		{
			get
			{
				this.ThrowIfDisposed();
				return this.sessionCache != null;
			}
		}
		
		
		public Optional<zcjtj> jjdfb
		{
			get
			{
				this.ThrowIfDisposed();
				if (this.sessionCache != null)
				{
					return new Optional<zcjtj>(this.sessionCache);
				}
				return Optional<zcjtj>.None;
			}
		}
		
		
		public void bxiww(dwtin pskSessionTicketService)
		{
			this.ThrowIfDisposed();
			if (pskSessionTicketService == null)
			{
				throw new ArgumentNullException("pskSessionTicketService");
			}
			if (this.sessionCache != null)
			{
				throw new InvalidOperationException(CacheAlreadyCreatedMessage);
			}
			// The lifetime is cast to uint; the positive check in the constructor keeps the cast
			// lossless.
			kmvyb cache = new kmvyb(new tctmc(pskSessionTicketService, new tyiwo(), (uint)this.sessionLifeTimeInSeconds), this.maxCacheItems, this.maxCacheItemTolerance);
			// If another thread installed a cache after the null check, this new one is disposed
			// and the call fails with the same message.
			if (Interlocked.CompareExchange<rlovq>(ref this.sessionCache, cache, null) != null)
			{
				cache.Dispose();
				throw new InvalidOperationException(CacheAlreadyCreatedMessage);
			}
		}
		
		
		public void Dispose()
		{
			if (this.disposed)
			{
				return;
			}
			this.Dispose(true);
		}
		
		
		/// <summary>
		/// The field is swapped to null before disposal, so when two callers race only the one
		/// whose swap succeeds disposes the cache.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			rlovq cache = this.sessionCache;
			if (cache != null)
			{
				rlovq previous = Interlocked.CompareExchange<rlovq>(ref this.sessionCache, null, cache);
				if (previous != null)
				{
					previous.Dispose();
				}
			}
			this.disposed = true;
		}
		
		
		protected void ThrowIfDisposed()
		{
			if (this.disposed)
			{
				throw new ObjectDisposedException("Tls13SessionCacheProxy");
			}
		}
		
		
		private const string CacheAlreadyCreatedMessage = "Real TLS session cache already created.";
		
		
		private readonly int maxCacheItems;
		
		
		private readonly int maxCacheItemTolerance;
		
		
		private readonly int sessionLifeTimeInSeconds;
		
		
		private rlovq sessionCache;
		
		
		private bool disposed;
	}
}
