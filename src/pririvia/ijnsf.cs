namespace pririvia
{
	/// <summary>
	/// The services one connection's handshake uses: certificates, the certificate validator, and
	/// the state of the TLS session the handshake fills in.
	/// </summary>
	internal class ijnsf
	{
		/// <summary>
		/// Services with none set.
		/// </summary>
		public static ijnsf eqwcz
		{
			get { return new ijnsf(); }
		}

		public ijnsf()
		{
			this.xqecj = Optional<lbkas>.None;
			this.mdbnt = Optional<zcjtj>.None;
		}

		/// <summary>
		/// Certificates: the chain check and the signatures.
		/// </summary>
		public uzttb yjjtd { get; set; }

		/// <summary>
		/// Certificates for this end's own certificate.
		/// </summary>
		public eggcg zvaab { get; set; }

		/// <summary>
		/// The certificate validator.
		/// </summary>
		public ypqje hoanm { get; set; }

		/// <summary>
		/// The state of the TLS session.
		/// </summary>
		public Optional<lbkas> xqecj { get; set; }

		/// <summary>
		/// The session cache of a server.
		/// </summary>
		public Optional<zcjtj> mdbnt { get; set; }

		/// <summary>
		/// Releases the certificate services.
		/// </summary>
		public void hvltl()
		{
			if (this.zvaab != null)
			{
				this.zvaab.Dispose();
			}
		}
	}
}
