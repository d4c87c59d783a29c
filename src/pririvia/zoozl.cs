using System;

namespace pririvia
{
	/// <summary>
	/// Operations on <see cref="snefs{T}"/> values.
	/// </summary>
	internal static class zoozl
	{
		/// <summary>
		/// Maps a present value; the result is absent when the source is absent or the map gives null.
		/// </summary>
		public static snefs<TResult> nzpfb<T, TResult>(snefs<T> source, Func<T, TResult> map)
		{
			if (map == null)
				throw new ArgumentNullException("map");
			return source.nfdht ? new snefs<TResult>(map(source.bxzeb())) : snefs<TResult>.mxgcc;
		}

		/// <summary>
		/// Keeps a present value only when it satisfies the predicate.
		/// </summary>
		public static snefs<T> omuxz<T>(snefs<T> source, Func<T, bool> predicate)
		{
			if (predicate == null)
				throw new ArgumentNullException("predicate");
			return source.nfdht && predicate(source.bxzeb()) ? source : snefs<T>.mxgcc;
		}

		/// <summary>
		/// Flattens a nested option.
		/// </summary>
		public static snefs<T> ujuae<T>(snefs<snefs<T>> source)
		{
			return source.nfdht ? source.bxzeb() : snefs<T>.mxgcc;
		}
	}
}
