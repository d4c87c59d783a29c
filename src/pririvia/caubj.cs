namespace pririvia
{
	/// <summary>
	/// Process-wide switches of the TLS and buffer code; TlsParameters sets some of them by name.
	/// </summary>
	internal static class caubj
	{
		/// <summary>
		/// Clear arrays and secrets when they are returned or disposed.
		/// </summary>
		public static bool ycrza = true;

		/// <summary>
		/// Return pooled buffers to the shared pool.
		/// </summary>
		public static bool hunqx = true;

		/// <summary>
		/// Return extension collections to their pool.
		/// </summary>
		public static bool kgqjd = true;

		/// <summary>
		/// Use the pooled memory buffer factory.
		/// </summary>
		public static bool omofe = true;

		/// <summary>
		/// Use the TLS 1.3 middlebox compatibility mode.
		/// </summary>
		public static bool nlkvj = true;

		/// <summary>
		/// Receive through a blocking socket channel where one is available.
		/// </summary>
		public static bool wiadw;

		/// <summary>
		/// The task-based core option.
		/// </summary>
		public static bool bleeq;

		/// <summary>
		/// The simple data-flow channel option.
		/// </summary>
		public static bool lfihq;
	}
}
