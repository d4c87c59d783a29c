/*
 * Defines TLS 1.3 handshake extensions on top of TlsExtension: PSK key exchange modes, server
 * name, signature algorithms and supported versions, plus two value structs, a holder for
 * unrecognised extensions and a bixhn whose checks all pass. Each extension class has a typed
 * constructor for building outgoing data and an ArraySlice<byte> constructor that hands the bytes
 * to the base class and then runs Parse. Parse reads big-endian fields from a reader made by
 * lcclm.cdvvz.eavur(Data), throws through ThrowInvalidData on bad lengths, and finishes by
 * requiring gmdog.wsobb(reader) to be true. For output, ComputeLength stores the lengths in fields
 * and EncodeContent writes those stored lengths before the items, so EncodeContent depends on
 * ComputeLength having run on the current contents.
 */
using TlsExtension = pririvia.TlsExtension;
using TlsUtils = Rebex.Net.Tls13.TlsUtils;
using HandshakeType = Rebex.Net.HandshakeType;
using System;
using System.Collections.Generic;
using System.Linq;

namespace pririvia /* TLS 1.3 IMPLEMENTATION */
{

    /// <summary>
    /// PSK key exchange modes extension: a one-byte list length followed by one byte per mode.
    /// </summary>
    internal class cawsf : TlsExtension, System.IEquatable<cawsf>
{
        public const string imemn = "PskKeyExchangeModesExtension - PskKeyExchangeMode '{0}' is undefined.";

        /// <summary>
        /// Either one mode or a list; the typed constructor rejects an empty set, and the parsing
        /// constructor fills it from Data.
        /// </summary>
        [ommug]
        private OneOrMany<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode> modes;
        /// <summary>
        /// Length caches set by ComputeLength and read back by EncodeContent.
        /// </summary>
        private ushort extensionLength;
        private int listLength;

        /// <summary>
        /// Throws ArgumentException when keModes is empty.
        /// </summary>
        public cawsf(OneOrMany<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode> keModes, HandshakeType side) : base(ExtensionType.PskKeyExchangeModes, side)
        {
            if (keModes.IsEmpty)
            {
                throw new System.ArgumentException("keModes");
            }
            modes = keModes;
        }

        /// <summary>
        /// The base constructor stores the bytes as Data before Parse reads them.
        /// </summary>
        public cawsf(ArraySlice<byte> data, HandshakeType side) : base(ExtensionType.PskKeyExchangeModes, data, side)
        {
            Parse();
        }

        public OneOrMany<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode> hibds
        {
            get
            {
                return modes;
            }
        }

        /// <summary>
        /// True when psk_ke is among the held modes.
        /// </summary>
        public bool cswhn()
        {
            return ContainsMode(Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode.psk_ke);
        }

        /// <summary>
        /// True when psk_dhe_ke is among the held modes.
        /// </summary>
        public bool mqpxg()
        {
            return ContainsMode(Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode.psk_dhe_ke);
        }

        /// <summary>
        /// Checks the single value directly when only one mode is held; otherwise scans the list
        /// and returns on the first match.
        /// </summary>
        private bool ContainsMode(Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode expected)
        {
            if (modes.IsSingle)
            {
                return modes.Single == expected;
            }
            foreach (Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode mode in modes.Many)
            {
                if (mode == expected)
                {
                    return true;
                }
            }

            return false;
        }

        private void Parse()
        {
            using (BigEndianDataReader reader = lcclm.cdvvz.eavur(Data))
            {
                // The leading two-byte length must be at least 1, or the data is rejected.
                if (reader.ReadUInt16() < 1)
                {
                    ThrowInvalidData(null, null);
                }
                // One byte gives the number of modes, and each mode takes one byte.
                byte count = reader.chgzi();
                // A count of 1 is stored as a single value read by ReadMode; any other count reads
                // that many modes through gmdog.ykied with the cached modeReader.
                modes = ((count == 1) ? (OneOrMany<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode>)ReadMode(reader) : (OneOrMany<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode>)gmdog.ykied<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode>(reader, modeReader, count));
                // Rejects the extension when gmdog.wsobb reports false for the reader after the
                // modes are read.
                if (!gmdog.wsobb(reader))
                {
                    ThrowInvalidData(null, null);
                }
            }
        }

