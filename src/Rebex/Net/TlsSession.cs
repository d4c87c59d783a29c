/*
 * Holds the state needed to resume a TLS session, and keeps a process-wide cache of these sessions
 * keyed by a string id. A classic session stores a session ID, master secret and certificate
 * chains. A PSK session wraps only a pririvia.PskSessionTicket and cannot be added to the cache.
 * Callers may reserve an id with a placeholder (null session) and later replace it with a real
 * session. Find returns only live, non-placeholder entries and refreshes their last-used time.
 * Cleanup evicts expired entries, at most once per CleanupInterval and only when the cache holds
 * at least CleanupThreshold entries. All cache access locks SyncRoot.
 */
using Rebex.Net.Tls13;
using Rebex.Security.Certificates;
using System;
using System.Collections;
namespace Rebex.Net {
	public class TlsSession {
		/// <summary>
		/// Shared by every connection in the process; keys are session ids, values are TlsSession
		/// objects. All access must lock SyncRoot.
		/// </summary>
		private static System.Collections.Hashtable sessionCache = new System.Collections.Hashtable();
		/// <summary>
		/// Set to the clock value when the type is initialised, so the first Cleanup cannot run
		/// until CleanupInterval has passed after that.
		/// </summary>
		private static long lastCleanupTime = pririvia.ArgumentChecks.abaxq;
		private const long UsedSessionIdleTimeout = 1800000L;
		private const long UnusedSessionTimeout = 300000L;
		private const long MaxSessionLifetime = 86400000L;
		private const long CleanupInterval = 60000L;
		private const int CleanupThreshold = 100;
		[pririvia.ommug]
		private pririvia.Optional<pririvia.PskSessionTicket> pskTicket;
		private readonly string id;
		private long lastUsedTime;
		private readonly long createdTime;
		private readonly byte[] sessionId;
		private readonly byte[] masterSecret;
		private readonly CertificateChain localCertificateChain;
		private readonly CertificateChain remoteCertificateChain;
		private readonly bool hasExtendedMasterSecret;
		private bool wasUsed;
		internal string Id {
			get {
				return this.id;
			}
		}
		public override string ToString() {
			return this.id;
		}
		/// <summary>
		/// Once wasUsed is set, IsExpired applies the idle timeout from lastUsedTime instead of the
		/// shorter unused timeout from createdTime.
		/// </summary>
		internal void MarkUsed() {
			this.wasUsed = true;
			this.lastUsedTime = pririvia.ArgumentChecks.abaxq;
		}
		/// <summary>
		/// The cache id comes from GetId(sessionId), so a null or empty session ID gives a null id.
		/// </summary>
		internal TlsSession(byte[] sessionId, byte[] masterSecret, CertificateChain remoteCertificateChain, CertificateChain localCertificateChain, bool hasExtendedMasterSecret) : this(TlsSession.GetId(sessionId), sessionId, masterSecret, remoteCertificateChain, localCertificateChain, hasExtendedMasterSecret) {
		}
		private TlsSession(string id, byte[] sessionId, byte[] masterSecret, CertificateChain remoteCertificateChain, CertificateChain localCertificateChain, bool hasExtendedMasterSecret) {
			this.id = id;
			this.createdTime = pririvia.ArgumentChecks.abaxq;
			this.lastUsedTime = this.createdTime;
			this.sessionId = sessionId;
			this.masterSecret = masterSecret;
			this.remoteCertificateChain = remoteCertificateChain;
			this.localCertificateChain = localCertificateChain;
			this.hasExtendedMasterSecret = hasExtendedMasterSecret;
			this.pskTicket = pririvia.Optional<pririvia.PskSessionTicket>.None;
		}
		/// <summary>
		/// Only id and pskTicket are set. masterSecret stays null, so IsPlaceholder is also true,
		/// and createdTime and lastUsedTime stay 0.
		/// </summary>
		internal TlsSession(pririvia.PskSessionTicket pskSessionTicket) {
			if (pskSessionTicket == null) {
				throw new System.ArgumentNullException("pskSessionTicket");
			}
			this.id = pskSessionTicket.sjezz;
			this.pskTicket = (pririvia.Optional<pririvia.PskSessionTicket>)pskSessionTicket;
		}
		internal static object SyncRoot {
			get {
				return TlsSession.sessionCache.SyncRoot;
			}
		}
		/// <summary>
		/// With a null session, reserves the id by storing a placeholder whose master secret is
		/// null, unless the key already exists. With a real session, stores it under the id. A
		/// non-placeholder entry already under that id makes this throw. Hashtable rejects a null
		/// key, so a null id throws.
		/// </summary>
		internal static void Add(string id, TlsSession session) {
			lock (TlsSession.SyncRoot) {
				if (session == null) {
					if (!TlsSession.sessionCache.ContainsKey(id)) {
						TlsSession.sessionCache.Add(id, new TlsSession(id, null, null, null, null, false));
					}
				} else {
					// PSK sessions are kept out of the cache.
					if (session.IsPsk) {
						throw new System.InvalidOperationException("Wrong TLS session usage.");
					}
					TlsSession tlsSession = TlsSession.sessionCache[id] as TlsSession;
					// Overwriting is allowed only when the current entry is missing or a
					// placeholder.
					if (tlsSession != null && !tlsSession.IsPlaceholder) {
						throw new System.ArgumentException("This session was already added into session cache.");
					}
					TlsSession.sessionCache[id] = session;
				}
			}
		}
		/// <summary>
		/// Returns null for missing, placeholder or expired entries. A hit is marked used, which
		/// extends its life under the idle rule.
		/// </summary>
		internal static TlsSession Find(string id) {
			TlsSession tlsSession;
			lock (TlsSession.SyncRoot) {
				tlsSession = (TlsSession.sessionCache[id] as TlsSession);
			}
			if (tlsSession != null) {
				// This check and MarkUsed run after the lock is released.
				if (tlsSession.IsPlaceholder || TlsSession.IsExpired(tlsSession, pririvia.ArgumentChecks.abaxq)) {
					return null;
				}
				tlsSession.MarkUsed();
			}
			return tlsSession;
		}
		internal byte[] SessionId {
			get {
				return this.sessionId;
			}
		}
		internal byte[] MasterSecret {
			get {
				return this.masterSecret;
			}
		}
		internal CertificateChain LocalCertificateChain {
			get {
				return this.localCertificateChain;
			}
		}
		internal CertificateChain RemoteCertificateChain {
			get {
				return this.remoteCertificateChain;
			}
		}
		internal bool HasExtendedMasterSecret {
			get {
				return this.hasExtendedMasterSecret;
			}
		}
		/// <summary>
		/// The cipher suite of a TLS 1.2 or older session, which its resumption has to keep.
		/// </summary>
		internal TlsCipherSuiteId CipherSuite {
			get;
			set;
		}
		internal pririvia.Optional<pririvia.PskSessionTicket> PskTicket {
			get {
				return this.pskTicket;
			}
		}
		internal bool IsPsk {
			get {
				return this.PskTicket.HasValue;
			}
		}
		/// <summary>
		/// A null master secret marks the entry as a reservation made by Add with a null session.
		/// Ticket-based sessions match it too.
		/// </summary>
		internal bool IsPlaceholder {
			get {
				return this.MasterSecret == null;
			}
		}
		/// <summary>
		/// Base64 with trailing '=' removed, for example bytes {1, 2, 3} give "AQID" and byte {1}
		/// gives "AQ". Null or empty input gives null.
		/// </summary>
		internal static string GetId(byte[] sessionId) {
			if (sessionId == null || sessionId.Length == 0) {
				return null;
			}
			return System.Convert.ToBase64String(sessionId, 0, sessionId.Length).TrimEnd(new char[]{
				'='
			});
		}
		/// <summary>
		/// Runs only if CleanupInterval has elapsed since the last completed pass and the cache
		/// holds at least 100 entries. It then removes every entry keyed by an expired session's
		/// Id.
		/// </summary>
		internal static void Cleanup() {
			lock (TlsSession.SyncRoot) {
				long now = pririvia.ArgumentChecks.abaxq;
				if (now - TlsSession.lastCleanupTime < TlsSession.CleanupInterval) {
					return;
				}
				// An early return here leaves lastCleanupTime unchanged, so the next call checks
				// the entry count again right away.
				if (TlsSession.sessionCache.Count < TlsSession.CleanupThreshold) {
					return;
				}
				pririvia.frkks<string, pririvia.SharedArrayPoolAllocator<string>> expiredIds = pririvia.tjbqw.hcxcx<string>(8);
				// Ids are gathered first and removed after the loop, because a Hashtable cannot be
				// changed while its Values are being enumerated.
				foreach (TlsSession tlsSession in TlsSession.sessionCache.Values) {
					if (TlsSession.IsExpired(tlsSession, now)) {
						expiredIds.iqvzq(tlsSession.Id);
					}
				}
				using (pririvia.frkks<string, pririvia.SharedArrayPoolAllocator<string>>.sbefc enumerator = expiredIds.cyjer()) {
					while (enumerator.MoveNext()) {
						string current = enumerator.Current;
						TlsSession.sessionCache.Remove(current);
					}
				}
				TlsSession.lastCleanupTime = now;
				expiredIds.kvwdz();
			}
		}
		/// <summary>
		/// The limits are literals equal to UnusedSessionTimeout, UsedSessionIdleTimeout and
		/// MaxSessionLifetime. Example: a session created at 0 and never used is expired at 300001.
		/// A session used at 1000000 is still live at 2000000, since the idle gap 1000000 and the
		/// age 2000000 are both under their limits. The lifetime check applies in every case.
		/// </summary>
		private static bool IsExpired(TlsSession session, long now) {
			if (!session.wasUsed) {
				if (now - session.createdTime > 300000L) {
					return true;
				}
			} else if (now - session.lastUsedTime > 1800000L) {
				return true;
			}
			return now - session.createdTime > 86400000L;
		}
	}
}
