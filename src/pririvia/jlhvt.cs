using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Security.Cryptography;
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// Holds information about the client handshake and connection states.
	/// </summary>
	internal class jlhvt : IDisposable
	{
		private bool _disposed;

		#region Properties

		/// <summary>
		/// Holds the TLS handshake protocol related data. Should be used only during the TLS handshake.
		/// </summary>
		private ServerName _handshakeContext;

		/// <summary>
		/// Handshake state. Should be used only during the TLS handshake.
		/// </summary>
		private OneOrMany<TlsProtocolVersion> _handshakeState;

		/// <summary>
		/// A place to store the data, that could be extracted by an included extension processing.
		/// </summary>
		[ommug]
		private ijnsf _extensionData;

		/// <summary>
		/// Contains all possible cipher suites to use.
		/// </summary>
		[ommug]
		private ArraySlice<Rebex.Net.Tls13.StandardCipherSuite> _cipherSuites;

		/// <summary>
		/// Contains all possible named groups to use.
		/// </summary>
		[ommug]
		private ArraySlice<TlsKeyShare> _namedGroupInfos;

		/// <summary>
		/// Contains all possible named groups to send to another side.
		/// </summary>
		private readonly ArraySlice<NamedGroup> _clientNamedGroups;

		/// <summary>
		/// Contains all possible signature algorithms to use.
		/// </summary>
		[ommug]
		private ArraySlice<TlsSignatureSchemeID> _signatureAlgorithms;

		private bool _areCiphersSorted;
		private bool _isSecureRenegotiationEnabled;
		private bool _isCompressionEnabled;
		private bool _isCompatibilityModeEnabled;

		/// <summary>
		/// Context holding advanced TLS connection settings. It contains all TLS parameters, that are not a part of a standard.
		/// </summary>
		private Optional<Rebex.Net.TlsParameters> _userTlsParameters;

		private OneOrMany<PskSessionTicket> _preSharedKeys;
		private OneOrMany<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode> _pskKeyExchangeModes;

		[ommug]
		private ArraySlice<ushort> _preSharedKeyCipherSuites;

		private ulong _earlyDataSize;
		private int? _clientHelloPaddingSize;
		private bool _sendOcspStatusRequest;
		#endregion
		
		/// <summary>
		/// Creates an object.
		/// </summary>
		/// <param name="cipherSuites">Supported Tls cipher suites.</param>
		/// <param name="preSharedKeyCipherSuites">Supported cipher suite codes.</param>
		/// <param name="namedGroupsInfos">Supported named group infos ordered by priority.</param>
		/// <param name="clientNamedGroups">Supported named groups, which the client wants to use for key exchange, ordered by priority.</param>
		/// <param name="signatureAlgorithms">Supported signature algorithms.</param>
		public jlhvt(
			ArraySlice<Rebex.Net.Tls13.StandardCipherSuite> cipherSuites,
			ArraySlice<ushort> preSharedKeyCipherSuites,
			ArraySlice<TlsKeyShare> namedGroupsInfos,
			ArraySlice<NamedGroup> clientNamedGroups,
			ArraySlice<TlsSignatureSchemeID> signatureAlgorithms)
		{
			if (cipherSuites.IsEmpty)
			{
				throw new ArgumentException("Collection cannot be empty.", nameof(cipherSuites));
			}

			if (namedGroupsInfos.IsEmpty)
			{
				throw new ArgumentException("Collection cannot be empty.", nameof(namedGroupsInfos));
			}

			if (signatureAlgorithms.IsEmpty)
			{
				throw new ArgumentException("Collection cannot be empty.", nameof(signatureAlgorithms));
			}
			
			_cipherSuites = cipherSuites;
			_namedGroupInfos = namedGroupsInfos;
			_clientNamedGroups = clientNamedGroups;
			_signatureAlgorithms = signatureAlgorithms;

			_handshakeState = (OneOrMany<TlsProtocolVersion>)defaultHandshakeStates;

			_areCiphersSorted = false;
			_extensionData = new ijnsf();

			_isSecureRenegotiationEnabled = true;
			_isCompressionEnabled = false;
			_isCompatibilityModeEnabled = caubj.nlkvj;
			
			_userTlsParameters = Optional<Rebex.Net.TlsParameters>.None;
			_preSharedKeys = medna.rrboy<PskSessionTicket>();
			_pskKeyExchangeModes = defaultPskKeyExchangeModes;
			_preSharedKeyCipherSuites = preSharedKeyCipherSuites;
			_earlyDataSize = lmhsz.vqtgx;
			_sendOcspStatusRequest = false;
			_disposed = false;
		}

		/// <summary>
		/// Creates an object.
		/// </summary>
		/// <param name="cipherSuites">Supported Tls cipher suites.</param>
		/// <param name="namedGroupsInfos">Supported named group infos ordered by priority.</param>
		/// <param name="signatureAlgorithms">Supported signature algorithms.</param>
		public jlhvt(
			ArraySlice<Rebex.Net.Tls13.StandardCipherSuite> cipherSuites,
			ArraySlice<TlsKeyShare> namedGroupsInfos,
			ArraySlice<TlsSignatureSchemeID> signatureAlgorithms)
			: this(
				cipherSuites,
				(ArraySlice<ushort>)cipherSuites.Select(cipherSuite => (ushort)cipherSuite).ToArray(),
				namedGroupsInfos,
				(ArraySlice<NamedGroup>)namedGroupsInfos.Select(namedGroupInfo => namedGroupInfo.vjadx).ToArray(),
				signatureAlgorithms)
		{
		}

		/// <summary>
		/// Creates an object.
		/// </summary>
		/// <param name="cipherSuites">Supported Tls cipher suites.</param>
		/// <param name="clientNamedGroups">Supported named groups, which the client wants to use for key exchange, ordered by priority.</param>
		/// <param name="signatureAlgorithms">Supported signature algorithms.</param>
		public jlhvt(
			ArraySlice<Rebex.Net.Tls13.StandardCipherSuite> cipherSuites,
			ArraySlice<NamedGroup> clientNamedGroups,
			ArraySlice<TlsSignatureSchemeID> signatureAlgorithms)
			: this(
				cipherSuites,
				(ArraySlice<ushort>)cipherSuites.Select(cipherSuite => (ushort)cipherSuite).ToArray(),
				(ArraySlice<TlsKeyShare>)clientNamedGroups.Select(namedGroup => new TlsKeyShare(namedGroup, true)).ToArray(),
				clientNamedGroups,
				signatureAlgorithms)
		{
		}

		/// <summary>
		/// Gets or sets the TLS handshake protocol related data. Should be used only during the TLS handshake.
		/// </summary>
		public ServerName lqxkc
		{
			get
			{
				izmvw();
				return _handshakeContext;
			}
			set
			{
				izmvw();
				_handshakeContext = value;
			}
		}

		/// <summary>
		/// Get the handshake state. This should be used only during the TLS handshake.
		/// </summary>
		public OneOrMany<TlsProtocolVersion> vsosv
		{
			get
			{
				izmvw();
				return _handshakeState;
			}
			set
			{
				izmvw();
				_handshakeState = value;
			}
		}

		/// <summary>
		/// Gets or sets advanced TLS connection settings. It contains all TLS parameters, that are not a part of a standard.
		/// </summary>
		public Optional<Rebex.Net.TlsParameters> bseze
		{
			get
			{
				izmvw();
				return _userTlsParameters;
			}
			set
			{
				izmvw();
				_userTlsParameters = value;
			}
		}

		/// <summary>
		/// Gets the collection of supported cipher suites.
		/// </summary>
		public ArraySlice<Rebex.Net.Tls13.StandardCipherSuite> tpdqd
		{
			get
			{
				izmvw();
				return _cipherSuites;
			}
		}

		/// <summary>
		/// Gets the infos about supported named groups.
		/// </summary>
		public ArraySlice<TlsKeyShare> xdtii
		{
			get
			{
				izmvw();
				return _namedGroupInfos;
			}
		}

		/// <summary>
		/// Gets the list of named groups, which the client wants to use for a key exchange.
		/// </summary>
		public ArraySlice<NamedGroup> oetbv
		{
			get
			{
				izmvw();
				return _clientNamedGroups;
			}
		}
		
		/// <summary>
		/// Gets the collection of supported signature algorithms.
		/// </summary>
		public ArraySlice<TlsSignatureSchemeID> veksk
		{
			get
			{
				izmvw();
				return _signatureAlgorithms;
			}
		}

		/// <summary>
		/// Gets or sets whether the client cipher suites are sorted by compatibility rules.
		/// </summary>
		public bool okxtr
		{
			get
			{
				izmvw();
				return _areCiphersSorted;
			}
			set
			{
				izmvw();
				_areCiphersSorted = value;
			}
		}

		/// <summary>
		/// Gets or sets the client capability to use secure renegotiation. See the RFC 5746.
		/// </summary>
		public bool hbknm
		{
			get
			{
				izmvw();
				return _isSecureRenegotiationEnabled;
			}
			set
			{
				izmvw();
				_isSecureRenegotiationEnabled = value;
			}
		}

		/// <summary>
		/// Gets or sets if compression should be used.
		/// </summary>
		public bool zqkei
		{
			get
			{
				izmvw();
				return _isCompressionEnabled;
			}
			set
			{
				izmvw();
				_isCompressionEnabled = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the compatibility mode is enabled.
		/// </summary>
		public bool zyhli
		{
			get
			{
				izmvw();
				return _isCompatibilityModeEnabled;
			}
			set
			{
				izmvw();
				_isCompatibilityModeEnabled = value;
			}
		}

		public OneOrMany<PskSessionTicket> gnuzd
		{
			get
			{
				izmvw();
				return _preSharedKeys;
			}
			set
			{
				izmvw();
				_preSharedKeys = value;
			}
		}

		/// <summary>
		/// Gets or sets the PSK key exchange modes.
		/// </summary>
		public OneOrMany<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode> ncuwj
		{
			get
			{
				izmvw();
				return _pskKeyExchangeModes;
			}
			set
			{
				izmvw();
				_pskKeyExchangeModes = value;
			}
		}

		/// <summary>
		/// Gets or sets the length of the Early Data (0-RTT) the client wants to send,
		/// if the 0-RTT is supported by PSK.
		/// </summary>
		public ulong yfewg
		{
			get
			{
				return _earlyDataSize;
			}
			set
			{
				_earlyDataSize = value;
			}
		}

		/// <summary>
		/// Gets the client supported (local) cipher suites.
		/// </summary>
		public ArraySlice<ushort> ovxld => _preSharedKeyCipherSuites;

		/// <summary>
		/// A place to store the data, that could be extracted by an included extension processing.
		/// </summary>
		public ijnsf kldmw
		{
			get
			{
				izmvw();
				return _extensionData;
			}
		}

		/// <summary>
		/// Gets whether the Client Hello should be padded.
		/// </summary>
		public bool pjvzo
		{
			get
			{
				if (_clientHelloPaddingSize > -1)
				{
					return true;
				}
				if(_userTlsParameters.HasValue)
				{
					var userTlsParameters = _userTlsParameters.GetValue();
					return (userTlsParameters.Options & Rebex.Net.TlsOptions.DisableClientHelloPadding) == 0 && userTlsParameters.kplyx > -1;
				}
				return false;
			}
		}

		/// <summary>
		/// Gets or sets the information, to what size the client hello should be padded.
		/// -1 if not specified.
		/// </summary>
		public int ogniz
		{
			get
			{
				if (_clientHelloPaddingSize.HasValue)
				{
					return _clientHelloPaddingSize.Value;
				}

				return !_userTlsParameters.HasValue ? -1 : _userTlsParameters.GetValue().kplyx;
			}
			set => _clientHelloPaddingSize = Math.Max(-1, value);
		}

		/// <summary>
		/// Gets or sets if the client should send or process the Ocsp status extension.
		/// </summary>
		public bool lmmvh
		{
			get
			{
				izmvw();
				return !bseze.HasValue ? _sendOcspStatusRequest : bseze.GetValue().SendOcspStatusRequest;
			}
			set
			{
				izmvw();
				_sendOcspStatusRequest = value;
			}
		}

		/// <summary>
		/// Gets the extension holding the raw TLS server extension containing server OCSP response.
		/// </summary>
		public Optional<dswky> tmwoc
		{
			get
			{
				return !_userTlsParameters.IsEmpty && _userTlsParameters.GetValue().sidyk != null
					? new Optional<dswky>(_userTlsParameters.GetValue().sidyk)
					: Optional<dswky>.None;
			}
		}

		/// <summary>
		/// Frees the resources held by the object.
		/// </summary>
		public void Dispose()
		{
			if (_disposed)
			{
				return;
			}
			dpksd(true);
			_disposed = true;
		}
		#region Helpers
		/// <summary>
		/// Releases all resources held by the object.
		/// </summary>
		/// <param name="disposing">Indicates whether it is called from Dispose or the destructor.</param>
		protected virtual void dpksd(bool disposing)
		{
			if (!disposing)
			{
				return;
			}

			if (bseze.HasValue && bseze.GetValue().sidyk != null)
			{
				_extensionData.mdbnt = Optional<zcjtj>.None;
			}

			_extensionData.hvltl();
		}

		/// <summary>
		/// Throws an exception if this object has been disposed.
		/// </summary>
		protected virtual void izmvw()
		{
			if (_disposed)
			{
				ThrowHelper.ThrowObjectDisposed(GetType());
			}
		}

		public virtual rbyea qmtlt() => new rbyea(yfewg);
		#endregion

		#region Constants

		/// <summary>
		/// Default client handshake state values sets.
		/// </summary>
		[ommug]
		private static ArraySlice<TlsProtocolVersion> defaultHandshakeStates = new[]
		{
			TlsProtocolVersion.qwamk,
			TlsProtocolVersion.ksvou
		};

		/// <summary>
		/// Default Key exchange modes.
		/// </summary>
		[ommug]
		private static OneOrMany<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode> defaultPskKeyExchangeModes = new[]
		{
			Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode.psk_dhe_ke
		};
		#endregion
	}
}