        /// <summary>
        /// Cached delegate to ReadMode, passed to gmdog.ykied as the per-item reader.
        /// </summary>
        [ommug]
        private static System.Func<BigEndianDataReader, Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode> modeReader = new System.Func<BigEndianDataReader, Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode>(ReadMode);

        /// <summary>
        /// Reads one byte as a mode and throws Tls13SyntaxException, with the same text as imemn,
        /// when TlsUtils.IsPskKeyExchangeMode does not accept it.
        /// </summary>
        private static Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode ReadMode(BigEndianDataReader reader)
        {
            Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode pskKeyExchangeMode = (Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode)reader.chgzi();
            if (!TlsUtils.IsPskKeyExchangeMode(pskKeyExchangeMode))
            {
                throw new Rebex.Net.Tls13.Tls13SyntaxException(StringUtil.Format("PskKeyExchangeModesExtension - PskKeyExchangeMode '{0}' is undefined.", pskKeyExchangeMode));
            }
            return pskKeyExchangeMode;
        }

        public bool Equals(cawsf other)
        {
            return hibds.Equals(other.hibds);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return obj is cawsf && Equals((cawsf)obj);
        }

        public override int GetHashCode()
        {
            return hibds.GetHashCode();
        }

        /// <summary>
        /// One byte per mode plus the one-byte count. For example, two modes give listLength 2 and
        /// extensionLength 3.
        /// </summary>
        protected override ushort ComputeLength()
        {
            listLength = hibds.Count;
            extensionLength = (ushort)(listLength + 1);
            return extensionLength;
        }

        /// <summary>
        /// Writes the cached extension length as two bytes, then the count as one byte, then each
        /// mode as one byte. With two modes the output is 00 03 02 followed by the two mode bytes.
        /// </summary>
        protected override void EncodeContent(PacketStream writer)
        {
            writer.WriteUInt16(extensionLength);
            writer.zzlll((byte)listLength);
#pragma warning disable 168
            using (OneOrMany<Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode>.ygooa enumerator = modes.fbfeh())
            {
                while (enumerator.MoveNext())
                {
                    Rebex.Net.Tls13.HandshakeProtocol.Extensions.PskKeyExchangeMode pskKeyExchangeMode = enumerator.Current;
                    writer.zzlll((byte)pskKeyExchangeMode);
                }
            }

#pragma warning restore 168
        }

    }

    /// <summary>
    /// Host name paired with a mewcz name type; the valid flag separates built values from
    /// default(ServerName).
    /// </summary>
    internal struct ServerName : System.IEquatable<ServerName>
{
        /// <summary>
        /// Name type as written to and read from the wire in the server name extension.
        /// </summary>
        [ommug] private mewcz serverNameType;
        private bool valid;

        private string hostName;

        /// <summary>
        /// Clears all fields first, then throws ArgumentException on a null or empty name, so any
        /// value built here has klpdt set to true.
        /// </summary>
        public ServerName(string name, mewcz type)
        {
            this = default(ServerName);
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name");
            }
            serverNameType = type;
            gqhzd = name;
            klpdt = true;
        }

        /// <summary>
        /// Uses mewcz value 0 as the name type.
        /// </summary>
        public ServerName(string name) : this(name, (mewcz)(byte)0)
        {
        }

        public bool klpdt
        {
            get
            {
                return valid;
            }
            private set
            {
                valid = value;
            }
        }

        public string gqhzd
        {
            get
            {
                return hostName;
            }
            private set
            {
                hostName = value;
            }
        }

