/*
 * Declares the library's shared contracts and constants, and nothing in the file keeps state or
 * runs logic of its own. The interfaces cover TLS certificate chains and signing, signature and
 * key-derivation engines, key import, a file-node tree with path resolution, services with a
 * start/stop lifecycle, TLS and buffered channels, socket setup, logging and a binary reader. The
 * enums and the string-constant class fix protocol codes, lifecycle states and option bits shared
 * across these contracts. Several contracts are linked through shared types: a buffer made by
 * IBufferedChannel.CreateBuffer has the DataflowContext type that ITlsChannel.SendAsync accepts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Rebex;
using Rebex.IO;
using Rebex.Net;
using Rebex.Security;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using pririvia;
using ksmln = pririvia.qiibd;

namespace HttpLib {
    /// <summary>
    /// Handles certificate chains for TLS: it encodes them to CertificateEntry slices and decodes
    /// them back, finds them by issuer, selects them by signature scheme, validates them against a
    /// ServerName, and signs or verifies data with a certificate. It extends IDisposable, so
    /// whoever creates a provider must dispose it.
    /// </summary>
    interface ICertificateProvider : System.IDisposable {
        ArraySlice<CertificateEntry> EncodeChainWithOptions(Rebex.Security.Certificates.CertificateChain chain, nsrvw options);
        ArraySlice<CertificateEntry> EncodeChain(Rebex.Security.Certificates.CertificateChain chain);
        /// <summary>
        /// Sign receives the whole set of acceptable schemes, while Verify receives exactly one, so
        /// choosing a scheme happens on the signing side.
        /// </summary>
        ksmln Sign(Rebex.Security.Certificates.Certificate certificate, System.Collections.Generic.IEnumerable<TlsSignatureSchemeID> algorithms, ArraySlice<byte> data, ConnectionEnd options);
        Optional<Rebex.Security.Certificates.CertificateChain> DecodeChain(ArraySlice<CertificateEntry> encoded);
        bool Verify(Rebex.Security.Certificates.Certificate certificate, ArraySlice<byte> data, TlsSignatureSchemeID algorithm, ArraySlice<byte> signature, ConnectionEnd options);
        Optional<Rebex.Security.Certificates.CertificateChain> FindChainsByIssuers(ArraySlice<Rebex.Security.Certificates.DistinguishedName> issuers);
        /// <summary>
        /// Takes two separate scheme lists, one for the handshake signature and one for the
        /// certificates, so a candidate chain can be checked against each list independently.
        /// </summary>
        Optional<Rebex.Security.Certificates.CertificateChain> SelectChains(ArraySlice<Rebex.Security.Certificates.CertificateChain> chains, ArraySlice<TlsSignatureSchemeID> signatureAlgorithms, ArraySlice<TlsSignatureSchemeID> certificateAlgorithms);
        Rebex.Net.TlsCertificateAcceptance ValidateChain(Rebex.Security.Certificates.CertificateChain chain, ServerName context);
        bool IsAlgorithmSupported(TlsSignatureSchemeID algorithm);
        bool IsChainSuitable(Rebex.Security.Certificates.CertificateChain chain, TlsSignatureSchemeID algorithm);
    }
    /// <summary>
    /// A node in a file tree, reached upward through Parent and FileSystem and downward through
    /// GetChildren, GetChildrenOfType or by enumerating the node itself. Refresh and every mutating
    /// member return an IFileNode, so calls chain on the returned node, and that node is the one to
    /// keep using afterwards.
    /// </summary>
    interface IFileNode : System.Collections.Generic.IEnumerable<IFileNode>, System.Collections.IEnumerable {
        hlbnn FileSystem { get; }
        string Name { get; }
        string Path { get; }
        string DisplayPath { get; }
        xsqrh NodePath { get; }
        Rebex.IO.FileSystem.NodeType NodeType { get; }
        IFileNode Parent { get; }
        bool IsFile { get; }
        bool IsDirectory { get; }
        bool IsRoot { get; }
        bool Exists { get; }
        long Length { get; }
        Rebex.IO.FileSystem.NodeAttributes Attributes { get; }
        Rebex.IO.FileSystem.NodeTimeInfo TimeInfo { get; }
        bool IsReadOnly { get; }
        /// <summary>
        /// Tag is the only settable property and is typed object, so callers must cast whatever
        /// they stored there.
        /// </summary>
        object Tag { get; set; }
        vexjt Context { get; }
        System.Collections.Generic.IEnumerable<IFileNode> GetChildren();
        System.Collections.Generic.IEnumerable<IFileNode> GetChildrenOfType(Rebex.IO.FileSystem.NodeType nodeType);
        Rebex.IO.FileSystem.NodeContent GetContent(Rebex.IO.FileSystem.NodeContentParameters parameters);
        IFileNode Refresh();
        IFileNode Delete();
        IFileNode Rename(string newName);
        IFileNode CopyTo(IFileNode target);
        IFileNode MoveTo(IFileNode target);
        IFileNode SetContent(Rebex.IO.FileSystem.NodeContent content);
        IFileNode SetAttributes(Rebex.IO.FileSystem.NodeAttributes attributes);
        IFileNode SetTimeInfo(Rebex.IO.FileSystem.NodeTimeInfo timeInfo);
        /// <summary>
        /// TryDelete reports its outcome as a bool, whereas Delete returns a node.
        /// </summary>
        bool TryDelete();
        IFileNode Resolve(mwhce path);
        bool Any(System.Func<IFileNode, bool> predicate);
    }
    /// <summary>
    /// Both methods take the same key, data and hash algorithm, and a signature verifies only when
    /// VerifySignature is given the hash algorithm used to create it.
    /// </summary>
    interface ISignatureEngine : System.IDisposable {
        bool VerifySignature(ivwhy key, yamrj data, ArraySlice<byte> signature, Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithm);
        ArraySlice<byte> CreateSignature(ivwhy key, yamrj data, Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithm);
    }
    /// <summary>
    /// A service exposes its lifecycle through State. StartAsync can be cancelled through its
    /// token, while StopAsync takes no token.
    /// </summary>
    interface IService {
        ServiceState State { get; }
        string Description { get; }
        System.Threading.Tasks.Task StartAsync(System.Threading.CancellationToken cancellationToken);
        System.Threading.Tasks.Task StopAsync();
        Rebex.ILogWriter LogWriter { get; set; }
    }
    interface IAsyncReader {
        System.Threading.Tasks.Task<int> ReadAsync();
        string Source { get; }
    }
    /// <summary>
    /// Byte-backed, and None is 0, so an unassigned NegotiationResult reads as None.
    /// </summary>
    enum NegotiationResult : byte {
        None = 0,
        Accepted = 1,
        Rejected = 2,
    }
    interface ILogger {
        Rebex.LogLevel Level { get; }
        void Write(Rebex.LogLevel level, string area, string message);
        /// <summary>
        /// The offset and count select the part of buffer that accompanies the message.
        /// </summary>
        void WriteData(Rebex.LogLevel level, string area, string message, byte[] buffer, int offset, int count);
    }
    interface INodeCreator : bqkor {
        /// <summary>
        /// The generic state value is passed in alongside the parent and name, so callers can hand
        /// any typed data to the creator.
        /// </summary>
        IFileNode CreateNode<T>(IFileNode parent, string name, T state);
    }
    enum ConnectionSide : byte {
        None = 0,
        Client = 1,
        Server = 2,
    }
    /// <summary>
    /// Each Get method has a matching Has method, so a caller can test whether a binding is
    /// available before asking for it.
    /// </summary>
    interface IChannelBindingSource {
        Rebex.Security.Authentication.ChannelBinding GetBinding(zgxdx kind);
        bool HasBinding(zgxdx kind);
        Rebex.Security.Authentication.ChannelBinding GetChannelBinding(Rebex.Security.Authentication.ChannelBindingType bindingType);
        bool HasChannelBinding(Rebex.Security.Authentication.ChannelBindingType bindingType);
    }
    enum ShutdownMode {
        None = 0,
        Graceful = 1,
        Abort = 2,
    }
    /// <summary>
    /// The members are distinct powers of two, so they combine: Read | Error is 5, and a test such
    /// as (e &amp; SocketEvents.Write) != 0 checks a single event.
    /// </summary>
    [System.Flags]
    enum SocketEvents {
        None = 0,
        Read = 1,
        Write = 2,
        Error = 4,
        Closed = 8,
    }
    /// <summary>
    /// Offers both DisposeAsync and Dispose. Completion is a task a caller can await alongside the
    /// receive and send calls.
    /// </summary>
    interface ITlsChannel : IAsyncDisposableResource, System.IDisposable {
        System.Threading.Tasks.Task Completion { get; }
        System.Threading.Tasks.Task<HandshakeStateId> ReceiveAsync();
        System.Threading.Tasks.Task<Tls13Result<Rebex.Net.TlsVersion>> NegotiateAsync(jlhvt parameters);
        System.Threading.Tasks.Task SendAsync(Tls13Result<qoeut> records, DataflowContext buffer);
        System.Threading.Tasks.Task CloseAsync();
    }
    enum TransferDirection {
        None = 0,
        Upload = 1,
        Download = 2,
    }
    interface IBufferedChannel : itgee {
        ChannelMode Mode { get; }
        /// <summary>
        /// The Counter is a TaskSource of int.
        /// </summary>
        TaskSource<int> Counter { get; }
        System.Threading.Tasks.Task FlushAsync();
        void Reset();
        DataflowContext CreateBuffer();
    }
    /// <summary>
    /// The values are ASN.1 universal tag numbers, for example Sequence = 16. No member equals 0,
    /// so default(AsnTagKind) matches no named tag.
    /// </summary>
    enum AsnTagKind {
        Boolean = 1,
        Integer = 2,
        BitString = 3,
        OctetString = 4,
        ObjectIdentifier = 6,
        ObjectDescriptor = 7,
        External = 8,
        Real = 9,
        Enumerated = 10,
        EmbeddedPdv = 11,
        Time = 14,
        Reserved = 15,
        Sequence = 16,
    }
    /// <summary>
    /// The values are TLS named-group code points for the finite-field Diffie-Hellman groups, and
    /// those code points travel as a two-byte field, hence the ushort base type.
    /// </summary>
    enum FfdheGroup : ushort {
        None = 0,
        Ffdhe2048 = 256,
        Ffdhe3072 = 257,
        Ffdhe4096 = 258,
        Ffdhe6144 = 259,
        Ffdhe8192 = 260,
    }
    enum FeatureState {
        Unknown = 0,
        Enabled = 1,
        Disabled = 2,
    }
    /// <summary>
    /// Each OptionN member equals its bit value, from 2^0 up to 2^17. All is 2147483647, which is
    /// int.MaxValue, so every bit from 0 to 30 is set.
    /// </summary>
    enum SecurityOptions : int {
        Option1 = 1,
        Option2 = 2,
        Option4 = 4,
        Option8 = 8,
        Option16 = 16,
        Option32 = 32,
        Option64 = 64,
        Option128 = 128,
        Option256 = 256,
        Option512 = 512,
        Option1024 = 1024,
        Option2048 = 2048,
        Option4096 = 4096,
        Option8192 = 8192,
        Option16384 = 16384,
        Option32768 = 32768,
        Option65536 = 65536,
        Option131072 = 131072,
        GroupA = 15728816,
        GroupB = 251658296,
        All = 2147483647,
    }
    interface IKeyExporter {
        System.Security.Cryptography.CspParameters GetCspParameters();
        Rebex.Security.Cryptography.Pkcs.PublicKeyInfo GetPublicKey();
        Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo GetPrivateKey(bool exportable);
    }
    interface IDependent {
        void Invalidate();
        void Link(IDependent other);
    }
    /// <summary>
    /// Values rise in lifecycle order from Created (0) to Disposed (6), so numeric comparisons such
    /// as State &gt;= ServiceState.Stopping follow that order.
    /// </summary>
    enum ServiceState : int {
        Created = 0,
        Starting = 1,
        Running = 2,
        Stopping = 3,
        Stopped = 4,
        Faulted = 5,
        Disposed = 6,
    }
    /// <summary>
    /// Every name is a lowercase string constant. Separate constants such as NistP256 and
    /// Secp256R1, or Curve25519 and X25519, hold different strings, so a string comparison against
    /// one never matches the other.
    /// </summary>
    static class EllipticCurveNames {
        public const string None = "none";
        public const string NistP256 = "nistp256";
        public const string NistP384 = "nistp384";
        public const string NistP521 = "nistp521";
        public const string BrainpoolP256R1 = "brainpoolp256r1";
        public const string BrainpoolP384R1 = "brainpoolp384r1";
        public const string BrainpoolP512R1 = "brainpoolp512r1";
        public const string Secp256K1 = "secp256k1";
        public const string Secp256R1 = "secp256r1";
        public const string Secp384R1 = "secp384r1";
        public const string Secp521R1 = "secp521r1";
        public const string Curve25519 = "curve25519";
        public const string X25519 = "x25519";
        public const string Ed25519 = "ed25519";
    }
    enum ChannelMode : int {
        None = 0,
        ReadOnly = 1,
        ReadWrite = 2,
    }
    /// <summary>
    /// ConfigureSocket and ConfigureSocketAsync give a synchronous and an asynchronous path for the
    /// same socket setup.
    /// </summary>
    interface ISocketConfigurator {
        void ConfigureSocket(System.Net.Sockets.Socket socket);
        System.Threading.Tasks.Task ConfigureSocketAsync(System.Net.Sockets.Socket socket);
        void Log(Rebex.LogLevel level, string message, System.Exception error);
    }
    /// <summary>
    /// Both equals Inbound | Outbound (1 | 2 = 3), so bit tests work even without the Flags
    /// attribute. There is no 0 member, so the default value is not a named direction.
    /// </summary>
    enum MessageDirection : byte {
        Inbound = 1,
        Outbound = 2,
        Both = 3,
    }
    interface IKeyDerivation : System.IDisposable {
        /// <summary>
        /// The salt comes back as a nullable slice, so callers must check HasValue before using it.
        /// </summary>
        ivwhy DeriveKey(ArraySlice<byte> password, Rebex.Security.Cryptography.KeyDerivationParameters parameters, out System.Nullable<ArraySlice<byte>> salt);
    }
    interface IPathResolver {
        qnnst OpenFile(string path, mwhce basePath, vexjt context);
        fcgvu OpenDirectory(string path, mwhce basePath, vexjt context);
        mwhce ResolvePath(string path, mwhce basePath, vexjt context);
    }
    /// <summary>
    /// A read-only view: an indexer and a Count, with no way to add or replace items.
    /// </summary>
    interface IIndexedList<T> {
        T this[int index] { get; }
        int Count { get; }
    }
    enum SwitchState : byte {
        Off = 0,
        On = 1,
    }
    /// <summary>
    /// A struct whose fields are arrays, so copying a KeyMaterial copies only the array references
    /// and both copies share the same key, salt and IV bytes.
    /// </summary>
    struct KeyMaterial {
        public string Name;
        public byte[] Key;
        public byte[] Salt;
        public byte[] InitializationVector;
    }
    interface IDataProtector {
        /// <summary>
        /// CanProtect lets a caller check whether a scope is supported before calling Protect or
        /// Unprotect with it.
        /// </summary>
        bool CanProtect(ucuop scope);
        byte[] Protect(byte[] data, ucuop scope);
        byte[] Unprotect(byte[] data, ucuop scope);
    }
    interface IAttachable {
        void Attach(kdwpx target);
    }
    /// <summary>
    /// The values are the TLS record-layer content-type bytes, which is why the enum is
    /// byte-backed.
    /// </summary>
    enum TlsContentType : byte {
        ChangeCipherSpec = 20,
        Alert = 21,
        Handshake = 22,
        ApplicationData = 23,
    }
    interface IAsyncDisposableResource {
        System.Threading.Tasks.Task DisposeAsync();
    }
    interface IInteractivePrompt {
        void GetPrompts(out string name, out string instruction, out string[] prompts, out bool[] echo);
        ozetd GetResult();
        System.Threading.Tasks.Task<bool> SubmitResponsesAsync(string[] responses);
        void Cancel();
    }
    [System.Flags]
    enum NodeCapabilities : int {
        Capability1 = 1,
        Capability2 = 2,
        Capability4 = 4,
        Capability8 = 8,
        Capability16 = 16,
        Capability32 = 32,
        Capability64 = 64,
        Capability128 = 128,
        Capability256 = 256,
        Capability512 = 512,
        Capability1024 = 1024,
        Capability32768 = 32768,
        Combined33 = 33,
        Combined65 = 65,
        Combined97 = 97,
        Combined193 = 193,
        Combined1052 = 1052,
    }
    interface IKeyFactory : dwtin, System.IDisposable {
        PskSessionTicket Create(yfvkm algorithm, KeyScheduleResult parameters);
        PskSessionTicket CreateWithOptions(yfvkm algorithm, KeyScheduleResult parameters, ejhiu options);
        /// <summary>
        /// Both import methods take raw bytes and return an Optional rather than a ticket directly.
        /// </summary>
        Optional<PskSessionTicket> ImportPublicKey(ArraySlice<byte> data);
        Optional<PskSessionTicket> ImportPrivateKey(ArraySlice<byte> data);
    }
    [System.Flags]
    enum FeatureLevel : int {
        None = 0,
        Base = 1,
        BaseAndSecond = 3,
        BaseAndThird = 5,
    }
    /// <summary>
    /// Values rise in the order of a connection's life, from Idle (0) to Closed (6).
    /// </summary>
    enum ConnectionPhase : int {
        Idle = 0,
        Resolving = 1,
        Connecting = 2,
        Handshaking = 3,
        Connected = 4,
        Closing = 5,
        Closed = 6,
    }
    /// <summary>
    /// Exposes the same connection both as a Rebex ISocket and as the underlying
    /// System.Net.Sockets.Socket, each wrapped in an Optional.
    /// </summary>
    interface ISocketHolder {
        Optional<Rebex.Net.ISocket> Socket { get; }
        Optional<System.Net.Sockets.Socket> UnderlyingSocket { get; }
    }
    /// <summary>
    /// Decode and Encode convert in opposite directions between raw bytes and a PrivateKeyInfo.
    /// </summary>
    interface IPrivateKeyCodec {
        Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo Decode(byte[] data);
        byte[] Encode(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKey);
    }
    /// <summary>
    /// Length and Position are ints and Position has a setter, so a caller can move back or forward
    /// directly, while Skip takes a count to move past. ReadInto takes a target slice and returns a
    /// slice.
    /// </summary>
    interface IBinaryDataReader : System.IDisposable {
        int Length { get; }
        int Position { get; set; }
        void Skip(int count);
        byte ReadByte();
        void Read(byte[] buffer, int offset, int count);
        byte[] ReadBytes(int count);
        ArraySlice<byte> ReadSegment(int count);
        byte[] ReadRemaining();
        bool ReadBoolean();
        long ReadInt64();
        ulong ReadUInt64();
        int ReadInt32();
        uint ReadUInt32();
        short ReadInt16();
        ushort ReadUInt16();
        byte[] ReadBlob();
        string ReadString();
        string ReadAsciiString();
        string[] ReadNameList();
        byte[] ReadMpint();
        string ReadUtf8String();
        ArraySlice<byte> ReadBlobSegment();
        ArraySlice<byte> ReadMpintSegment();
        ArraySlice<byte> ReadInto(ArraySlice<byte> target);
    }
}
