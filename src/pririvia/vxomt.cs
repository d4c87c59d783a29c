/*
 * Wraps sequences in lazy steps that put one item in front or behind, cast, map or run an action
 * on each item, and adds an eager loop that runs an action over every item. The public methods
 * check their arguments and hand the loop to a private iterator, so a null argument throws at the
 * call and not at first enumeration. The cast and map methods are iterators themselves, so their
 * checks wait until enumeration starts. The logging methods reuse the action step, so nothing is
 * logged until the result is enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rebex;

namespace pririvia
{
	/// <summary>
	/// Provides helper LINQ extensions.
	/// </summary>
	internal static class vxomt
	{
		#region General LINQ extensions

		public static IEnumerable<T> ibyvc<T>(this IEnumerable<T> values, T newItem)
		{
			if (values == null)
			{
				throw new ArgumentNullException("values");
			}
			// Checking here and then delegating keeps the null check eager; inside an iterator it
			// would run only on the first MoveNext.
			return PrependIterator(values, newItem);
		}

		public static IEnumerable<TReturn> phoyp<TReturn>(this IEnumerable source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			// The foreach casts each element to TReturn, so an element of another type throws
			// InvalidCastException only when it is reached.
			foreach (TReturn i in source)
			{
				yield return i;
			}
		}

		public static IEnumerable<T> zkbpq<T>(this IEnumerable<T> first, T last)
		{
			if (first == null)
			{
				throw new ArgumentNullException("first");
			}
			return AppendIterator(first, last);
		}

		/// <summary>
		/// Logs items before it yield item for subsequent processing.
		/// </summary>
		/// <typeparam name="T">Type.</typeparam>
		/// <param name="source">Source.</param>
		/// <param name="logWriter">Log writer.</param>
		/// <returns>Source enumerable.</returns>
		public static IEnumerable<T> cpkbt<T>(this IEnumerable<T> source, ILogWriter logWriter)
		{
			return bfswd(source, logWriter, string.Empty);
		}

		/// <summary>
		/// Logs items before it yield item for subsequent processing.
		/// </summary>
		/// <typeparam name="T">Type.</typeparam>
		/// <param name="source">Source.</param>
		/// <param name="logWriter">Log writer.</param>
		/// <param name="prefix">Prefix.</param>
		/// <returns>Source enumerable.</returns>
		public static IEnumerable<T> bfswd<T>(this IEnumerable<T> source, ILogWriter logWriter, string prefix)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (logWriter == null)
			{
				throw new ArgumentNullException("logWriter");
			}

			prefix = prefix ?? string.Empty;
			// Each item is written at Info level as the prefix plus its text; a null item writes
			// the prefix alone, and every new enumeration writes all the items again.
			return axwuh(source, item => logWriter.Write(LogLevel.Info, typeof(vxomt), -1, "LINQEXTENSIONS",

				prefix + (item != null ? item.ToString() : null)));
		}

		public static void bsepc<TSource>(this IEnumerable<TSource> source, Action<TSource> action)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			ForEachCore(source, action);
		}

		public static IEnumerable<TSource> axwuh<TSource>(this IEnumerable<TSource> source, Action<TSource> action)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			return DoIterator(source, action);
		}

		public static IEnumerable<TReturn> zcjxt<TSource, TReturn>(this IEnumerable<TSource> source, Func<TSource, TReturn> sourceItemToReturnFunction)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			if (sourceItemToReturnFunction == null)
			{
				throw new ArgumentNullException("sourceItemToReturnFunction");
			}
			foreach (TSource ii in source)
			{
				yield return sourceItemToReturnFunction(ii);
			}
		}

		private static IEnumerable<T> AppendIterator<T>(IEnumerable<T> first, T last)
		{
			foreach (T i in first)
			{
				yield return i;
			}
			yield return last;
		}

		/// <summary>
		/// The action sees each item before the consumer does: with {1,2} the action runs on 1,
		/// then 1 is yielded, then the action runs on 2.
		/// </summary>
		private static IEnumerable<TSource> DoIterator<TSource>(IEnumerable<TSource> source, Action<TSource> action)
		{
			foreach (TSource ii in source)
			{
				action(ii);
				yield return ii;
			}
		}

		private static void ForEachCore<TSource>(IEnumerable<TSource> source, Action<TSource> action)
		{
			foreach (TSource i in source)
			{
				action(i);
			}
		}

		/// <summary>
		/// For values {1,2} and newItem 0 this yields 0, 1, 2; AppendIterator does the mirror image
		/// and gives 1, 2, 3 for last 3.
		/// </summary>
		private static IEnumerable<T> PrependIterator<T>(IEnumerable<T> values, T newItem)
		{
			yield return newItem;
			foreach (T i in values)
			{
				yield return i;
			}
		}

		#endregion
	}
}