        /// <summary>
        /// Character count of the host name; the server name extension writes it as the byte length
        /// of the ASCII-encoded name.
        /// </summary>
        public int ljgvx
        {
            get
            {
                return gqhzd.Length;
            }
        }

        public mewcz pzqjf
        {
            get
            {
                return serverNameType;
            }
        }

        /// <summary>
        /// Throws ArgumentException for a value that is not valid, such as default(ServerName),
        /// instead of returning its null host name.
        /// </summary>
        public static implicit operator string(ServerName serverName)
        {
            if (!serverName.klpdt)
            {
                throw new ArgumentException("serverName");
            }
            return serverName.gqhzd;
        }

        /// <summary>
        /// Goes through the checking constructor, so converting a null or empty string throws
        /// ArgumentException.
        /// </summary>
        public static implicit operator ServerName(string serverName)
        {
            return new ServerName(serverName);
        }

        /// <summary>
        /// Compares only the valid flag and the host name with ordinal string equality; the name
        /// type does not take part, so the same host with two different types counts as equal.
        /// </summary>
        public bool Equals(ServerName other)
        {
            return klpdt == other.klpdt && string.Equals(gqhzd, other.gqhzd);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return obj is ServerName && Equals((ServerName)obj);
        }

        /// <summary>
        /// Mixes the validity hash with the host name hash, using 0 for a null name as in
        /// default(ServerName).
        /// </summary>
        public override int GetHashCode()
        {
            return klpdt.GetHashCode() * 397 ^ ((gqhzd != null) ? gqhzd.GetHashCode() : 0);
        }

        public override string ToString()
        {
            return gqhzd;
        }
    }

    /// <summary>
    /// Signature scheme list extension, used for both nvxap and dwhji: a two-byte list length
    /// followed by two bytes per scheme.
    /// </summary>
    internal class jtygs : TlsExtension, System.IEquatable<jtygs>
{
        /// <summary>
        /// Bounds on the list's byte length: lbvkc is one scheme and wnrli is the largest even
        /// value that fits in two bytes.
        /// </summary>
        public const int lbvkc = 2;

        public const int wnrli = 65534;

        [ommug]
        private ArraySlice<TlsSignatureSchemeID> algorithms;
        private ushort listLength;
        private ushort extensionLength;

        /// <summary>
        /// Accepts only nvxap and dwhji; any other type throws ArgumentException, and an empty
        /// scheme list throws ArgumentNullException.
        /// </summary>
        public jtygs(ExtensionType extensionType, ArraySlice<TlsSignatureSchemeID> supportedSignatureAlgorithms, HandshakeType side) : base(extensionType, side)
        {
            switch (extensionType)
            {
            case ExtensionType.nvxap:
            case ExtensionType.dwhji:
            {
                if (supportedSignatureAlgorithms.IsEmpty)
                {
                    throw new ArgumentNullException("supportedSignatureAlgorithms");
                }
                algorithms = supportedSignatureAlgorithms;
                break;
            }
            default:
                throw new ArgumentException("extensionType");
            }
        }

        /// <summary>
        /// Same type check as the typed constructor, but Parse runs only after the base constructor
        /// has stored Data.
        /// </summary>
        public jtygs(ExtensionType extensionType, ArraySlice<byte> data, HandshakeType side) : base(extensionType, data, side)
        {
            switch (extensionType)
            {

            case ExtensionType.nvxap:
            case ExtensionType.dwhji:
            {
                Parse();
                break;
            }
            default:
                throw new ArgumentException("extensionType");
            }
        }

        public ArraySlice<TlsSignatureSchemeID> ybgyw
        {
            get
            {
                return algorithms;
            }
        }

