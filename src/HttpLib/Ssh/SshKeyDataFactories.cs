/*
 * Maps each key algorithm family to a constructor of its ISshKeyData type. SshKeyInfo stores one
 * of these methods as its factory delegate and passes itself in, so each call returns a new data
 * object bound to that SshKeyInfo.
 */
namespace HttpLib.Ssh {
	internal static class SshKeyDataFactories {
		public static ISshKeyData CreateEcdh(SshKeyInfo keyInfo)
		{
			return new SshEcdhData(keyInfo);
		}

		public static ISshKeyData CreateEcdsa(SshKeyInfo keyInfo)
		{
			return new SshEcdsaData(keyInfo);
		}

		public static ISshKeyData CreateMlDsa(SshKeyInfo keyInfo)
		{
			return new SshMlDsaData(keyInfo);
		}

		public static ISshKeyData CreateDsa(SshKeyInfo keyInfo)
		{
			return new SshDsaData(keyInfo);
		}

		public static ISshKeyData CreateRsa(SshKeyInfo keyInfo)
		{
			return new SshRsaData(keyInfo);
		}

		public static ISshKeyData CreateDh(SshKeyInfo keyInfo)
		{
			return new SshDhData(keyInfo);
		}

		public static ISshKeyData CreateMlKem(SshKeyInfo keyInfo)
		{
			return new SshMlKemData(keyInfo);
		}
	}
}
