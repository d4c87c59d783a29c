/*
 * Wraps a lower socket channel in a data flow built by a factory, which supplies the sender,
 * receiver and handshake objects. Every send and receive waits for the handshake task before it is
 * passed to the sender or receiver. Queries for available bytes go to the lower layer until the
 * handshake completes, and to the receiver after that. Shutdown first shuts down the sender and
 * then the lower layer. Disposal runs that shutdown, then disposes the data flow, then the lower
 * layer, and finally sets the disposed flag.
 */
using Rebex;
using Rebex.Net;
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace pririvia {
internal class djwae : nwnjh, ISocketChannel, ervld, dttlb, IDisposable, ytzxs, afufr, iiwgt, zvoxc, vmgjl {
const string ChannelName = "Tls13Channel";
/// <summary>
/// Shared by all instances and increased with Interlocked.Increment in NextId, so channels built at
/// the same time on different threads still get distinct ids; the first channel gets 1.
/// </summary>
static int instanceCounter;
readonly pczeh dataFlowFactory;
readonly dwcfb channelSettings;
readonly int id;
readonly Logger logger;
readonly ISocketChannel lowerLayer;

[ommug] Optional<vmgjl> lowerAvailableSource;

[ommug] Optional<vmgjl> upperAvailableSource;
bool disposed;
wbkzq handshake;
iiwgt receiver;
ervld sender;
hjjsz dataFlow;

public djwae (ISocketChannel lowerLayer, pczeh dataFlowEntryNodesFactory, dwcfb channelSettings): this (lowerLayer, dataFlowEntryNodesFactory, widbd.yjovd, channelSettings) {
}

public djwae (ISocketChannel lowerLayer, pczeh dataFlowEntryNodesFactory, Logger logger, dwcfb channelSettings) {
if (lowerLayer == null) {
throw new ArgumentNullException ("lowerLayer");
}
if (dataFlowEntryNodesFactory == null) {
throw new ArgumentNullException ("dataFlowEntryNodesFactory");
}
if (channelSettings == null) {
throw new ArgumentNullException ("channelSettings");
}
id = NextId ();
this.lowerLayer = lowerLayer;
dataFlowFactory = dataFlowEntryNodesFactory;
this.channelSettings = channelSettings;
this.logger = logger ?? widbd.yjovd;
// Must run before CreateUpperAvailableSource, which reads receiver; if it ran later, receiver
// would still be null and the upper source would be None.
InitializeDataFlow (lowerLayer);
upperAvailableSource = CreateUpperAvailableSource ();
lowerAvailableSource = CreateLowerAvailableSource ();
disposed = false;
}

public string gmkam {
get {
return ChannelName;
}
}
public int wektl {
get {
return id;
}
}
public ISocketChannel qtxei {
get {
return lowerLayer;
}
}
public Task hrzeo {
get {
return handshake.otqgi;
}
}
public Task<HandshakeStateId> pxhlt {
get {
return handshake.vkoli ();
}
}
Optional<ISocket> zvoxc.qvbad {
get {
return zoozl.ujuae<ISocket> (zoozl.nzpfb<zvoxc, Optional<ISocket>> (GetSocketProviders (), layer => layer.qvbad));
}
}
Optional<Socket> zvoxc.opbnk {
get {
return zoozl.ujuae<Socket> (zoozl.nzpfb<zvoxc, Optional<Socket>> (GetSocketProviders (), layer => layer.opbnk));
}
}
/// <summary>
/// Yields None when the lower layer does not implement zvoxc; both explicit zvoxc properties above
/// pass this result to zoozl.
/// </summary>
Optional<zvoxc> GetSocketProviders () {
zvoxc provider = lowerLayer as zvoxc;
if (provider != null) {
return SafeAccessorFactory.fjyaq<zvoxc> (provider);
}
return Optional<zvoxc>.None;
}
/// <summary>
/// The choice depends on whether the handshake task has finished: before that, the lower layer's
/// source is used, and after it, the receiver's source.
/// </summary>
vmgjl GetAvailableSource () {
if (!hrzeo.IsCompleted) {
return lowerAvailableSource.oqxwy (xmkba.ubzfb);
}
return upperAvailableSource.oqxwy (xmkba.ubzfb);
}
Optional<vmgjl> CreateLowerAvailableSource () {
vmgjl source = lowerLayer as vmgjl;
if (source != null) {
return SafeAccessorFactory.fjyaq<vmgjl> (source);
}
return Optional<vmgjl>.None;
}
Optional<vmgjl> CreateUpperAvailableSource () {
vmgjl source = receiver as vmgjl;
if (source != null) {
return SafeAccessorFactory.fjyaq<vmgjl> (source);
}
return Optional<vmgjl>.None;
}
/// <summary>
/// Because of the Conditional attribute, calls to sbezh are dropped from non-DEBUG builds, so
/// ShutdownAsync checks the disposed flag only in DEBUG builds.
/// </summary>
[System.Diagnostics.Conditional ("DEBUG")]
protected void sbezh () {
if (disposed) {
ThrowHelper.ThrowObjectDisposed (GetType ());
}
}
static int NextId () {
int nextId = System.Threading.Interlocked.Increment (ref instanceCounter);

return nextId;
}
void InitializeDataFlow (ISocketChannel lowerLayer) {
hjjsz flow = dataFlowFactory.jrnkj (lowerLayer, wektl, logger, channelSettings);
dataFlow = flow;
sender = flow.exyrq;
receiver = flow.pyxpq;
handshake = flow.ireyz;
}
public virtual Task<Tls13Result<TlsVersion>> gtfza (jlhvt cts) {
return handshake.rosku (cts);
}
public Task ukftg () {
return handshake.byetq ();
}
async Task<int> vmgjl.kcdcu () {
int available = await GetAvailableSource ().kcdcu ();
return available;
}
/// <summary>
/// While the handshake is pending, the call goes to an async wrapper that awaits the handshake
/// first. Once the handshake has completed, WaitAndUnwrap is applied to the finished task and the
/// receiver's task is returned directly, with no extra async state machine.
/// </summary>
public virtual Task<int> ReceiveAsync (ArraySegment<byte> data) {
if (!handshake.otqgi.IsCompleted) {
return ReceiveAfterHandshakeAsync (data);
}
TaskExtensions.WaitAndUnwrap (handshake.otqgi);
return receiver.ReceiveAsync (data);
}
async Task<int> ReceiveAfterHandshakeAsync (ArraySegment<byte> data) {
await handshake.otqgi;
int received = await receiver.ReceiveAsync (data);
return received;
}
public virtual Task<int> SendAsync (ArraySegment<byte> data) {
if (!handshake.otqgi.IsCompleted) {
return SendAfterHandshakeAsync (data);
}
TaskExtensions.WaitAndUnwrap (handshake.otqgi);
return sender.SendAsync (data);
}
async Task<int> SendAfterHandshakeAsync (ArraySegment<byte> data) {
await handshake.otqgi;
int sent = await sender.SendAsync (data);
return sent;
}
/// <summary>
/// Unlike ReceiveAsync this has no fast path; the handshake task is always awaited before the
/// receiver is called.
/// </summary>
public async Task<int> cvade (ftjoc p0) {
await handshake.otqgi;
int result = await receiver.cvade (p0);
return result;
}
public async Task<int> kzsdv (ftjoc p0, TimeSpan p1) {
await handshake.otqgi;
int result = await receiver.kzsdv (p0, p1);
return result;
}
/// <summary>
/// Each step's exception is logged and swallowed, so a failing sender shutdown still lets the lower
/// layer shut down, and neither failure faults the returned task.
/// </summary>
public virtual async Task ShutdownAsync () {
sbezh ();
logger.mqlaf (Rebex.LogLevel.Verbose, "TLS", "Tls13Channel - shutting down.");
try {
await sender.ShutdownAsync ();
}
catch (Exception senderError) {
logger.mqlaf (Rebex.LogLevel.Verbose, "TLS", senderError.ToString ());
}
try {
logger.mqlaf (Rebex.LogLevel.Verbose, "TLS", "Tls13Channel - shutting down lower layer.");
await lowerLayer.ShutdownAsync ();
}
catch (Exception lowerError) {
logger.mqlaf (Rebex.LogLevel.Verbose, "TLS", lowerError.ToString ());
}
}
/// <summary>
/// Blocks the calling thread until the whole asynchronous disposal has finished.
/// </summary>
public virtual void Dispose () {
TaskExtensions.AsTask (DisposeAsync ()).Wait ();
}
/// <summary>
/// The finally block marks the instance disposed even after an error or the early return, so a
/// second call returns at once. If ShutdownAsync throws, the outer catch logs the error and both
/// dispose steps are skipped.
/// </summary>
public virtual async Task DisposeAsync () {
try {
try {
if (disposed) {
return;
}
await ShutdownAsync ();
try {
logger.mqlaf (Rebex.LogLevel.Verbose, "TLS", "Tls13Channel - Disposing tlsDataFlow.");
await dataFlow.DisposeAsync ();
}
catch (Exception dataFlowError) {
logger.mqlaf (Rebex.LogLevel.Verbose, "TLS", dataFlowError.ToString ());
}
try {
logger.mqlaf (Rebex.LogLevel.Verbose, "TLS", "Tls13Channel - Disposing LowerLayer.");
await lowerLayer.DisposeAsync ();
}
catch (Exception lowerError) {
logger.mqlaf (Rebex.LogLevel.Verbose, "TLS", lowerError.ToString ());
}
}
catch (Exception error) {
iegiq.Log (logger, Rebex.LogLevel.Verbose, "TLS", "Tls13Channel - Exception while disposing LowerLayer: {0}", error);
}
}
finally {
disposed = true;
}
}
}}