        private void Parse()
        {
            using (BigEndianDataReader reader = lcclm.cdvvz.eavur(Data))
            {
                // The outer two-byte length must cover at least the two-byte list length that
                // follows.
                if (reader.ReadUInt16() < 2)
                {
                    ThrowInvalidData(null, null);
                }
                ushort num;
                // A zero list length gets its own message, separate from the generic rejection
                // below.
                if ((num = reader.ReadUInt16()) == 0)
                {
                    ThrowInvalidData(null, " Received empty extension.");
                }
                // The list length must lie between 2 and 65534 and be even, because each scheme
                // takes exactly two bytes.
                if (num < 2 || num > 65534 || IsOdd(num))
                {
                    ThrowInvalidData(null, null);
                }
                // For example, a list length of 6 gives 3 schemes.
                int count = num / 2;
                algorithms = gmdog.ykied<TlsSignatureSchemeID>(reader, algorithmReader, count);
                // Rejects the extension when gmdog.wsobb reports false for the reader after the
                // schemes are read.
                if (!gmdog.wsobb(reader))
                {
                    ThrowInvalidData(null, null);
                }
            }
        }

        public bool Equals(jtygs other)
        {
            return ybgyw.Equals(other.ybgyw);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return obj is jtygs && Equals((jtygs)obj);
        }

        public override int GetHashCode()
        {
            return ybgyw.GetHashCode();
        }

        /// <summary>
        /// Two bytes per scheme, plus two for the list length. For example, 3 schemes give
        /// listLength 6 and extensionLength 8.
        /// </summary>
        protected override ushort ComputeLength()
        {
            listLength = (ushort)(ybgyw.Count * 2);
            extensionLength = (ushort)(listLength + 2);
            return extensionLength;
        }

        /// <summary>
        /// Writes the extension length, the list length, then each scheme as a big-endian UInt16,
        /// disposing the enumerator even if a write throws.
        /// </summary>
        protected override void EncodeContent(PacketStream writer)
        {
            writer.WriteUInt16(extensionLength);
            writer.WriteUInt16(listLength);
            ArraySlice<TlsSignatureSchemeID>.krvfz enumerator = ybgyw.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    TlsSignatureSchemeID algorithm = enumerator.Current;
                    writer.WriteUInt16((ushort)algorithm);
                }
            }
            finally {
               enumerator.Dispose();
            }
        }

        /// <summary>
        /// Tests the low bit: 6 gives false and 7 gives true.
        /// </summary>
        private static bool IsOdd(ushort value)
        {
            return (value & 1) != 0;
        }

        private static TlsSignatureSchemeID ReadAlgorithm(BigEndianDataReader reader)
        {
            return (TlsSignatureSchemeID)reader.ReadUInt16();
        }

        [ommug]
        private static System.Func<BigEndianDataReader, TlsSignatureSchemeID> algorithmReader = new System.Func<BigEndianDataReader, TlsSignatureSchemeID>(ReadAlgorithm);
    }

    /// <summary>
    /// Server name extension: a list of entries, each made of a one-byte type, a two-byte length
    /// and the ASCII host name. An empty list stands for an extension with no body after its zero
    /// length.
    /// </summary>
    internal class yxgxg : TlsExtension, System.IEquatable<yxgxg>
{
        private const ushort ServerNameExtensionType = 0;
        public const int mqoyn = 1;
        public const int cyiry = 65535;

        public const int xhdnn = 1;
        public const int yqgjr = 65535;

        public const int avmxx = 1;

        public const int jgxce = 2;

        public const int nfhgb = 2;

        /// <summary>
        /// May be empty, but only when parsed from a zero outer length; the typed constructor
        /// accepts whatever names it is given if each one is valid.
        /// </summary>
        [ommug]
        private OneOrMany<ServerName> serverNames;
        private ushort listLength;
        private ushort extensionLength;

        private const string InvalidNameLengthMessage = "SniExtension - invalid name length.";

