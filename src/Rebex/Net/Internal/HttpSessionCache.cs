/*
 * Remembers the authorization header value that worked for a user on a host and port, so later
 * requests under the same directory can send it at once. Entries sit in three levels:
 * host:port:user, then a SHA-1 hex digest of that key plus the server's authenticate header, then
 * the directory path of the request URI. Both lookups and additions run under one lock. Each entry
 * records an Environment.TickCount stamp that lookups compare against the same timeout that is
 * given to both timeout-dictionary levels.
 */
using System;
using System.Collections.Generic;
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Internal
{
	/// <summary>
	/// The SessionCache provides caching capabilities to improve an application utilizing an
	/// HTTP communication.
	/// </summary>
	internal class HttpSessionCache
	{
		/// <summary>
		/// 900,000 is compared in milliseconds against Environment.TickCount, which makes 15
		/// minutes for entry age.
		/// </summary>
		private const int SessionTimeout = 900 * 1000;
		private readonly object syncRoot;
		private readonly HttpRequestCreator requestCreator;
		private readonly TimeoutDictionary<string, TimeoutDictionary<string, Dictionary<string, AuthenticationEntry>>> cache;

		/// <summary>
		/// Initializes the session cache.
		/// </summary>
		public HttpSessionCache(HttpRequestCreator logger)
		{
			requestCreator = logger;
			syncRoot = new object();
			cache = new TimeoutDictionary<string, TimeoutDictionary<string, Dictionary<string, AuthenticationEntry>>>(SessionTimeout);
		}

		/// <summary>
		/// Method searches the cache to find corresponding authentication data of the requested URI. 
		/// If succeeds, returns the cached data so the next request can be done immediately.
		/// </summary>
		/// <param name="userName">Username that is used to query the session cache.</param>
		/// <param name="authenticate">The web authentication header.</param>
		/// <param name="hostName">Hostname to query for.</param>
		/// <param name="port">Port of the host.</param>
		/// <param name="uri">Physical URI to query for (i.e. authentication URI).</param>
		/// <param name="authenticationIdentifier">The cached authentication method.</param>
		/// <param name="authenticationData">The cached authentication data.</param>
		/// <returns><see langword="true"/> if the authority exists in the session cache, <see langword="false"/> otherwise.</returns>
		public bool TryGetAuthentication(string userName, string authenticate, string hostName, int port, string uri, out string authenticationIdentifier, out string authenticationData)
		{
			authenticationIdentifier = null;
			authenticationData = null;
			lock (syncRoot)
			{
				// The user name is part of the key, so two users on the same host and port never
				// share entries.
				var hostUri = GetHostKey(userName, hostName, port);
				var firstDictionary = cache.CheckAndGet(hostUri);
				if (firstDictionary == null)
					return false;

				// BitConverter.ToString writes the digest as dash-separated hex pairs; changing
				// the authenticate header gives a different index.
				var authenticationIndex = BitConverter.ToString(HashingAlgorithm.ComputeHash(HashingAlgorithmId.SHA1, EncodingTools.UTF8.GetBytes(hostUri + authenticate)));

				var secondDictionary = firstDictionary.CheckAndGet(authenticationIndex);
				if (secondDictionary == null)
					return false;

				var now = Environment.TickCount;
				foreach (var authData in secondDictionary.Values)
				{
					// Only an entry no older than the timeout counts, and the request URI must
					// start with its stored directory. An entry stored from "/docs/a.html" has the
					// path "/docs/", so it also matches "/docs/sub/b.html". The first match found
					// in the dictionary is returned.
					if ((unchecked((uint)(now - authData.CreatedAt)) <= SessionTimeout) && (uri.StartsWith(authData.DirectoryPath)))
					{
						authenticationIdentifier = authData.AuthenticationIdentifier;
						authenticationData = authData.HeaderValue;
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Method adds the authentication data to the session cache.
		/// </summary>
		/// <param name="userName">The username to be used.</param>
		/// <param name="authenticate">The authentication header of the server response.</param>
		/// <param name="hostName">Hostname.</param>
		/// <param name="port">Host port.</param>
		/// <param name="uri">Physical URI.</param>
		/// <param name="authenticationIdentifier">The authentication method.</param>
		/// <param name="authenticationData">The authentication data.</param>
		public void AddAuthentication(string userName, string authenticate, string hostName, int port, string uri, string authenticationIdentifier, string authenticationData)
		{
			lock (syncRoot)
			{
				var hostUri = GetHostKey(userName, hostName, port);
				var firstDictionary = cache.CheckAndGet(hostUri);
				if (firstDictionary == null)
				{
					// Missing levels are created on demand, each with the same timeout.
					firstDictionary = cache.Add(hostUri, new TimeoutDictionary<string, Dictionary<string, AuthenticationEntry>>(SessionTimeout));
				}

				var authenticationIndex = BitConverter.ToString(HashingAlgorithm.ComputeHash(HashingAlgorithmId.SHA1, EncodingTools.UTF8.GetBytes(hostUri + authenticate)));
				var secondDictionary = firstDictionary.CheckAndGet(authenticationIndex);
				if (secondDictionary == null)
				{
					secondDictionary = firstDictionary.Add(authenticationIndex, new Dictionary<string, AuthenticationEntry>());
				}

				var directoryPath = GetDirectoryPath(uri);
				// A new login for the same directory replaces the old entry and restarts its
				// timestamp.
				secondDictionary[directoryPath] = new AuthenticationEntry(directoryPath, Environment.TickCount, authenticationIdentifier, authenticationData);

				requestCreator.Log(LogLevel.Debug, "HTTP", "User '{0}' pre-authenticated for '{1}:{2}{3}' (method={4}).", userName, hostName, port,
					directoryPath, authenticationIdentifier);
			}
		}

		private static string GetHostKey(string userName, string hostName, int port)
		{
			// Produces keys such as "example.org:443:alice".
			return pririvia.StringUtil.Format("{0}:{1}:{2}", hostName, port, userName);
		}

		private static string GetDirectoryPath(string uri)
		{
			// Cuts off everything after the last slash. "/docs/a.html" becomes "/docs/", "/" and
			// "" stay as they are, and "a.html" with no slash becomes "", which every URI starts
			// with.
			if ((uri.Length == 0) || (uri == "/"))
				return uri;

			var slash = uri.LastIndexOf('/');
			if (slash < 0)
			{
				return string.Empty;
			}
			return uri.Substring(0, slash + 1);
		}

		/// <summary>
		/// Method does the session cache cleanup.
		/// </summary>
		public void Discard()
		{
			// Errors during cleanup are logged rather than thrown, so callers never see them.
			try
			{
				lock (syncRoot)
				{
					cache.Discard();
				}
			}
			catch (Exception e)
			{
				requestCreator.Log(LogLevel.Error, "HTTP", "Exception occurred while discarding HTTP session cache. {0}", e);
			}
		}

		private class AuthenticationEntry
		{
			private string directoryPath;
			private int createdAt;
			private string authenticationIdentifier;
			private string headerValue;

			public string DirectoryPath
			{
				get { return directoryPath; }
				set { directoryPath = value; }
			}

			public int CreatedAt
			{
				get { return createdAt; }
				set { createdAt = value; }
			}

			public string AuthenticationIdentifier
			{
				get { return authenticationIdentifier; }
				set { authenticationIdentifier = value; }
			}

			public string HeaderValue
			{
				get { return headerValue; }
				set { headerValue = value; }
			}
	
			public AuthenticationEntry(string directoryPath, int createdAt, string authenticationIdentifier, string headerValue)
			{
				DirectoryPath = directoryPath;
				CreatedAt = createdAt;
				AuthenticationIdentifier = authenticationIdentifier;
				HeaderValue = headerValue;
			}
		}
	}
}
