/*
 * Satisfies the allocator interface without allocating anything. Each of its four methods always
 * throws InvalidOperationException with the qimes message, so it fits only where a type argument
 * is required and no allocation or release is ever called.
 */
using System;

namespace pririvia
{
	/// <summary>
	/// <see cref="xoiaq{T}"/> is 'placeholder' implementation of <see cref="uypao{T}"/> interface.
	/// Use it if you need to instantiate ArraySlice{T} with requested type but no allocation will occur.
	/// </summary>
	/// <typeparam name="T">Type.</typeparam>
	internal struct xoiaq<T> : uypao<T>
	{
		public const string qimes = "NullStorageAllocator is a 'placeholder' allocator and cannot allocate/deallocate memory.";

		public pxdkp<T> qejmx(int size)
		{
			throw new InvalidOperationException(qimes);
		}

		public void kzcab(pxdkp<T> allocationToken)
		{
			throw new InvalidOperationException(qimes);
		}

		public T[] hfjrv(int size)
		{
			throw new InvalidOperationException(qimes);
		}

		public void dfexi(T[] array)
		{
			throw new InvalidOperationException(qimes);
		}
	}
}
