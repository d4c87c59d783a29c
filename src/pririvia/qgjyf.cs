/*
 * Builds the stages of a TLS 1.3 key schedule, each one a new KeyScheduleResult: early-data
 * secrets from a PSK, handshake secrets with an optional key share, application secrets, the
 * resumption secret, and one-sided key updates. A new stage derives a salt from the previous fpvfw
 * secret and extracts a new base secret. It then expands client and server traffic secrets with
 * stage labels, and CreateKeySchedule turns those into keys, IVs and role-specific transforms.
 * yhvne requires an Application result, orauu a HandshakeLimited or Handshake one, and iyazq one
 * of each. dhcdb, tjtoq and mgrmi only read the previous fpvfw. The two providers are the only
 * state the stages share.
 */
using System;
using System.Diagnostics;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Security.Cryptography;
using pririvia;

namespace pririvia
{
	
	
	internal sealed class qgjyf : ttztn, IDisposable
	{
		
		
		/// <summary>
		/// Both providers are required. They are used by every later stage: one builds the
		/// key-share deriver, the other gives key and IV lengths and the AEAD transforms.
		/// </summary>
		public qgjyf(axgcx handshakeSecretDeriverProvider, vgxlw tlsAeadTransformProvider) : base()
		{
			if (handshakeSecretDeriverProvider == null)
			{
				throw new ArgumentNullException("handshakeSecretDeriverProvider");
			}
			if (tlsAeadTransformProvider == null)
			{
				throw new ArgumentNullException("tlsAeadTransformProvider");
			}
			this.handshakeSecretDeriverProvider = handshakeSecretDeriverProvider;
			this.aeadTransformProvider = tlsAeadTransformProvider;
		}
		
		
		/// <summary>
		/// Builds the EarlyData stage. role must not be the enum default and psk.kvopw must be
		/// true. The result has no transforms and a default cipher suite. Only the early,
		/// client-early-traffic and early-exporter slots of rqadu are filled.
		/// </summary>
		public KeyScheduleResult vkyvn(ConnectionEnd role, fpvae psk, retps hashService, rbyea trafficState = null)
		{
			if (role == default(ConnectionEnd))
			{
				throw new ArgumentException("role");
			}
			if (!psk.kvopw)
			{
				throw new ArgumentException("psk");
			}
			if (hashService == null)
			{
				throw new ArgumentNullException("hashService");
			}
			rzpls hashLength = hashService.yzutt;
			yklat salt = yklat.rnzas(hashService.dmcyi);
			// An empty hnfdr is replaced by the cached zero-filled buffer from wcoaq, whose length
			// is the hash length, e.g. 48 bytes for a 48-byte hash.
			fpvae effectivePsk = psk.hnfdr.IsEmpty ? new fpvae(hashService.dmcyi.wcoaq()) : psk;
			vhdvp earlySecret = new vhdvp(nhizn.ezdhc((ArraySlice<byte>)salt, effectivePsk, (int)hashLength, hashService.dmcyi), hashLength);
			// Both secrets come from earlySecret but use different labels and contexts: the
			// traffic secret uses hashService.oydnr, the exporter below uses yhlkm.
			slzdx clientEarlyTrafficSecret = new slzdx(czfez.czdqm((ivwhy)earlySecret, mhqsw.tfzkq, hashService.oydnr, hashService.dmcyi), hashLength);
			ktknm earlyExporterSecret = new ktknm(czfez.czdqm((ivwhy)earlySecret, mhqsw.cgift, hashService.yhlkm, hashService.dmcyi), hashLength);
			rqadu secrets = new rqadu(earlySecret, clientEarlyTrafficSecret, default(dchbc), earlyExporterSecret, default(eosff));
			// trafficState is passed through unchanged and may be null, since the parameter
			// defaults to null.
			return new otoyy(role, KeyScheduleType.EarlyData, Optional<IWriteIVSetter>.None, Optional<IReadIVSetter>.None, secrets, hashService.dmcyi, default(StandardCipherSuite), trafficState).lzver();
		}
		
		
		/// <summary>
		/// Adds the resumption secret to an Application stage. It is derived from fpvfw with label
		/// mfguq and context oydnr, and stored in the last rqadu slot. Every other slot, both
		/// transforms, the suite and the traffic state are copied from the input.
		/// </summary>
		public KeyScheduleResult yhvne(KeyScheduleResult lastKeyScheduleResult, retps hashService)
		{
			ValidateArguments(lastKeyScheduleResult, hashService);
			if (lastKeyScheduleResult.krmps != KeyScheduleType.Application)
			{
				throw new ArgumentException("lastKeyScheduleResult");
			}
			rqadu secrets = lastKeyScheduleResult.gjwzy;
			eosff resumptionSecret = new eosff(czfez.czdqm((ivwhy)secrets.fpvfw, mhqsw.mfguq, hashService.oydnr, hashService.dmcyi), hashService.yzutt);
			rqadu updatedSecrets = new rqadu(secrets.fpvfw, secrets.suijr, secrets.opuvg, secrets.ypqon, resumptionSecret);
			return new otoyy(lastKeyScheduleResult.oxkck, KeyScheduleType.Application, lastKeyScheduleResult.zkklu, lastKeyScheduleResult.gmmob, updatedSecrets, lastKeyScheduleResult.umuex, lastKeyScheduleResult.ijuub, lastKeyScheduleResult.mnvef).lzver();
		}
		
		
		/// <summary>
		/// HandshakeLimited variant: CreateKeySchedule parks the server's decryptor or the client's
		/// encryptor in a pending slot instead of making it active.
		/// </summary>
		public KeyScheduleResult dhcdb(KeyScheduleResult lastKeyScheduleResult, retps hashService, Optional<PrivatePublicServerKeyPair> keyShare, NamedGroup? keyExchangeInfo, StandardCipherSuite cipherSuite)
		{
			return this.DeriveHandshakeSecrets(lastKeyScheduleResult, hashService, keyShare, keyExchangeInfo, cipherSuite, KeyScheduleType.HandshakeLimited);
		}
		
		
		/// <summary>
		/// Same derivation as dhcdb, but both transforms are active at once.
		/// </summary>
		public KeyScheduleResult tjtoq(KeyScheduleResult lastKeyScheduleResult, retps hashService, Optional<PrivatePublicServerKeyPair> keyShare, NamedGroup? keyExchangeInfo, StandardCipherSuite cipherSuite)
		{
			return this.DeriveHandshakeSecrets(lastKeyScheduleResult, hashService, keyShare, keyExchangeInfo, cipherSuite, KeyScheduleType.Handshake);
		}
		
		
		/// <summary>
		/// Merges a botwi Handshake stage with its Application stage into a
		/// HandshakeWithAppSecretsEncryptor result. The first transform slot comes from the
		/// application stage and the second from the handshake stage. Secrets, hash, suite and
		/// traffic state come from the handshake stage. The whole application result is kept so
		/// sukjw can return it.
		/// </summary>
		public KeyScheduleResult iyazq(KeyScheduleResult handshakeSecrets, KeyScheduleResult appSecrets)
		{
			if (handshakeSecrets == null)
			{
				throw new ArgumentNullException("handshakeSecrets");
			}
			if (appSecrets == null)
			{
				throw new ArgumentNullException("appSecrets");
			}
			if (handshakeSecrets.krmps != KeyScheduleType.Handshake || handshakeSecrets.oxkck != ConnectionEnd.botwi)
			{
				throw new ArgumentException("handshakeSecrets");
			}
			if (appSecrets.krmps != KeyScheduleType.Application || appSecrets.oxkck != ConnectionEnd.botwi)
			{
				throw new ArgumentException("appSecrets");
			}
			ConnectionEnd role = handshakeSecrets.oxkck;
			Optional<IWriteIVSetter> decryptor = appSecrets.zkklu;
			Optional<IReadIVSetter> encryptor = handshakeSecrets.gmmob;
			Optional<IWriteIVSetter> pendingDecryptor = Optional<IWriteIVSetter>.None;
			Optional<IReadIVSetter> pendingEncryptor = Optional<IReadIVSetter>.None;
			rqadu secrets = handshakeSecrets.gjwzy;
			HashingAlgorithmId hashAlgorithm = handshakeSecrets.umuex;
			StandardCipherSuite cipherSuite = handshakeSecrets.ijuub;
			Optional<KeyScheduleResult> appSecretsEncryptor = (Optional<KeyScheduleResult>)appSecrets;
			rbyea trafficState = handshakeSecrets.mnvef;
			// The application stage's pmcuv counter goes in as the middle argument of edwdb; the
			// other two arguments are null.
			ulong? appCounter = new ulong?(appSecrets.mnvef.pmcuv);
			otoyy result = new otoyy(role, KeyScheduleType.HandshakeWithAppSecretsEncryptor, decryptor, encryptor, pendingDecryptor, pendingEncryptor, secrets, hashAlgorithm, cipherSuite, appSecretsEncryptor, trafficState.edwdb(default(ulong?), appCounter, default(ulong?)), default(ArraySlice<byte>?));
			// This builder finishes with yifvl, where the others call lzver.
			result.yifvl();
			return result;
		}
		
		
		/// <summary>
		/// Promotes a HandshakeLimited stage to Handshake; a Handshake input is returned as the
		/// same instance. A server (txvgr) pairs haoto with its existing gmmob, a client pairs
		/// zkklu with fuwct, so the transform CreateKeySchedule held back for each role becomes
		/// active. Exporter and resumption slots are cleared, and the traffic state passes through
		/// xdnae.
		/// </summary>
		public KeyScheduleResult orauu(KeyScheduleResult lastKeyScheduleResult)
		{
			if (lastKeyScheduleResult == null)
			{
				throw new ArgumentNullException("lastKeyScheduleResult");
			}
			if (lastKeyScheduleResult.krmps != KeyScheduleType.HandshakeLimited && lastKeyScheduleResult.krmps != KeyScheduleType.Handshake)
			{
				throw new ArgumentException("lastKeyScheduleResult");
			}
			if (lastKeyScheduleResult.krmps == KeyScheduleType.Handshake)
			{
				return lastKeyScheduleResult;
			}
			bool isServer = lastKeyScheduleResult.oxkck == ConnectionEnd.txvgr;
			rqadu secrets = lastKeyScheduleResult.gjwzy;
			return new otoyy(lastKeyScheduleResult.oxkck, KeyScheduleType.Handshake, isServer ? lastKeyScheduleResult.haoto : lastKeyScheduleResult.zkklu, isServer ? lastKeyScheduleResult.gmmob : lastKeyScheduleResult.fuwct, new rqadu(secrets.fpvfw, secrets.suijr, secrets.opuvg, default(ktknm), default(eosff)), lastKeyScheduleResult.umuex, lastKeyScheduleResult.ijuub, lastKeyScheduleResult.mnvef.xdnae()).lzver();
		}
		
		
		/// <summary>
		/// Application stage. The salt comes from the previous fpvfw, and the base secret is
		/// extracted from that salt and the zero buffer, so no new key material enters. Traffic
		/// secrets use labels kplxo and xfqwd, and the suite comes from the previous result. The
		/// input's type is not checked.
		/// </summary>
		public KeyScheduleResult mgrmi(KeyScheduleResult lastKeyScheduleResult, retps hashService)
		{
			ValidateArguments(lastKeyScheduleResult, hashService);
			yklat salt = DeriveNextSalt(lastKeyScheduleResult.gjwzy.fpvfw, hashService);
			vhdvp masterSecret = new vhdvp(nhizn.ezdhc((ArraySlice<byte>)salt, new fpvae(hashService.dmcyi.wcoaq()), (int)hashService.yzutt, hashService.dmcyi), hashService.yzutt);
			return this.DeriveTrafficSecrets(lastKeyScheduleResult, KeyScheduleType.Application, hashService, lastKeyScheduleResult.ijuub, masterSecret, mhqsw.kplxo, mhqsw.xfqwd, default(ArraySlice<byte>?));
		}
		
		
		/// <summary>
		/// Key update. Client and server traffic secrets are each re-expanded with label outbm,
		/// then fresh keys, IVs and transforms are built. fpvfw is unchanged and the type is
		/// Application. nnrdw and vwspn each keep only one half.
		/// </summary>
		public KeyScheduleResult pbujs(KeyScheduleResult lastKeyScheduleResult)
		{
			rqadu secrets = lastKeyScheduleResult.gjwzy;
			slzdx clientSecret = UpdateClientSecret(secrets.suijr, lastKeyScheduleResult.umuex);
			dchbc serverSecret = UpdateServerSecret(secrets.opuvg, lastKeyScheduleResult.umuex);
			return this.CreateKeySchedule(lastKeyScheduleResult, KeyScheduleType.Application, lastKeyScheduleResult.ijuub, secrets.fpvfw, clientSecret, serverSecret, default(ArraySlice<byte>?));
		}
		
		
		/// <summary>
		/// Updates only the client side. The result takes the first transform slot and the client
		/// secret from the pbujs output; the second slot, the server secret and the other slots
		/// stay from current. The traffic state goes through mlkea.
		/// </summary>
		public KeyScheduleResult nnrdw(KeyScheduleResult current)
		{
			KeyScheduleResult updated = this.pbujs(current);
			KeyScheduleResult result = new otoyy(updated.oxkck, updated.krmps, updated.zkklu, current.gmmob, Optional<IWriteIVSetter>.None, Optional<IReadIVSetter>.None, new rqadu(current.gjwzy.fpvfw, updated.gjwzy.suijr, current.gjwzy.opuvg, current.gjwzy.ypqon, current.gjwzy.bqvvp), current.umuex, current.ijuub, (Optional<KeyScheduleResult>)(KeyScheduleResult)null, current.mnvef.mlkea(), default(ArraySlice<byte>?)).lzver();
			// cgogt runs on the result whose gmmob was kept and yifvl on the one whose zkklu was
			// kept; vwspn does the mirror image.
			current.cgogt();
			updated.yifvl();
			return result;
		}
		
		
		/// <summary>
		/// Mirror of nnrdw for the server side. It keeps current's first slot and client secret,
		/// takes the second slot and server secret from the update, and passes the traffic state
		/// through wzner.
		/// </summary>
		public KeyScheduleResult vwspn(KeyScheduleResult current)
		{
			KeyScheduleResult updated = this.pbujs(current);
			KeyScheduleResult result = new otoyy(updated.oxkck, updated.krmps, current.zkklu, updated.gmmob, Optional<IWriteIVSetter>.None, Optional<IReadIVSetter>.None, new rqadu(current.gjwzy.fpvfw, current.gjwzy.suijr, updated.gjwzy.opuvg, current.gjwzy.ypqon, current.gjwzy.bqvvp), current.umuex, current.ijuub, (Optional<KeyScheduleResult>)(KeyScheduleResult)null, current.mnvef.wzner(), default(ArraySlice<byte>?)).lzver();
			current.yifvl();
			updated.cgogt();
			return result;
		}
		
		
		/// <summary>
		/// Returns the Application result that iyazq stored. It throws unless the input is
		/// HandshakeWithAppSecretsEncryptor and holds a non-empty stored Application result.
		/// </summary>
		public KeyScheduleResult sukjw(KeyScheduleResult handshakeSecretsWithAppSecretsEncryptor)
		{
			if (handshakeSecretsWithAppSecretsEncryptor == null)
			{
				throw new ArgumentNullException("handshakeSecretsWithAppSecretsEncryptor");
			}
			if (handshakeSecretsWithAppSecretsEncryptor.krmps != KeyScheduleType.HandshakeWithAppSecretsEncryptor || handshakeSecretsWithAppSecretsEncryptor.ecfwz.IsEmpty || handshakeSecretsWithAppSecretsEncryptor.ecfwz.GetValue().krmps != KeyScheduleType.Application)
			{
				throw new ArgumentException("handshakeSecretsWithAppSecretsEncryptor");
			}
			return handshakeSecretsWithAppSecretsEncryptor.ecfwz.GetValue();
		}
		
		
		/// <summary>
		/// Only sets the flag, and repeated calls do nothing; the providers are not disposed here.
		/// </summary>
		public void Dispose()
		{
			if (this.disposed)
			{
				return;
			}
			this.disposed = true;
		}
		
		
		/// <summary>
		/// Because of the Conditional attribute, calls to this method exist only in DEBUG builds.
		/// </summary>
		[Conditional("DEBUG")]
		private void CheckDisposed()
		{
			if (this.disposed)
			{
				ThrowHelper.ThrowObjectDisposed(base.GetType());
			}
		}
		
		
		/// <summary>
		/// Passed as KeyDerivationFunction to the key-share deriver in DeriveSharedSecret.
		/// </summary>
		private const string HmacKeyDerivationFunction = "HMAC";
		
		
		/// <summary>
		/// Both update helpers use label outbm, an empty context and an output length equal to the
		/// hash length, e.g. 32 bytes for a 32-byte hash.
		/// </summary>
		private static slzdx UpdateClientSecret(slzdx secret, HashingAlgorithmId hashAlgorithm)
		{
			rzpls hashLength = rnazv.yknkl(hashAlgorithm);
			return new slzdx(czfez.tmwyj((ivwhy)secret, mhqsw.outbm, new tzupz(ArraySlice<byte>.Empty), (int)hashLength, hashAlgorithm), hashLength);
		}
		
		
		private static dchbc UpdateServerSecret(dchbc secret, HashingAlgorithmId hashAlgorithm)
		{
			rzpls hashLength = rnazv.yknkl(hashAlgorithm);
			return new dchbc(czfez.tmwyj((ivwhy)secret, mhqsw.outbm, new tzupz(ArraySlice<byte>.Empty), (int)hashLength, hashAlgorithm), hashLength);
		}
		
		
		private static void ValidateArguments(KeyScheduleResult lastKeyScheduleResult, retps hashService)
		{
			if (lastKeyScheduleResult == null)
			{
				throw new ArgumentNullException("lastKeyScheduleResult");
			}
			if (hashService == null)
			{
				throw new ArgumentNullException("hashService");
			}
		}
		
		
		/// <summary>
		/// The salt comes from the previous fpvfw. With a key share, the deriver combines the share
		/// with the salt and returns the raw shared secret through the out parameter. Without one,
		/// the salt is extracted against the zero buffer and sharedSecret stays null. Traffic
		/// labels are qmsye and quqdk.
		/// </summary>
		private KeyScheduleResult DeriveHandshakeSecrets(KeyScheduleResult lastKeyScheduleResult, retps hashService, Optional<PrivatePublicServerKeyPair> keyShare, NamedGroup? keyExchangeInfo, StandardCipherSuite cipherSuite, KeyScheduleType keyScheduleType)
		{
			ValidateArguments(lastKeyScheduleResult, hashService);
			yklat salt = DeriveNextSalt(lastKeyScheduleResult.gjwzy.fpvfw, hashService);
			ConnectionEnd role = lastKeyScheduleResult.oxkck;
			ArraySlice<byte>? sharedSecret = default(ArraySlice<byte>?);
			ivwhy handshakeSecret = keyShare.HasValue ? this.DeriveSharedSecret(role, hashService, keyShare.GetValue(), salt, out sharedSecret) : ExtractWithoutKeyShare(hashService, salt);
			vhdvp secret = new vhdvp((szrfj)handshakeSecret, hashService.yzutt);
			return this.DeriveTrafficSecrets(lastKeyScheduleResult, keyScheduleType, hashService, cipherSuite, secret, mhqsw.qmsye, mhqsw.quqdk, sharedSecret);
		}
		
		
		/// <summary>
		/// Client and server secrets come from the same base secret and the same oydnr context, and
		/// differ only by label.
		/// </summary>
		private KeyScheduleResult DeriveTrafficSecrets(KeyScheduleResult lastKeyScheduleResult, KeyScheduleType keyScheduleType, retps hashService, StandardCipherSuite cipherSuite, vhdvp secret, KeyScheduleLabel clientLabel, KeyScheduleLabel serverLabel, ArraySlice<byte>? sharedSecret = null)
		{
			rzpls hashLength = hashService.yzutt;
			slzdx clientSecret = new slzdx(czfez.czdqm((ivwhy)secret, clientLabel, hashService.oydnr, hashService.dmcyi), hashLength);
			dchbc serverSecret = new dchbc(czfez.czdqm((ivwhy)secret, serverLabel, hashService.oydnr, hashService.dmcyi), hashLength);
			return this.CreateKeySchedule(lastKeyScheduleResult, keyScheduleType, cipherSuite, secret, clientSecret, serverSecret, sharedSecret);
		}
		
		
		private KeyScheduleResult CreateKeySchedule(KeyScheduleResult lastKeyScheduleResult, KeyScheduleType keyScheduleType, StandardCipherSuite cipherSuite, vhdvp secret, slzdx clientSecret, dchbc serverSecret, ArraySlice<byte>? sharedSecret = null)
		{
			// Key and IV lengths depend only on the suite. For example, if hmqdg gives 16 and
			// yfnut gives 12, each side expands a 16-byte key and a 12-byte IV from its own
			// traffic secret.
			tzwar keyLength = this.aeadTransformProvider.hmqdg(cipherSuite);
			// Keys and IVs are expanded with the previous result's umuex, not hashService.
			HashingAlgorithmId hashAlgorithm = lastKeyScheduleResult.umuex;
			nuyfi clientKey = this.DeriveClientKey(clientSecret, keyLength, hashAlgorithm);
			cjfch ivLength = this.aeadTransformProvider.yfnut(cipherSuite);
			cuusc clientIv = DeriveClientIv(clientSecret, ivLength, hashAlgorithm);
			tkpic serverKey = DeriveServerKey(serverSecret, keyLength, hashAlgorithm);
			IV serverIv = DeriveServerIv(serverSecret, ivLength, hashAlgorithm);
			ConnectionEnd role = lastKeyScheduleResult.oxkck;
			bool isServer = role == ConnectionEnd.txvgr;
			// A server decrypts with the client's key and IV and encrypts with its own; a client
			// does the reverse.
			IWriteIVSetter decryptor = isServer ? CreateClientDecryptor(this.aeadTransformProvider, cipherSuite, clientKey, clientIv) : CreateServerDecryptor(this.aeadTransformProvider, cipherSuite, serverKey, serverIv);
			IReadIVSetter encryptor = isServer ? CreateServerEncryptor(this.aeadTransformProvider, cipherSuite, serverKey, serverIv) : CreateClientEncryptor(this.aeadTransformProvider, cipherSuite, clientKey, clientIv);
			// For HandshakeLimited, the server's decryptor and the client's encryptor go to the
			// pending slots and their active slots stay empty until orauu moves them.
			bool deferDecryptor = isServer && keyScheduleType == KeyScheduleType.HandshakeLimited;
			bool deferEncryptor = !isServer && keyScheduleType == KeyScheduleType.HandshakeLimited;
			rqadu previousSecrets = lastKeyScheduleResult.gjwzy;
			// The previous exporter and resumption slots carry over. edwdb(0, 0, null) starts the
			// first two traffic counters at zero for the new keys.
			return new otoyy(role, keyScheduleType, deferDecryptor ? Optional<IWriteIVSetter>.None : SafeAccessorFactory.fjyaq<IWriteIVSetter>(decryptor), deferEncryptor ? Optional<IReadIVSetter>.None : SafeAccessorFactory.fjyaq<IReadIVSetter>(encryptor), deferDecryptor ? SafeAccessorFactory.fjyaq<IWriteIVSetter>(decryptor) : Optional<IWriteIVSetter>.None, deferEncryptor ? SafeAccessorFactory.fjyaq<IReadIVSetter>(encryptor) : Optional<IReadIVSetter>.None, new rqadu(secret, clientSecret, serverSecret, previousSecrets.ypqon, previousSecrets.bqvvp), hashAlgorithm, cipherSuite, (Optional<KeyScheduleResult>)(KeyScheduleResult)null, lastKeyScheduleResult.mnvef.edwdb(new ulong?(0UL), new ulong?(0UL), default(ulong?)), sharedSecret).lzver();
		}
		
		
		/// <summary>
		/// Each Create helper asks the provider for a transform keyed with the given key, then sets
		/// the IV. The distinct key and IV types keep a server key from being paired with a client
		/// IV.
		/// </summary>
		private static IReadIVSetter CreateServerEncryptor(tsgbu provider, StandardCipherSuite cipherSuite, tkpic key, IV iv)
		{
			IReadIVSetter encryptor = provider.dwxqq(cipherSuite, key);
			encryptor.glbro(iv);
			return encryptor;
		}
		
		
		private static IReadIVSetter CreateClientEncryptor(jdxon provider, StandardCipherSuite cipherSuite, nuyfi key, cuusc iv)
		{
			IReadIVSetter encryptor = provider.emrck(cipherSuite, key);
			encryptor.jjroq(iv);
			return encryptor;
		}
		
		
		private static IWriteIVSetter CreateServerDecryptor(kffaj provider, StandardCipherSuite cipherSuite, tkpic key, IV iv)
		{
			IWriteIVSetter decryptor = provider.vpzwn(cipherSuite, key);
			decryptor.nhcgg(iv);
			return decryptor;
		}
		
		
		private static IWriteIVSetter CreateClientDecryptor(bdihi provider, StandardCipherSuite cipherSuite, nuyfi key, cuusc iv)
		{
			IWriteIVSetter decryptor = provider.udkbx(cipherSuite, key);
			decryptor.ntdoi(iv);
			return decryptor;
		}
		
		
		private static IV DeriveServerIv(dchbc secret, cjfch ivLength, HashingAlgorithmId hashAlgorithm)
		{
			return new IV(DeriveIv((ivwhy)secret, hashAlgorithm, ivLength), ivLength);
		}
		
		
		private static cuusc DeriveClientIv(slzdx secret, cjfch ivLength, HashingAlgorithmId hashAlgorithm)
		{
			return new cuusc(DeriveIv((ivwhy)secret, hashAlgorithm, ivLength), ivLength);
		}
		
		
		private static tkpic DeriveServerKey(dchbc secret, tzwar keyLength, HashingAlgorithmId hashAlgorithm)
		{
			return new tkpic(DeriveKey((ivwhy)secret, hashAlgorithm, keyLength), keyLength);
		}
		
		
		private nuyfi DeriveClientKey(slzdx secret, tzwar keyLength, HashingAlgorithmId hashAlgorithm)
		{
			return new nuyfi(DeriveKey((ivwhy)secret, hashAlgorithm, keyLength), keyLength);
		}
		
		
		/// <summary>
		/// Keys and IVs use labels nwuqn and lajrq with an empty context. The IV length is an int
		/// cast, the key length comes from lshqa.
		/// </summary>
		private static ArraySlice<byte> DeriveIv(ivwhy secret, HashingAlgorithmId hashAlgorithm, cjfch ivLength)
		{
			return (ArraySlice<byte>)czfez.tmwyj(secret, mhqsw.nwuqn, new tzupz(ArraySlice<byte>.Empty), (int)ivLength, hashAlgorithm);
		}
		
		
		private static ArraySlice<byte> DeriveKey(ivwhy secret, HashingAlgorithmId hashAlgorithm, tzwar keyLength)
		{
			return (ArraySlice<byte>)czfez.tmwyj(secret, mhqsw.lajrq, new tzupz(ArraySlice<byte>.Empty), keyLength.lshqa, hashAlgorithm);
		}
		
		
		/// <summary>
		/// Uses label eyqyf with the yhlkm context at hash length; this runs before each new base
		/// secret is extracted.
		/// </summary>
		private static yklat DeriveNextSalt(vhdvp secret, retps hashService)
		{
			return new yklat(czfez.czdqm((ivwhy)secret, mhqsw.eyqyf, hashService.yhlkm, hashService.dmcyi), hashService.yzutt);
		}
		
		
		private static ivwhy ExtractWithoutKeyShare(retps hashService, yklat salt)
		{
			return (ivwhy)nhizn.ezdhc((ArraySlice<byte>)salt, new fpvae(hashService.dmcyi.wcoaq()), (int)hashService.yzutt, hashService.dmcyi);
		}
		
		
		/// <summary>
		/// A fresh deriver is made for the role and key share, used for one cymic call, then
		/// disposed. The salt bytes are copied into a new array to serve as the HMAC key.
		/// </summary>
		private ivwhy DeriveSharedSecret(ConnectionEnd role, retps hashService, PrivatePublicServerKeyPair keyShare, yklat salt, out ArraySlice<byte>? sharedSecret)
		{
			ivwhy secret;
			using (xvrmk deriver = this.handshakeSecretDeriverProvider.drtiy(role, keyShare))
			{
				secret = deriver.cymic(keyShare.PublicKey, new KeyDerivationParameters
				{
					HashAlgorithm = hashService.dmcyi,
					HmacKey = salt.rozsl.ToArray(),
					KeyDerivationFunction = HmacKeyDerivationFunction
				}, out sharedSecret);
			}
			return secret;
		}
		
		
		/// <summary>
		/// Builds the per-call key-share deriver used in DeriveSharedSecret.
		/// </summary>
		private readonly axgcx handshakeSecretDeriverProvider;
		
		
		/// <summary>
		/// Supplies key and IV lengths and the four kinds of AEAD transform for a cipher suite.
		/// </summary>
		private readonly vgxlw aeadTransformProvider;
		
		
		private bool disposed;
	}
}
