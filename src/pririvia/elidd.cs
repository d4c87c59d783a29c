#region Using directives


#endregion

namespace pririvia
{
	/// <summary>
	/// FileEncoding
	/// </summary>
	internal class elidd
	{
		private bool unicode;
		private bool ascii;

		/// <summary>
		/// Initializes a new instance of the <see cref="elidd"/> class.
		/// </summary>
		/// <param name="unicode">If set to <c>true</c> files are considered as unicode.</param>
		public elidd(bool unicode)
		{
			this.gatoo = unicode;
			this.vucat = true;
		}

		/// <summary>
		/// Determines whether files are considered as unicode.
		/// </summary>
		/// <value>
		/// <c>true</c> if files are considered as unicode; otherwise, <c>false</c>.
		/// </value>
		public bool gatoo
		{
			get
			{
				return this.unicode;
			}

			private set
			{
				this.unicode = value;
			}
		}

		/// <summary>
		/// Determines whether files are considered as ASCII.
		/// </summary>
		/// <value>
		/// <c>true</c> if files are considered as ASCII; otherwise, <c>false</c>.
		/// </value>
		public bool vucat
		{
			get
			{
				return this.ascii;
			}

			private set
			{
				this.ascii = value;
			}
		}

		/// <summary>
		/// Returns a new instance of the <see cref="pririvia.elidd"/> class with a modified parameter.
		/// If no change is needed, the original object instance is returned.
		/// </summary>
		/// <param name="unicode">Files are considered as unicode.</param>
		/// <returns>A new instance of the <see cref="pririvia.elidd"/> class or the original instance.</returns>
		public elidd lwtoa(bool unicode)
		{
			if (this.gatoo != unicode)
				return new elidd(unicode) { vucat = this.vucat };

			return this;
		}

		/// <summary>
		/// Returns a new instance of the <see cref="pririvia.elidd"/> class with a modified parameter.
		/// If no change is needed, the original object instance is returned.
		/// </summary>
		/// <param name="ascii">Files are considered as ASCII.</param>
		/// <returns>A new instance of the <see cref="pririvia.elidd"/> class or the original instance.</returns>
		public elidd hinzc(bool ascii)
		{
			if (this.vucat != ascii)
				return new elidd(this.gatoo) { vucat = ascii };

			return this;
		}
	}
}