        /// <summary>
        /// Throws ArgumentException if any name is not valid, for example default(ServerName),
        /// because encoding would fail later on it.
        /// </summary>
        public yxgxg(OneOrMany<ServerName> names, HandshakeType side) : base(ExtensionType.ServerName, side)
        {
#pragma warning disable 168
            using (OneOrMany<ServerName>.ygooa enumerator = names.fbfeh())
            {
                while (enumerator.MoveNext())
                {
                    if (!enumerator.Current.klpdt)
                    {
                        throw new ArgumentException("Host name must be valid.");
                    }
                }
            }

#pragma warning restore 168
            serverNames = names;
        }

        public yxgxg(ArraySlice<byte> data, HandshakeType side) : base(ExtensionType.ServerName, data, side)
        {
            Parse();
        }

        public OneOrMany<ServerName> oaiep
        {
            get
            {
                return serverNames;
            }
        }

        public bool ivzid()
        {
            return oaiep.IsEmpty;
        }

        /// <summary>
        /// True when no name type appears twice. A single name and an empty list both count as
        /// true.
        /// </summary>
        public bool fqjqv
        {
            get
            {
                if (serverNames.IsSingle)
                {
                    return true;
                }
                // Groups the names by pzqjf and fails if any group has more than one member.
                return !serverNames.GroupBy(name => name.pzqjf).Any(group => group.Count() > 1);
            }
        }

        private void Parse()
        {
            using (BigEndianDataReader reader = lcclm.cdvvz.eavur(Data))
            {
                ushort num;
                // An outer length of 0 means no server names: the list is set to empty and the
                // rest of the data is not read.
                if ((num = reader.ReadUInt16()) == 0)
                {
                    serverNames = (OneOrMany<ServerName>)ArraySlice<ServerName>.Empty;
                    return;
                }
                if (num < 2)
                {
                    ThrowInvalidData(null, null);
                }
                int num2;
                // The list length must be 1 to 65535, and Data must hold exactly the two length
                // fields (4 bytes) plus the list. For example, a list length of 6 needs Data.Count
                // of 10.
                if ((num2 = reader.ReadUInt16()) < 1 || num2 > 65535 || 4 + num2 != Data.Count)
                {
                    ThrowInvalidData(null, null);
                }
                // Passes the list's byte length, not a count of names, to gmdog.mdnbo, together
                // with the per-entry reader.
                serverNames = (OneOrMany<ServerName>)gmdog.mdnbo<ServerName>(reader, serverNameReader, num2);
                if (!gmdog.wsobb(reader))
                {
                    ThrowInvalidData(null, null);
                }
            }
        }

        public bool Equals(yxgxg other)
        {
            return serverNames.Equals(other.serverNames);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return obj is yxgxg && Equals((yxgxg)obj);
        }

        public override int GetHashCode()
        {
            return serverNames.GetHashCode();
        }

        /// <summary>
        /// An empty list returns 0 without setting the cached lengths.
        /// </summary>
        protected override ushort ComputeLength()
        {
            if (serverNames.IsEmpty)
            {
                return 0;
            }
            // Each entry takes 1 type byte, 2 length bytes and its name. For example, "a.b" and
            // "c.d" give 6 + 6 = 12 for the list, and extensionLength 14.
            listLength = (ushort)(oaiep.IsSingle ? (3 + oaiep.Single.ljgvx) : oaiep.Many.Aggregate(0, (total, name) => total + 1 + 2 + name.ljgvx));
            extensionLength = (ushort)(listLength + 2);
            return extensionLength;
        }

        /// <summary>
        /// Writes the cached extension length first; when it is 0 nothing follows.
        /// </summary>
        protected override void EncodeContent(PacketStream writer)
        {
            writer.WriteUInt16(extensionLength);
            if (extensionLength == 0)
            {
                return;
            }
            writer.WriteUInt16(listLength);
            using (OneOrMany<ServerName>.ygooa enumerator = serverNames.fbfeh())
            {
                while (enumerator.MoveNext())
                {
                    ServerName name = enumerator.Current;
                    writer.zzlll((byte)name.pzqjf);
                    writer.WriteUInt16((ushort)name.ljgvx);
                    // The (string) conversion throws for a name that is not valid; with ASCII, one
                    // byte is written per character, which matches the length written just before.
                    writer.WriteBytes(Rebex.EncodingTools.ASCII.GetBytes((string)name));
                }
            }
        }


