/*
 * Gathers constants used across the namespace: message texts, composite format strings, and plain
 * numeric and byte values. All members are const except the two byte arrays and the ulong, which
 * are static readonly and created once when the class is first used.
 */
using Rebex.Net;
using System;

namespace pririvia {
internal static class lmhsz {
public const string vfivy = "<Null>";
public const string yveei = "TLS 1.3";

/// <summary>
/// {0} is a placeholder filled by string.Format-style formatting.
/// </summary>
internal const string cinlt = "TLS 1.3: Cannot access a disposed instance ({0}).";
public const string cghcx = "TLS 1.3 - Unexpected error.";
public const string pdyoz = "TLS 1.3 Record counter overflow.";
public const byte msmmj = 4;
public const string dfjgu = "Receive channel closed (read 0 bytes).";
public const string hketj = "Invalid shared secret derived from X25519 key exchange.";

public const string vuocj = "TLS 1.3: Object is not valid ({0}).";
public const int acbaj = 0x4000;
public const int ohijm = 0x4100;
public const int csjwb = 0x4001;
public const int hocgk = 5;
public const byte uhxdt = 0;
/// <summary>
/// 0x{0:X} renders the value as uppercase hexadecimal; for example, 26 becomes 0x1A.
/// </summary>
public const string ymjof = "The value is not defined (0x{0:X}).";
public const string tkflq = "Unexpected alert size.";
public const string vmadc = "Invalid raw (byte[]) data for extension.";
/// <summary>
/// ddgmx has length 0, and scxgm has length 32 with every byte zero as allocated.
/// </summary>
public static readonly byte[] ddgmx = new byte[0];
public static readonly byte[] scxgm = new byte[32];
public static readonly ulong vqtgx = 24000000;
public const int gqxly = -1;
public const int tvmdl = 5;
public const int zablp = 100;
public const int ryogy = 50;
public const int cviza = -1;
public const int zipgr = -2;
public const int ycfxv = -3;
public const int ssdck = 0;
public const int snuos = 1;
public const int ocmde = -255;
public const int hemyv = -1;
}}
