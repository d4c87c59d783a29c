#if !REBEX_PUBLIC
using System;
using System.Collections.Generic;
using System.Linq;

using Rebex.Net.Tls13;

namespace pririvia
{
	/// <summary>
	/// Represents a generic dictionary supporting get list of TLS extensions.
	/// </summary>
	internal class TlsExtensionCollection : zfgmm<ExtensionType, TlsExtension>, rkqxa, IDisposable
	{
		private readonly znmca<TlsExtensionCollection> pool; // Pool that receives this instance on dispose.

		#region Resources

		private int? cachedLength; // Cached property.
		private int cachedCount;
		private static rkqxa empty;
		private AtomicFlag state;

		#endregion Resources

		private static znmca<TlsExtensionCollection> sharedPool
			= new znmca<TlsExtensionCollection>(PoolSize, () => new TlsExtensionCollection(sharedPool));

		public const
			string
			DuplicateExtensionMessage = "HandshakeExtensionsOwner - Extension {0} could not be added to extension collection. Check that the handshake message contains only one extension of the same type.";

		private const string MissingExtensionMessage = "Could not find to be replaced extension.";
		private const int PoolSize = 50;

		static TlsExtensionCollection()
		{
			empty = new EmptyExtensionHolder();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TlsExtensionCollection"/> class.
		/// </summary>
		public TlsExtensionCollection()
		{
			state = new AtomicFlag();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TlsExtensionCollection" /> class.
		/// </summary>
		/// <param name="owner">The pool owning this instance.</param>
		private TlsExtensionCollection(znmca<TlsExtensionCollection> owner)
		{
			pool = owner;
			state = new AtomicFlag();
		}

		/// <summary>
		/// Enumerates TLS extensions.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<TlsExtension> vgore
		{
			get { return base.txkvv; }
		}

		/// <summary>
		/// Gets collection of extensions whichever was not
		/// handled by digesting method.
		/// </summary>
		/// <returns></returns>
		public Optional<TlsExtension> tluit
		{
			get
			{
				return Count == 0 ? Optional<TlsExtension>.None : (Optional<TlsExtension>)base.vwprr(Count - 1).Value;
			}
		}

		/// <summary>
		/// Gets a number of unknown extensions.
		/// </summary>
		public int lpjvc
		{
			get { return Count; }
		}

		/// <summary>
		/// Returns an empty extenstion holder.
		/// </summary>
		public static rkqxa Empty
		{
			get { return empty; }
		}

		#region IndexerDerivedClass

		/// <summary>
		/// Gets an extension with the ExtensionHeader.ExtensionType equal to the <paramref name="type"/>.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public Optional<TlsExtension> wxrpn(ExtensionType type)
		{
			TlsExtension extension;
			if (TryGetValue(type, out extension))
			{
				return extension;

			}
			return Optional<TlsExtension>.None;
		}

		#endregion IndexerDerivedClass

		/// <summary>
		/// Gets the total encoded length of all extensions.
		/// </summary>
		/// <returns></returns>
		public int aiybo()
		{
			if (!cachedLength.HasValue || cachedCount != lpjvc)
			{
				cachedCount = lpjvc;
				cachedLength = ComputeLength();
			}
			return cachedLength.Value;
		}

		#region WrapEntryExtensions

		/// <summary>
		/// Determines whether the <see cref="TlsExtensionCollection" /> contains a specific key.
		/// </summary>
		/// <param name="type">The key to locate in the <see cref="TlsExtensionCollection" />.</param>
		/// <returns>true if the <see cref="TlsExtensionCollection" /> contains an element
		/// with the specified key; otherwise, false.</returns>
		public bool fejid(ExtensionType type)
		{
			return ContainsKey(type);
		}

		/// <summary>
		/// Replaces extension with equal <see cref="ExtensionType"/> as <paramref name="extension"/>.
		/// </summary>
		/// <param name="extension"></param>
		/// <exception cref="ArgumentException">extension is not exist.</exception>
		public void fnkeq(TlsExtension extension)
		{
			InvalidateLength();

			var index = zhsqx(extension.ExtensionType);
			if (index == -1)
			{
				throw new ArgumentException(MissingExtensionMessage);
			}

			ravgo(index, extension);
		}

		/// <summary>
		/// Invalidates the cached total length.
		/// </summary>
		public void qofdu()
		{
			InvalidateLength();
		}

		#endregion WrapEntryExtensions

		/// <summary>
		/// Adds an extension to the <see cref="TlsExtensionCollection"/>.
		/// </summary>
		/// <param name="extension">"The extension to add.</param>
		public void AddExtension(TlsExtension extension)
		{
			Add(extension.ExtensionType, extension);
		}

		/// <summary>
		/// Adds an extension to the <see cref="TlsExtensionCollection"/>. In case an extension of the same has
		/// already been added it throws an exception.
		/// </summary>
		/// <param name="extension">The extension to add.</param>
		/// <exception cref="Tls13SemanticException">
		/// If an extension of the same type has already been added.
		/// </exception>
		public void AddUnique(TlsExtension extension)
		{
			try
			{
				Add(extension.ExtensionType, extension);
			}
			catch (ArgumentException ex)
			{
				throw new Tls13SemanticException(StringUtil.Format(DuplicateExtensionMessage, extension.ExtensionType), ex);
			}
		}

		/// <summary>
		/// Clears all elements of the collection without releasing reservation.
		/// </summary>
		public void Reset()
		{
			cachedLength = default(int?);
			state.aenzy();
		}

		/// <summary>
		/// Performs an end-to-end release of all used objects.
		/// </summary>
		public void Dispose()
		{
			if (state.IsSet || !state.TrySet())
			{
				return;
			}
			Clear();

			if (pool != null && caubj.kgqjd)
			{
				pool.kqaec(this);
			}
		}

		/// <summary>
		/// Gets an instance from the pool.
		/// </summary>
		/// <returns></returns>
		public static TlsExtensionCollection Rent()
		{
			var collection = sharedPool.ojgda();
			collection.Reset();
			return collection;
		}

		private int ComputeLength()
		{
			var total = 0;
			using (var enumerator = txkvv.msasv())
			{
				while (enumerator.MoveNext())
				{
					var extension = enumerator.Current;
					total += extension.GetLength();
				}
			}
			return total;
		}

		private void InvalidateLength()
		{
			cachedLength = default(int?);
		}

		private class EmptyExtensionHolder : rkqxa, IDisposable
		{
			/// <summary>
			/// <see cref="TlsExtensionCollection.vgore"/>
			/// </summary>
			public IEnumerable<TlsExtension> vgore
			{
				get { return Enumerable.Empty<TlsExtension>(); }
			}

			/// <summary>
			/// <see cref="TlsExtensionCollection.tluit"/>
			/// </summary>
			public Optional<TlsExtension> tluit
			{
				get
				{
					return Optional<TlsExtension>.None;
				}
			}

			/// <summary>
			/// <see cref="TlsExtensionCollection.lpjvc"/>
			/// </summary>
			public int lpjvc
			{
				get { return 0; }
			}

			/// <summary>
			/// <see cref="TlsExtensionCollection.wxrpn"/>
			/// </summary>
			public Optional<TlsExtension> wxrpn(ExtensionType type)
			{
				return Optional<TlsExtension>.None;
			}

			/// <summary>
			/// <see cref="TlsExtensionCollection.aiybo"/>
			/// </summary>
			public int aiybo()
			{
				return 0;
			}

			/// <summary>
			/// <see cref="TlsExtensionCollection.fejid"/>
			/// </summary>
			public bool fejid(ExtensionType type)
			{
				return false;
			}

			/// <summary>
			/// <see cref="TlsExtensionCollection.fnkeq"/>
			/// </summary>
			public void fnkeq(TlsExtension extension)
			{
			}

			/// <summary>
			/// <see cref="TlsExtensionCollection.qofdu"/>
			/// </summary>
			public void qofdu()
			{
			}

			/// <summary>
			/// <see cref="TlsExtensionCollection.Dispose"/>
			/// </summary>
			public void Dispose()
			{
			}
		}
	}
}
#endif