        /// <summary>
        /// Reads one entry: the type byte must pass TlsUtils.IsServerNameType, or a semantic
        /// exception is thrown, and then the length is read.
        /// </summary>
        private static ServerName ReadServerName(BigEndianDataReader reader)
        {
            mewcz nameType = (mewcz)reader.chgzi();
            if (!TlsUtils.IsServerNameType(nameType))
            {
                throw new Rebex.Net.Tls13.Tls13SemanticException("Unsupported SNI name type.");
            }
            int num;
            // A zero length fails here as a syntax error, before the ServerName constructor would
            // reject an empty name.
            if ((num = reader.ReadUInt16()) < 1 || num > 65535)
            {
                throw new Rebex.Net.Tls13.Tls13SyntaxException("SniExtension - invalid name length.");
            }
            // gmdog.oyrmi builds the host name from the reader and the length; the name and type
            // are then wrapped in a valid ServerName.
            return new ServerName(gmdog.oyrmi(reader, num), nameType);
        }

        [ommug]
        private static System.Func<BigEndianDataReader, ServerName> serverNameReader = new System.Func<BigEndianDataReader, ServerName>(ReadServerName);
    }

    /// <summary>
    /// Supported versions extension, with two wire forms chosen by Role: a version list (one-byte
    /// list length, two bytes per version) or, for ServerHello, a single selected version.
    /// </summary>
    internal class xwuwx : TlsExtension, System.IEquatable<xwuwx>
{
        private const int MinLength = 2;
        /// <summary>
        /// Upper bound that both parse paths apply to the leading two-byte length.
        /// </summary>
        private const int MaxLength = 254;

        [ommug]
        private OneOrMany<TlsProtocolVersion> versions;
        private ushort extensionLength;
        private int listLength;

        /// <summary>
        /// Throws ArgumentNullException when the version set is empty.
        /// </summary>
        public xwuwx(OneOrMany<TlsProtocolVersion> supportedVersions, HandshakeType side) : base(ExtensionType.SupportedVersions, side)
        {
            if (supportedVersions.IsEmpty)
            {
                throw new ArgumentNullException("versions");
            }
            versions = supportedVersions;
        }

        public xwuwx(ArraySlice<byte> data, HandshakeType side) : base(ExtensionType.SupportedVersions, data, side)
        {
            Parse();
        }

        public OneOrMany<TlsProtocolVersion> wqcqm
        {
            get
            {
                return versions;
            }
        }

        /// <summary>
        /// The single held version; used in equality and hashing alongside the full set.
        /// </summary>
        public TlsProtocolVersion xjras
        {
            get
            {
                return versions.Single;
            }
        }

        /// <summary>
        /// True when the extension belongs to a ClientHello.
        /// </summary>
        public bool bjlpu
        {
            get
            {
                return Role == HandshakeType.ClientHello;
            }
        }

        /// <summary>
        /// Selects the short ServerHello form for both length computation and encoding; a
        /// ServerHello holding several versions uses the list form.
        /// </summary>
        public bool qmlsx
        {
            get
            {
                return Role == HandshakeType.ServerHello && versions.IsSingle;
            }
        }

        /// <summary>
        /// True when TlsProtocolVersion.qwamk is among the held versions; a single held version is
        /// compared directly.
        /// </summary>
        public bool visqd()
        {
            if (versions.IsSingle)
            {
                return versions.Single == TlsProtocolVersion.qwamk;
            }
#pragma warning disable 168
            using (OneOrMany<TlsProtocolVersion>.ygooa enumerator = wqcqm.fbfeh())
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current == TlsProtocolVersion.qwamk)
                    {
                        return true;
                    }
                }
            }

