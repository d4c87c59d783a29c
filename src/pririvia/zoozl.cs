using System;

namespace pririvia
{
	/// <summary>
	/// Operations on <see cref="Optional{T}"/> values.
	/// </summary>
	internal static class zoozl
	{
		/// <summary>
		/// Maps a present value; the result is absent when the source is absent or the map gives null.
		/// </summary>
		public static Optional<TResult> nzpfb<T, TResult>(Optional<T> source, Func<T, TResult> map)
		{
			if (map == null)
				throw new ArgumentNullException("map");
			return source.HasValue ? new Optional<TResult>(map(source.GetValue())) : Optional<TResult>.None;
		}

		/// <summary>
		/// Keeps a present value only when it satisfies the predicate.
		/// </summary>
		public static Optional<T> omuxz<T>(Optional<T> source, Func<T, bool> predicate)
		{
			if (predicate == null)
				throw new ArgumentNullException("predicate");
			return source.HasValue && predicate(source.GetValue()) ? source : Optional<T>.None;
		}

		/// <summary>
		/// Flattens a nested option.
		/// </summary>
		public static Optional<T> ujuae<T>(Optional<Optional<T>> source)
		{
			return source.HasValue ? source.GetValue() : Optional<T>.None;
		}
	}
}
