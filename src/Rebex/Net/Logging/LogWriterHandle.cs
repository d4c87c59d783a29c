namespace Rebex.Net.Logging
{
	/// <summary>
	/// Identifies a log writer source registered in <see cref="LogWriterRegistry"/>.
	/// </summary>
	internal struct LogWriterHandle
	{
		private readonly int id;

		internal LogWriterHandle(int id)
		{
			this.id = id;
		}

		/// <summary>
		/// Gets the number the registry gave to the source; numbers start at 1.
		/// </summary>
		internal int Id
		{
			get
			{
				return this.id;
			}
		}
	}
}