#pragma warning restore 168
            return false;
        }


        /// <summary>
        /// Beyond the version set, also compares the single version and both role flags, so equal
        /// sets with different roles are not equal.
        /// </summary>
        public bool Equals(xwuwx other)
        {
            return wqcqm.Equals(other.wqcqm) && xjras == other.xjras && bjlpu == other.bjlpu && qmlsx == other.qmlsx;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return obj is xwuwx && Equals((xwuwx)obj);
        }

        public override int GetHashCode()
        {
            return ((wqcqm.GetHashCode() * 397 ^ (ushort)xjras) * 397 ^ bjlpu.GetHashCode()) * 397 ^ qmlsx.GetHashCode();
        }

        /// <summary>
        /// The ServerHello form is just the two-byte version. The list form is two bytes per
        /// version plus the one-byte list length; for example, two versions give listLength 4 and
        /// extensionLength 5.
        /// </summary>
        protected override ushort ComputeLength()
        {
            if (qmlsx)
            {
                extensionLength = 2;
            }
            else
            {
                listLength = wqcqm.Count * 2;
                extensionLength = (ushort)(listLength + 1);
            }
            return extensionLength;
        }

        /// <summary>
        /// The ServerHello form writes 00 02 and then the version. The list form writes the
        /// extension length, the one-byte list length, and each version as two bytes.
        /// </summary>
        protected override void EncodeContent(PacketStream writer)
        {
            if (qmlsx)
            {
                writer.WriteUInt16(extensionLength);
                writer.WriteUInt16((ushort)versions.Single);
            }
            else
            {
                writer.WriteUInt16(extensionLength);
                writer.zzlll((byte)listLength);
                using (OneOrMany<TlsProtocolVersion>.ygooa enumerator = versions.fbfeh())
                {
                    while (enumerator.MoveNext())
                    {
                        TlsProtocolVersion version = enumerator.Current;
                        writer.WriteUInt16((ushort)version);
                    }
                }
            }
        }

        /// <summary>
        /// Role picks the layout: ServerHello data holds one version, and every other role is
        /// parsed as a list.
        /// </summary>
        private void Parse()
        {
            if (Role == HandshakeType.ServerHello)
            {
                ParseSelectedVersion();
            }
            else
            {
                ParseVersionList();
            }
        }

        private void ParseVersionList()
        {
            using (BigEndianDataReader reader = lcclm.cdvvz.eavur(Data))
            {
                short num;
                // The leading length, read as a signed short by mezlg, must lie between 2 and
                // MaxLength.
                if ((num = reader.mezlg()) < 2 || num > MaxLength)
                {
                    ThrowInvalidData(null, null);
                }
                byte length;
                // The list's byte length must be even, since each version takes two bytes.
                if (IsOdd(length = reader.chgzi()))
                {
                    ThrowInvalidData(null, null);
                }
                // For example, a byte length of 4 gives 2 versions; a count of 1 is stored as a
                // single value.
                int count = length / 2;
                versions = ((count == 1) ? (OneOrMany<TlsProtocolVersion>)ReadVersion(reader) : (OneOrMany<TlsProtocolVersion>)gmdog.ykied<TlsProtocolVersion>(reader, versionReader, count));
                if (!gmdog.wsobb(reader))
                {
                    ThrowInvalidData(null, null);
                }
            }
        }

        private static TlsProtocolVersion ReadVersion(BigEndianDataReader reader)
        {
            return (TlsProtocolVersion)reader.ReadUInt16();
        }

        private static bool IsOdd(byte value)
        {
            return value % 2 != 0;
        }

        /// <summary>
        /// Applies the same length bounds as the list form, then reads exactly one two-byte version
        /// with no list length before it.
        /// </summary>
        private void ParseSelectedVersion()
        {
            using (BigEndianDataReader reader = lcclm.cdvvz.eavur(Data))
            {
                short num;
                if ((num = reader.mezlg()) < 2 || num > MaxLength)
                {
                    ThrowInvalidData(null, null);
                }
                versions = (OneOrMany<TlsProtocolVersion>)(TlsProtocolVersion)reader.ReadUInt16();
            }
        }

        [ommug]
        private static System.Func<BigEndianDataReader, TlsProtocolVersion> versionReader = new System.Func<BigEndianDataReader, TlsProtocolVersion>(ReadVersion);
    }

    /// <summary>
    /// Pair of coordinate byte slices with a valid flag; default(iukck) has the flag unset and
    /// empty coordinates.
    /// </summary>
    internal struct iukck : System.IEquatable<iukck>
    {
        private bool valid;
        private ArraySlice<byte> xCoordinate;
        private ArraySlice<byte> yCoordinate;
        /// <summary>
        /// Clears all fields, then throws ArgumentNullException for an empty x or y, so a
        /// constructed value always has both coordinates and boydz set.
        /// </summary>
        public iukck(ArraySlice<byte> x, ArraySlice<byte> y)
        {
            this = default(iukck);
            if (x.IsEmpty)
            {
                throw new ArgumentNullException("x");
            }
            if (y.IsEmpty)
            {
                throw new ArgumentNullException("y");
            }
            fvzxt = x;
            higps = y;
            boydz = true;
        }

        public bool boydz
        {
            get
            {
                return valid;
            }
            private set
            {
                valid = value;
            }
        }

        /// <summary>
        /// Constant 4, whatever the coordinates are.
        /// </summary>
        public byte ybqrt
        {
            get
            {
                return 4;
            }
        }

        public ArraySlice<byte> fvzxt
        {
            get
            {
                return xCoordinate;
            }
            private set
            {
                xCoordinate = value;
            }
        }

        public ArraySlice<byte> higps
        {
            get
            {
                return yCoordinate;
            }
            private set
            {
                yCoordinate = value;
            }
        }

        /// <summary>
        /// Equal only when the valid flags and both coordinate slices compare equal through
        /// ArraySlice.Equals.
        /// </summary>
        public bool Equals(iukck other)
        {
            return boydz == other.boydz && fvzxt.Equals(other.fvzxt) && higps.Equals(other.higps);
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return obj is iukck && Equals((iukck)obj);
        }
        public override int GetHashCode()
        {
            return (boydz.GetHashCode() * 397 ^ fvzxt.GetHashCode()) * 397 ^ higps.GetHashCode();
        }

    }

    /// <summary>
    /// Keeps the raw bytes of an extension with no dedicated class; it can be received but not
    /// sized or re-encoded.
    /// </summary>
    internal class gaqiz : TlsExtension
{
        private const string UnknownExtensionMessage = "Could not process unknown extension {0}.";

