namespace pririvia
{
	/// <summary>
	/// A channel that wraps another and can hand out the service of a given interface from
	/// itself or from the channels below it.
	/// </summary>
	internal interface qnova
	{
		/// <summary>
		/// Returns the object in the channel chain that implements TInterface, or null.
		/// </summary>
		TInterface scfau<TInterface>() where TInterface : class;
	}
}
