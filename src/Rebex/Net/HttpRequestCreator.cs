using System;
using System.Collections.Generic;
using System.Net;
using pririvia;
using Rebex.Net.Internal;

namespace Rebex.Net
{
	/// <summary>
	/// Creates the <see cref="HttpRequest"/> objects for http and https URIs and keeps what they
	/// share: settings, kept-alive connections, accepted credentials and pre-authentication data.
	/// </summary>
	/// <remarks>
	/// After <see cref="Register"/>, <see cref="WebRequest.Create(Uri)"/> gives requests made by
	/// this creator.
	/// </remarks>
	public class HttpRequestCreator : ddtwg
	{
		private readonly Logger logger;
		private readonly HttpSessionCache sessionCache;
		private readonly xxaon credentialCache;
		private readonly Dictionary<string, Stack<HttpSessionConnector>> idleConnectors;
		private readonly TimeoutDictionary<string, string> challenges;
		private readonly TlsSessionCache tlsSessions;
		private HttpSettings settings;
		private EventHandler<SslCertificateValidationEventArgs> validatingCertificate;

		/// <summary>
		/// Creates a creator with default settings.
		/// </summary>
		public HttpRequestCreator()
		{
			this.logger = new Logger(typeof(HttpRequestCreator));
			this.sessionCache = new HttpSessionCache(this);
			this.credentialCache = new xxaon();
			this.idleConnectors = new Dictionary<string, Stack<HttpSessionConnector>>();
			this.challenges = new TimeoutDictionary<string, string>(900 * 1000);
			this.tlsSessions = new TlsSessionCache();
			this.settings = new HttpSettings();
		}

		/// <summary>
		/// Gets or sets the settings of the requests.
		/// </summary>
		public HttpSettings Settings
		{
			get
			{
				return this.settings;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.settings = value;
			}
		}

		/// <summary>
		/// Gets or sets the log writer of the requests and their connections.
		/// </summary>
		public ILogWriter LogWriter
		{
			get { return this.logger.Writer; }
			set { this.logger.Writer = value; }
		}

		/// <summary>
		/// Makes <see cref="WebRequest.Create(Uri)"/> use this creator for http and https URIs.
		/// </summary>
		public void Register()
		{
			WebRequest.RegisterPrefix("http://", dxpcq.vnufj);
			WebRequest.RegisterPrefix("https://", dxpcq.vnufj);
			dxpcq.vnufj.rswbo(this);
		}

		/// <summary>
		/// Creates a request for the URI.
		/// </summary>
		public HttpRequest Create(Uri uri)
		{
			if (uri == null)
			{
				throw new ArgumentNullException("uri");
			}
			if (!uri.IsAbsoluteUri || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
			{
				throw new NotSupportedException("Only absolute http and https URIs are supported.");
			}
			return new HttpRequest(this, uri);
		}

		/// <summary>
		/// Creates a request for the URI.
		/// </summary>
		public HttpRequest Create(string uri)
		{
			return this.Create(new Uri(uri));
		}

		/// <summary>
		/// Gets the credentials servers accepted, by protection space.
		/// </summary>
		internal xxaon svnzv
		{
			get { return this.credentialCache; }
		}

		/// <summary>
		/// Occurs when the certificate of an https server is being validated; the handler accepts or
		/// rejects it, or leaves it to the settings' verifier.
		/// </summary>
		public event EventHandler<SslCertificateValidationEventArgs> ValidatingCertificate
		{
			add { this.validatingCertificate += value; }
			remove { this.validatingCertificate -= value; }
		}

		bool ddtwg.fvdss
		{
			get { return this.validatingCertificate != null; }
		}

		void ddtwg.gsuqm(SslCertificateValidationEventArgs e)
		{
			EventHandler<SslCertificateValidationEventArgs> handler = this.validatingCertificate;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		SslSettings ddtwg.nbbem
		{
			get { return this.settings; }
		}

		/// <summary>
		/// Returns the TLS session saved under the key, or null.
		/// </summary>
		internal TlsSession jwehz(string key)
		{
			return this.tlsSessions.CheckAndGet(key);
		}

		/// <summary>
		/// Saves the TLS session under the key for connections that resume it.
		/// </summary>
		internal void rqwus(TlsSession session, string key)
		{
			this.tlsSessions.Add(key, session);
		}

		/// <summary>
		/// Gets the Authorization values to send without waiting for a challenge.
		/// </summary>
		internal HttpSessionCache SessionCache
		{
			get { return this.sessionCache; }
		}

		/// <summary>
		/// Returns the last WWW-Authenticate challenge the server at host:port sent and had answered, or null.
		/// </summary>
		internal string GetChallenge(string host, int port)
		{
			return this.challenges.CheckAndGet(host + ":" + port);
		}

		internal void SetChallenge(string host, int port, string challenge)
		{
			this.challenges.Add(host + ":" + port, challenge);
		}

		internal void Log(LogLevel level, string area, string format, params object[] args)
		{
			this.logger.Log(level, area, format, args);
		}

		/// <summary>
		/// Returns a kept-alive connection to the URI's server for the credentials, or a new one.
		/// </summary>
		internal HttpSessionConnector GetConnector(Uri uri, NetworkCredential credentials)
		{
			string key = urxwu.adtyx(uri.DnsSafeHost, uri.Port, uri.Scheme, credentials);
			lock (this.idleConnectors)
			{
				Stack<HttpSessionConnector> idle;
				if (this.idleConnectors.TryGetValue(key, out idle) && idle.Count > 0)
				{
					return idle.Pop();
				}
			}

			HttpSessionConnector connector = new vfdli(uri.DnsSafeHost, uri.Port, uri.vjnit(), key, null, this, this);
			connector.LogWriter.Writer = this.logger;
			connector.Released = (released, reusable) =>
			{
				// the server's session ticket comes with the response: save the session now
				((vfdli)released).qjzpg();
				if (!reusable)
				{
					return;
				}
				lock (this.idleConnectors)
				{
					Stack<HttpSessionConnector> idle;
					if (!this.idleConnectors.TryGetValue(key, out idle))
					{
						idle = new Stack<HttpSessionConnector>();
						this.idleConnectors.Add(key, idle);
					}
					if (!idle.Contains(released))
					{
						idle.Push(released);
					}
				}
			};
			return connector;
		}
	}
}
