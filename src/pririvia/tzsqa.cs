namespace pririvia
{
	internal static class tzsqa
	{
		/// <summary>
		/// Tells whether the value lies between the lower and the upper bound, both included.
		/// </summary>
		public static bool ktvlz(int value, int lowerBound, int upperBound)
		{
			return value >= lowerBound && value <= upperBound;
		}
	}
}
