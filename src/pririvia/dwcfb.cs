/*
 * Holds validated settings for a TLS 1.3 channel: endpoint role, timeouts, allowed protocol
 * versions and scoped services. The two shorter constructors fill in htbxx.nbqrj, qwamk alone and
 * ijnsf.eqwcz, then hand off to the full constructor. Setters are private, so values are fixed
 * after construction.
 */
using System;
using System.Net.Security;
using System.Runtime.CompilerServices;
using Rebex;
using Rebex.Net;

namespace pririvia {
internal class dwcfb {
htbxx timeouts;
OneOrMany<TlsProtocolVersion> allowedTlsVersions;
ijnsf scopedServices;
ConnectionEnd endPointRole;

public dwcfb (ConnectionEnd endPointRole) : this (endPointRole, htbxx.nbqrj, (OneOrMany<TlsProtocolVersion>) TlsProtocolVersion.qwamk, ijnsf.eqwcz) {
}
public dwcfb (ConnectionEnd endPointRole, htbxx timeouts) : this (endPointRole, timeouts, (OneOrMany<TlsProtocolVersion>) TlsProtocolVersion.qwamk, ijnsf.eqwcz) {
}
public dwcfb (ConnectionEnd endPointRole, htbxx timeouts, OneOrMany<TlsProtocolVersion> allowedTlsVersions, ijnsf scopedServices) {
if (timeouts == null) {
throw new ArgumentNullException ("timeouts");
}
if (scopedServices == null) {
throw new ArgumentNullException ("scopedServices");
}
// The role cnwjg is rejected; every other ConnectionEnd value is accepted.
if (endPointRole == ConnectionEnd.cnwjg) {
throw new ArgumentException ("endPointRole");
}
// Since && binds tighter than ||, this throws in three cases: an empty set, a single version other
// than qwamk, or several versions for which qzdkg.fivkg with IsTls13 is false.
if (allowedTlsVersions.IsEmpty || ( allowedTlsVersions.IsSingle && allowedTlsVersions.Single != TlsProtocolVersion.qwamk || allowedTlsVersions.IsMany && !allowedTlsVersions.qzdkg.fivkg (IsTls13) )) {
throw new ArgumentException ("TLS 1.3 is not allowed.", "allowedTlsVersions");
}
qwqay = endPointRole;
vwfif = timeouts;
ipaxg = allowedTlsVersions;
psavi = scopedServices;
}

public htbxx vwfif {
get {
return timeouts;
}
private set {
timeouts = value;
}
}
public OneOrMany<TlsProtocolVersion> ipaxg {
get {
return allowedTlsVersions;
}
private set {
allowedTlsVersions = value;
}
}
public ijnsf psavi {
get {
return scopedServices;
}
private set {
scopedServices = value;
}
}
public ConnectionEnd qwqay {
get {
return endPointRole;
}
private set {
endPointRole = value;
}
}
/// <summary>
/// Held in a static readonly field, so one delegate instance serves all constructions.
/// </summary>
static readonly Func<TlsProtocolVersion, bool> IsTls13 = version => version == TlsProtocolVersion.qwamk;
}}
