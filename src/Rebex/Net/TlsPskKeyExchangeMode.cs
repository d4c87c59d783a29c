/*
 * Defines named, comparable values for the TLS 1.3 PSK key exchange mode setting, each wrapping
 * one internal PskKeyExchangeMode. A value is built from a name that TlsUtils parses, or by the
 * internal constructor with a ready mode; Psk_ke and Psk_dhe_ke are shared predefined instances.
 * Equality and hashing use only the name, ignoring letter case.
 */
using System;
namespace Rebex.Net {
	public sealed class TlsPskKeyExchangeMode : IEquatable<TlsPskKeyExchangeMode> {
		/// <summary>
		/// An empty mode throws ArgumentException with "name" as its message, so every constructed
		/// instance holds a mode.
		/// </summary>
		internal TlsPskKeyExchangeMode(string name, pririvia.Optional<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode> mode) {
			if (mode.IsEmpty) {
				throw new System.ArgumentException("name");
			}
			this.Name = name;
			this.Mode = mode.GetValue();
		}
		/// <summary>
		/// The name is kept as the caller spelled it. If TlsUtils.ParsePskKeyExchangeMode returns
		/// an empty Optional, the internal constructor throws ArgumentException.
		/// </summary>
		public TlsPskKeyExchangeMode(string name) : this(name, Rebex.Net.Tls13.TlsUtils.ParsePskKeyExchangeMode(name)) {
		}
		public string Name {
			get {
				return this.name;
			}
			private set {
				this.name = value;
			}
		}
		internal Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode Mode {
			get {
				return this.mode;
			}
			private set {
				this.mode = value;
			}
		}
		public static TlsPskKeyExchangeMode Psk_ke {
			get {
				return TlsPskKeyExchangeMode.pskKe;
			}
		}
		public static TlsPskKeyExchangeMode Psk_dhe_ke {
			get {
				return TlsPskKeyExchangeMode.pskDheKe;
			}
		}
		/// <summary>
		/// Both predefined instances pass their mode directly, so creating them never depends on
		/// name parsing.
		/// </summary>
		private static readonly TlsPskKeyExchangeMode pskKe = new TlsPskKeyExchangeMode("psk_ke", new pririvia.Optional<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode>(Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode.psk_ke));
		private static readonly TlsPskKeyExchangeMode pskDheKe = new TlsPskKeyExchangeMode("psk_dhe_ke", new pririvia.Optional<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode>(Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode.psk_dhe_ke));
		private string name;
		private Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode mode;
		public bool Equals(TlsPskKeyExchangeMode other) {
			if (other == null) {
				return false;
			}
			if (object.ReferenceEquals(this, other)) {
				return true;
			}
			// Names are compared ordinally without case, and Mode is not compared: an instance
			// named "PSK_KE" would equal Psk_ke.
			return string.Equals(this.Name, other.Name, StringComparison.OrdinalIgnoreCase);
		}
		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}
			if (object.ReferenceEquals(this, obj)) {
				return true;
			}
			if (obj.GetType() != this.GetType()) {
				return false;
			}
			return this.Equals((TlsPskKeyExchangeMode)obj);
		}
		public override int GetHashCode() {
			if (this.Name == null) {
				return 0;
			}
			// Uses the same case-insensitive comparer as Equals, so two equal instances always get
			// the same hash code.
			return StringComparer.OrdinalIgnoreCase.GetHashCode(this.Name);
		}
		public override string ToString() {
			return pririvia.StringUtil.Format("Name: {0}", this.Name);
		}
		internal Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode GetMode() {
			return this.Mode;
		}
	}
}
