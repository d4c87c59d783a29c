/*
 * Holds a single feature switch that is always true.
 */
namespace HttpLib.Internal
{
	internal static class PlatformFeatures
	{
		public static readonly bool IsEnabled = true;
	}
}
