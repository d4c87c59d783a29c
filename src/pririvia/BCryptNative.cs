using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using Microsoft.Win32.SafeHandles;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
namespace pririvia
{
[SuppressUnmanagedCodeSecurityAttribute]
internal class BCryptNative
{
public enum KdfBufferType: int
{
HashAlgorithm = 0,
SecretPrepend = 1,
SecretAppend = 2,
HmacKey = 3,
TlsPrfLabel = 4,
TlsPrfSeed = 5,
SecretHandle = 6,
TlsPrfProtocol = 7,
AlgorithmId = 8,
PartyUInfo = 9,
PartyVInfo = 10,
SuppPubInfo = 11,
SuppPrivInfo = 12,
Label = 13,
Context = 14,
Salt = 15,
IterationCount = 16,
PkcsAlgOid = 41,
PkcsAlgParam = 42,
PkcsKeyName = 45,
PkcsSecret = 46,
}
public enum DsaHashAlgorithm: int
{
Sha1 = 0,
Sha256 = 1,
Sha512 = 2,
}
public enum TlsProtocolVersion: int
{
None = 0,
Ssl2 = 0x2,
Ssl3 = 0x300,
Tls1 = 0x301,
Tls10 = 0x301,
Tls11 = 0x302,
Tls12 = 0x303,
Dtls10 = 0xFEFF,
}
public enum DsaFipsVersion: int
{
Fips1862 = 0,
Fips1863 = 0x1,
}
public struct DhParameterHeader
{
public int Length;
public uint Magic;
public int KeyLength;
}
public struct BCryptBuffer
{
public int BufferLength;
public KdfBufferType BufferType;
public nint Buffer;
}
public struct DsaKeyBlobV2
{
public int Magic;
public int KeyLength;
public DsaHashAlgorithm HashAlgorithm;
public DsaFipsVersion StandardVersion;
public int SeedLength;
public int GroupSize;
public int Count;
}
public struct OaepPaddingInfo
{
public nint AlgorithmId;
public nint Label;
public int LabelLength;
}
public const string ExtendedMasterSecretLabel = "extended master secret";
public const string KdfHash = "HASH";
public const string KdfHmac = "HMAC";
public const string KdfTlsPrf = "TLS_PRF";
public const string KdfSp80056aConcat = "SP800_56A_CONCAT";
public const string KdfTruncate = "TRUNCATE";
public const int KdfUseSecretAsHmacKeyFlag = 0x00000001;
public const string PublicBlob = "PUBLICBLOB";
public const string PrivateBlob = "PRIVATEBLOB";
public const string DhPublicBlob = "DHPUBLICBLOB";
public const string DhPrivateBlob = "DHPRIVATEBLOB";
public const string CapiDhPublicBlob = "CAPIDHPUBLICBLOB";
public const string CapiDhPrivateBlob = "CAPIDHPRIVATEBLOB";
public const string DsaPublicBlob = "DSAPUBLICBLOB";
public const string DsaPrivateBlob = "DSAPRIVATEBLOB";
public const string CapiDsaPublicBlob = "CAPIDSAPUBLICBLOB";
public const string CapiDsaPrivateBlob = "CAPIDSAPRIVATEBLOB";
public const string V2CapiDsaPublicBlob = "V2CAPIDSAPUBLICBLOB";
public const string V2CapiDsaPrivateBlob = "V2CAPIDSAPRIVATEBLOB";
public const string EccPublicBlob = "ECCPUBLICBLOB";
public const string CapiPublicBlob = "CAPIPUBLICBLOB";
public const string CapiPrivateBlob = "CAPIPRIVATEBLOB";
public const string EccPrivateBlob = "ECCPRIVATEBLOB";
public const string MlKemPublicBlob = "MLKEMPUBLICBLOB";
public const string MlKemPrivateBlob = "MLKEMPRIVATEBLOB";
public const string PqDsaPublicBlob = "PQDSAPUBLICBLOB";
public const string PqDsaPrivateBlob = "PQDSAPRIVATEBLOB";
public const string PqDsaPrivateSeedBlob = "PQDSAPRIVATESEEDBLOB";
public const string RsaPublicBlob = "RSAPUBLICBLOB";
public const string RsaPrivateBlob = "RSAPRIVATEBLOB";
public const string RsaFullPrivateBlob = "RSAFULLPRIVATEBLOB";
public const string EccCurveNameProperty = "ECCCurveName";
public const string Alg3Des = "3DES";
public const string Alg3Des112 = "3DES_112";
public const string AlgAes = "AES";
public const string AlgAesCmac = "AES-CMAC";
public const string AlgAesGmac = "AES-GMAC";
public const string AlgCapiKdf = "CAPI_KDF";
public const string AlgDes = "DES";
public const string AlgDesX = "DESX";
public const string AlgMlKem = "ML-KEM";
public const string AlgDh = "DH";
public const string AlgDsa = "DSA";
public const string AlgEcdsa = "ECDSA";
public const string AlgMlDsa = "ML-DSA";
public const string AlgEcdh = "ECDH";
public const string AlgEcdhP256 = "ECDH_P256";
public const string AlgEcdhP384 = "ECDH_P384";
public const string AlgEcdhP521 = "ECDH_P521";
public const string AlgEcdsaP256 = "ECDSA_P256";
public const string AlgEcdsaP384 = "ECDSA_P384";
public const string AlgEcdsaP521 = "ECDSA_P521";
public const string CurveBrainpoolP256r1 = "brainpoolP256r1";
public const string CurveBrainpoolP384r1 = "brainpoolP384r1";
public const string CurveBrainpoolP512r1 = "brainpoolP512r1";
public const string CurveSecP256k1 = "secP256k1";
public const string CurveSecP256r1 = "secP256r1";
public const string CurveSecP384r1 = "secP384r1";
public const string CurveCurve25519 = "curve25519";
public const string CurveSecP521r1 = "secP521r1";
public const string AlgMd2 = "MD2";
public const string AlgMd4 = "MD4";
public const string AlgMd5 = "MD5";
public const string AlgRc2 = "RC2";
public const string AlgRc4 = "RC4";
public const string AlgRng = "RNG";
public const string AlgDualEcRng = "DUALECRNG";
public const string AlgFips186DsaRng = "FIPS186DSARNG";
public const string AlgRsa = "RSA";
public const string AlgRsaSign = "RSA_SIGN";
public const string AlgSha1 = "SHA1";
public const string AlgSha256 = "SHA256";
public const string AlgSha384 = "SHA384";
public const string AlgSha512 = "SHA512";
public const string AlgSp800108CtrHmac = "SP800_108_CTR_HMAC";
public const string AlgSp80056aConcat = "SP800_56A_CONCAT";
public const string AlgPbkdf2 = "PBKDF2";
public const uint StatusSuccess = 0x00000000;
public const int AlgHandleHmacFlag = 8;
public const int NoFlags = 0;
public const int KeyDataBlobMagic = 0x4D42444B; 
public const int KeyDataBlobVersion1 = 1;
public const string KeyDataBlob = "KeyDataBlob";
public const string HashDigestLengthProperty = "HashDigestLength";
public const uint StatusInvalidParameter = 0xC000000D;
public const uint StatusInvalidSignature = 0xC000A000;
public const uint StatusAuthTagMismatch = 0xC000A002;
public const uint PadNone = 0x00000001;
public const uint PadPkcs1 = 0x00000002;
public const uint PadOaep = 0x00000004;
public const uint PadPss = 0x00000008;
public const uint PadPqDsa = 0x00000020;
public const int AuthModeChainCallsFlag = 1;
public const int AuthModeInProgressFlag = 2;
public const string ChainingModeCbc = "ChainingModeCBC";
public const string ChainingModeGcm = "ChainingModeGCM";
public const string ChainingModeEcb = "ChainingModeECB";
public const string AuthTagLengthProperty = "AuthTagLength";
public const string BlockLengthProperty = "BlockLength";
public const string ChainingModeProperty = "ChainingMode";
public const string KeyLengthsProperty = "KeyLengths";
public const string ObjectLengthProperty = "ObjectLength";
public const string ParameterSetNameProperty = "ParameterSetName";
public const string MlDsa44 = "44";
public const string MlDsa65 = "65";
public const string MlDsa87 = "87";
public const string MlKem512 = "512";
public const string MlKem768 = "768";
public const string MlKem1024 = "1024";
public const int RsaPublicMagic = 0x31415352;
public const int RsaPrivateMagic = 0x32415352;
public const int RsaFullPrivateMagic = 0x33415352;
public const int PqDsaPublicMagic = 0x4B505344; 
public const int PqDsaPrivateMagic = 0x4B535344; 
public const int PqDsaPrivateSeedMagic = 0x53535344; 
public const int MlKemPublicMagic = 0x504B4C4D; 
public const int MlKemPrivateMagic = 0x524B4C4D; 
public const int MlKemPrivateSeedMagic = 0x534B4C4D; 
public const int DsaPublicMagic = 0x42505344; 
public const int DsaPrivateMagic = 0x56505344; 
public const int DsaPublicMagicV2 = 0x32425044; 
public const int DsaPrivateMagicV2 = 0x32565044; 
public const int AuthModeInfoVersion = 0x00000001;
public const int DhPublicMagic = 0x42504844; 
public const int DhPrivateMagic = 0x56504844; 
public const int DhParametersMagic = 0x4D504844; 
public const string DhParametersProperty = "DHParameters";
public const int MinKeySize = 0x200;
public const int MaxKeySize = 0x1000;
public const int KeySizeIncrement = 0x40;
[DllImport("Bcrypt.dll", EntryPoint = "BCryptDestroyKey", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptDestroyKey(nint keyHandle);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptOpenAlgorithmProvider", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptOpenAlgorithmProvider(
[Out]out SafeAlgorithmHandle algorihtmHandle,
[MarshalAs(UnmanagedType.LPWStr)]string algId,
[MarshalAs(UnmanagedType.LPWStr)]string implementation,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptCloseAlgorithmProvider", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptCloseAlgorithmProvider(nint hAlgorithm, int flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptFinalizeKeyPair", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptFinalizeKeyPair(
[In]SafeKeyHandle keyHandle,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptExportKey", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptExportKey(
[In]SafeKeyHandle keyHandle,
[In]SafeKeyHandle exportKeyHandle,
[In][MarshalAs(UnmanagedType.LPWStr)]string blobType,
[Out][MarshalAs(UnmanagedType.LPArray)]byte[] output,
[In]uint outputCount,
[Out]out uint outputCountResult,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptImportKey", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptImportKey(
[In]SafeAlgorithmHandle algHandle,
[In]SafeKeyHandle providerImportedKeyHandle,
[In][MarshalAs(UnmanagedType.LPWStr)]string blobType,
[Out]out SafeKeyHandle importedKeyHandle,
[In]byte[] importedKeyBytes,
[In]int importedKeyBytesSize,
[In]byte[] inputKeyBytes,
[In]int inputKeyBytesSize,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptImportKeyPair", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptImportKeyPair(
[In]SafeAlgorithmHandle algorithmHandle,
[In]SafeKeyHandle importKeyHandle,
[In][MarshalAs(UnmanagedType.LPWStr)]string blobType,
[Out]out SafeKeyHandle keyHandle,
[In]byte[] input,
[In]int inputSize,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptEncapsulate", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptEncapsulate(
SafeKeyHandle hKey,
[Out][MarshalAs(UnmanagedType.LPArray)]byte[] pbSecretKey,
int cbSecretKey,
out int pcbSecretKey,
[Out][MarshalAs(UnmanagedType.LPArray)]byte[] pbCipherText,
int cbCipherText,
out int pcbCipherText,
uint dwFlags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptDecapsulate", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptDecapsulate(
SafeKeyHandle hKey,
[In][MarshalAs(UnmanagedType.LPArray)]byte[] pbCipherText,
int cbCipherText,
[Out][MarshalAs(UnmanagedType.LPArray)]byte[] pbSecretKey,
int cbSecretKey,
out int pcbSecretKey,
uint dwFlags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptSecretAgreement", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptSecretAgreement(
[In]SafeKeyHandle privateKeyHandle,
[In]SafeKeyHandle publicKeyHandle,
[Out]out SafeSecretHandle secretHandle,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptDestroySecret", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptDestroySecret(nint secretHandle);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptDeriveKey", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptDeriveKey(
[In]SafeSecretHandle sharedSecret,
[In][MarshalAs(UnmanagedType.LPWStr)]string keyDerivationFunction,
[In]ref BCryptBufferDesc kdfParameters,
[Out][MarshalAs(UnmanagedType.LPArray)]byte[] derivedKey,
[In]uint derivedKeySize,
[Out]out uint resultSize,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptGenerateKeyPair", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptGenerateKeyPair(
[In]SafeAlgorithmHandle algorithmHandle,
[Out]out SafeKeyHandle keyHandle,
[In]int length,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptCreateHash", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptCreateHash(
[In]SafeAlgorithmHandle algorithmHandle,
[Out]out SafeHashHandle hashHandle,
[Out]SafeHGlobalHandle hashObject,
[In]int hashObjectSize,
[In]byte[] secret,
[In]int secretSize,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptHashData", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptHashData(
[In]SafeHashHandle hashHandle,
[In]byte[] inputData,
[In]int inputDataSize,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptDuplicateHash", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptDuplicateHash(
[In]SafeHashHandle hashHandle,
[Out]out SafeHashHandle newHash,
[In]SafeHGlobalHandle hashObject,
[In]int hashObjectSize,
[In]uint dwFlags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptFinishHash", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptFinishHash(
[In]SafeHashHandle hashHandle,
[In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)]byte[] outputData,
[In]int outputDataSize,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptGetProperty", SetLastError = true, CharSet = CharSet.Unicode)]
internal static extern uint BCryptGetProperty(
[In]SafeHandle objecHandle,
[MarshalAs(UnmanagedType.LPWStr)]string propertyName,
[Out][MarshalAs(UnmanagedType.LPArray)]byte[] outputData,
[In]int outputDataSize,
ref int resultOutputDataSize,
[In]int flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptGetProperty", SetLastError = true, CharSet = CharSet.Unicode)]
internal static extern uint BCryptGetProperty(
[In]SafeHandle objecHandle,
[MarshalAs(UnmanagedType.LPWStr)]string propertyName,
nint outputData,
[In]int outputDataSize,
ref int resultOutputDataSize,
[In]int flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptDestroyHash", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptDestroyHash(nint hashHandle);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptSignHash", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptSignHash(
SafeKeyHandle hKey,
[In]nint paddingInfoPtr,
byte[] inputBytes,
int inputBytesSize,
[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 6)][In][Out]byte[] outputBytes,
int outputBytesSize,
[Out]out int outputBytesSizeResult,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptVerifySignature", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptVerifySignature(
SafeKeyHandle hKey,
[In]nint pPaddingInfo,
byte[] hashBytes,
int hashBytesSize,
byte[] signatureBytes,
int signatureBytesSize,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptSetProperty", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptSetProperty(
BCryptHandle hObject,
[In]string propertyName,
[In]byte[] inputBytes,
[In]int inputBytesSize,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptDecrypt", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptDecrypt(
SafeKeyHandle hKey,
byte[] input,
int inputBytesSize,
[In]SafeHGlobalHandle paddingInfo,
byte[] IV,
int IVSize,
[Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 7)]byte[] output,
[In]int outputSize,
out int resultSize,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptDecrypt", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptDecrypt(
SafeKeyHandle hKey,
nint input,
int inputBytesSize,
[In]SafeHGlobalHandle paddingInfo,
byte[] IV,
int IVSize,
[Out]nint output,
[In]int outputSize,
out int resultSize,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptEncrypt", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptEncrypt(
SafeKeyHandle hKey,
byte[] input,
int inputBytesSize,
[In]SafeHGlobalHandle paddingInfo,
byte[] IV,
int IVSize,
[Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 7)]byte[] output,
[In]int outputSize,
out int resultSize,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptEncrypt", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptEncrypt(
SafeKeyHandle hKey,
nint input,
int inputBytesSize,
[In]SafeHGlobalHandle paddingInfo,
byte[] IV,
int IVSize,
[Out]nint output,
[In]int outputSize,
out int resultSize,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptEncrypt", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptEncrypt(
SafeKeyHandle hKey,
nint input,
int inputBytesSize,
ref AuthenticatedCipherModeInfo paddingInfo,
byte[] IV,
int IVSize,
[Out]nint output,
[In]int outputSize,
out int resultSize,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptDecrypt", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptDecrypt(
SafeKeyHandle hKey,
nint input,
int inputBytesSize,
ref AuthenticatedCipherModeInfo paddingInfo,
byte[] IV,
int IVSize,
[Out]nint output,
[In]int outputSize,
out int resultSize,
[In]uint flags);
[DllImport("Bcrypt.dll", EntryPoint = "BCryptGenerateSymmetricKey", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern uint BCryptGenerateSymmetricKey(
[In]SafeAlgorithmHandle algorithmHandle,
[Out]out SafeKeyHandle keyHandle,
[Out]SafeHGlobalHandle key,
[In]int keySize,
[In]byte[] secret,
[In]int secretSize,
[In]uint flags);
public static void CheckStatus(uint status)
{
if (status == StatusSuccess)
{
return;
}
throw new CryptographicException(status == StatusAuthTagMismatch ? "Authentication tag check failed." : StringUtil.Format("CNG error (0x{0:X8}).", status));
}
[SuppressUnmanagedCodeSecurity]
public interface ICipher
{
uint Transform(SafeKeyHandle keyHandle, nint input, int inputSize, SafeHGlobalHandle paddingInfo, byte[] iv, int ivSize, nint output, int outputSize, out int resultSize, uint flags);
}
public delegate uint CipherBytesFunc(SafeKeyHandle keyHandle, byte[] input, int inputBytesSize, [In] BCryptNative.SafeHGlobalHandle paddingInfo, byte[] IV, int IVSize, [Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 7)]byte[] output, [In]int outputSize, out int resultSize, [In]uint flags);
[StructLayout(LayoutKind.Sequential)]
public struct Pkcs1PaddingInfo
{
internal nint AlgorithmId;
}
public struct KeyLengths
{
public int MinLength;
public int MaxLength;
public int Increment;
}
public struct RsaKeyBlob
{
public int Magic;
public int BitLength;
public int PublicExponentLength;
public int ModulusLength;
public int Prime1Length;
public int Prime2Length;
}
[SuppressUnmanagedCodeSecurity]
public interface IAuthenticatedCipher
{
uint Transform(SafeKeyHandle keyHandle, nint input, int inputSize, ref AuthenticatedCipherModeInfo modeInfo, byte[] iv, int ivSize, [Out]nint output, [In]int outputSize, out int resultSize, uint flags);
}
public struct BCryptBufferDesc
{
public uint Version;
public int BufferCount;
public nint Buffers;
}
public delegate uint CipherPointerFunc(SafeKeyHandle hKey, nint input, int inputBytesSize, [In]SafeHGlobalHandle paddingInfo, byte[] IV, int IVSize, [Out]nint output, [In]int outputSize, out int resultSize, [In]uint flags);
public struct DsaKeyBlob
{
public int Magic;
public int KeyLength;
public int Count;
[MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]public byte[] Seed;
[MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]public byte[] Q;
}
public struct PqKeyBlob
{
public int Magic;
public int ParameterSetLength;
public int KeyLength;
}
public struct KeyBlobHeader
{
public uint Magic;
public int KeyLength;
}
public struct PssPaddingInfo
{
public nint AlgorithmId;
public int SaltLength;
}
[SecurityCritical]
public abstract class BCryptHandle: SafeHandle
{
protected BCryptHandle(): base(IntPtr.Zero, true)
{
}
public override bool IsInvalid
{
[SecurityCritical]get { return handle == IntPtr.Zero; }
}
}
[SecurityCritical]
public sealed class SafeAlgorithmHandle: BCryptHandle
{
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
[SecurityCritical]
[SuppressUnmanagedCodeSecurity]
protected override bool ReleaseHandle()
{
return BCryptCloseAlgorithmProvider(handle, 0) == StatusSuccess;
}
}
[SecurityCritical]
public sealed class SafeHashHandle: BCryptHandle
{
[SecurityCritical]
[SuppressUnmanagedCodeSecurity]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
protected override bool ReleaseHandle()
{
return BCryptDestroyHash(handle) == StatusSuccess;
}
}
[SecurityCritical]
public sealed class SafeSecretHandle: BCryptHandle
{
[SuppressUnmanagedCodeSecurity]
[SecurityCritical]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
protected override bool ReleaseHandle()
{
return BCryptDestroySecret(handle) == StatusSuccess;
}
}
[SecurityCritical]
public sealed class SafeKeyHandle: BCryptHandle
{
nint keyObject;
public SafeKeyHandle()
{
keyObject = IntPtr.Zero;
}
public void SetKeyObject(SafeHGlobalHandle keyObjectHandle)
{
if (keyObjectHandle == null)
{
throw new ArgumentNullException("keyObject");
}
keyObject = keyObjectHandle.DangerousGetHandle();
keyObjectHandle.SetHandleAsInvalid();
}
[SecurityCritical]
[SuppressUnmanagedCodeSecurity]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
protected override bool ReleaseHandle()
{
var released = BCryptDestroyKey(handle) == StatusSuccess;
if (released && HasKeyObject())
{
Marshal.FreeHGlobal(keyObject);
keyObject = IntPtr.Zero;
}
return released;
}
bool HasKeyObject()
{
return keyObject != IntPtr.Zero;
}
}
[SecurityCritical]
public sealed class SafeHGlobalHandle: SafeHandleZeroOrMinusOneIsInvalid
{
public SafeHGlobalHandle(nint handle) : base(true)
{
SetHandle(handle);
}
public SafeHGlobalHandle(nint handle, bool ownsHandle): base(ownsHandle)
{
SetHandle(handle);
}
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
[SecurityCritical]
[SuppressUnmanagedCodeSecurity]
protected override bool ReleaseHandle()
{
Marshal.FreeHGlobal(handle);
return true;
}
}
public struct EccKeyBlob
{
public EccMagic Magic;
public int KeySize;
public enum EccMagic: uint
{
EcdhPublicP256 = 0x314B4345,
EcdhPrivateP256 = 0x324B4345,
EcdhPublicP384 = 0x334B4345,
EcdhPrivateP384 = 0x344B4345,
EcdhPublicP521 = 0x354B4345,
EcdhPrivateP521 = 0x364B4345,
EcdsaPublicP256 = 0x31534345,
EcdsaPrivateP256 = 0x32534345,
EcdsaPublicP384 = 0x33534345,
EcdsaPrivateP384 = 0x34534345,
EcdsaPublicP521 = 0x35534345,
EcdsaPrivateP521 = 0x36534345,
}
}
[SecuritySafeCritical]
public struct AuthenticatedEncryptor: IAuthenticatedCipher
{
public uint Transform(SafeKeyHandle keyHandle, nint input, int inputSize, ref AuthenticatedCipherModeInfo modeInfo, byte[] iv, int ivSize, nint output, int outputSize, out int resultSize, uint flags)
{
return BCryptEncrypt(keyHandle, input, inputSize, ref modeInfo, iv, ivSize, output, outputSize, out resultSize, flags);
}
}
[SecuritySafeCritical]
public struct AuthenticatedDecryptor: IAuthenticatedCipher
{
public uint Transform(SafeKeyHandle keyHandle, nint input, int inputSize, ref AuthenticatedCipherModeInfo modeInfo, byte[] iv, int ivSize, nint output, int outputSize, out int resultSize, uint flags)
{
return BCryptDecrypt(keyHandle, input, inputSize, ref modeInfo, iv, ivSize, output, outputSize, out resultSize, flags);
}
}
[SecuritySafeCritical]
public struct Encryptor: ICipher
{
public uint Transform(SafeKeyHandle keyHandle, nint input, int inputSize, SafeHGlobalHandle paddingInfo, byte[] iv, int ivSize, nint output, int outputSize, out int resultSize, uint flags)
{
return BCryptEncrypt(keyHandle, input, inputSize, paddingInfo, iv, ivSize, output, outputSize, out resultSize, flags);
}
}
[SecuritySafeCritical]
public struct Decryptor: ICipher
{
public uint Transform(SafeKeyHandle keyHandle, nint input, int inputSize, SafeHGlobalHandle paddingInfo, byte[] iv, int ivSize, nint output, int outputSize, out int resultSize, uint flags)
{
return BCryptDecrypt(keyHandle, input, inputSize, paddingInfo, iv, ivSize, output, outputSize, out resultSize, flags);
}
}
public struct AuthenticatedCipherModeInfo
{
public static readonly int Size = Marshal.SizeOf(typeof(AuthenticatedCipherModeInfo));
public int StructSize;
public int InfoVersion;
public nint Nonce;
public int NonceLength;
public nint AuthData;
public int AuthDataLength;
public nint Tag;
public int TagLength;
public nint MacContext;
public int MacContextLength;
public int AadLength;
public long DataLength;
public int Flags;
}
}
}