        public gaqiz(ExtensionType extensionType, ArraySlice<byte> data, HandshakeType side) : base(extensionType, data, side)
        {
        }

        /// <summary>
        /// Both output methods throw NotImplementedException naming the extension type, so any
        /// attempt to write this extension fails.
        /// </summary>
        protected override void EncodeContent(PacketStream writer)
        {
            throw new NotImplementedException(StringUtil.Format("Could not process unknown extension {0}.", ExtensionType));
        }

        protected override ushort ComputeLength()
        {
            throw new NotImplementedException(StringUtil.Format("Could not process unknown extension {0}.", ExtensionType));
        }
    }

    /// <summary>
    /// A bixhn whose three checks return true for every argument, accepting any offered and
    /// selected state pair.
    /// </summary>
    internal class lewbo : bixhn
{
        /// <summary>
        /// Ignores all arguments and returns true.
        /// </summary>
        public bool ppyfa(HandshakeStateId offered, HandshakeStateId selected, HandshakeType side)
        {
            return true;
        }

        public bool nkwbo(HandshakeState offered, HandshakeState selected, HandshakeType side)
        {
            return true;
        }

        public bool fqlqr(HandshakeState offered, HandshakeState selected, Tls13HandshakeMessage context)
        {
            return true;
        }
    }

}
