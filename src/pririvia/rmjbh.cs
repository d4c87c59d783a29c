namespace pririvia
{
	/// <summary>
	/// The outcome of a handshake step: the state to go to.
	/// </summary>
	internal class rmjbh
	{
		private readonly nzyoa target;

		public rmjbh(nzyoa target)
		{
			if (target == null)
			{
				throw new System.ArgumentNullException("target");
			}
			this.target = target;
		}

		/// <summary>
		/// The state to go to.
		/// </summary>
		public nzyoa xnsdv
		{
			get { return this.target; }
		}
	}
}
