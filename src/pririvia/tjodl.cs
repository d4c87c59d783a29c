using System;

namespace pririvia
{
	/// <summary>
	/// Marks a type that works only on the named platform, e.g. "windows".
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method, Inherited = false)]
	internal sealed class tjodl : Attribute
	{
		private readonly string platformName;

		public tjodl(string platformName)
		{
			this.platformName = platformName;
		}
	}
}
