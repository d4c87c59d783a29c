/*
 * Allocates plain managed arrays through the allocator interface. Releasing frees nothing; it only
 * resets every element to its default value. The garbage collector reclaims the array once nothing
 * references it.
 */
using System;

namespace pririvia
{
	/// <summary>
	/// <see cref="jdwds{T}"/> is implementation of <see cref="uypao{T}"/> interface
	/// wrapped over usual <see cref="GC"/> allocations.
	/// </summary>
	/// <typeparam name="T">Type.</typeparam>
	internal struct jdwds<T> : uypao<T>
	{
		/// <summary>
		/// Allocates new array.
		/// </summary>
		/// <param name="size">Desired number of elements (maximum number of elements that can be handled by <see cref="ArraySlice{T}"/> over this allocation).</param>
		/// <returns>Allocation token. Wraps <see cref="ArraySlice{T}"/> allocated over array with input capacity.</returns>
		public pxdkp<T> qejmx(int size)
		{
			// The same array r goes into the token twice, once cast to a ArraySlice view and once as
			// the array itself.
			var r = new T[size];
			return new pxdkp<T>((ArraySlice<T>)r, r);
		}

		/// <summary>
		/// Deallocates <see cref="ArraySlice{T}"/> over array.
		/// </summary>
		/// <param name="allocationToken">Allocation token. Wraps <see cref="ArraySlice{T}"/> over allocated array.</param>
		public void kzcab(pxdkp<T> allocationToken)
		{
			var source = allocationToken.cwwcc;
			Array.Clear(source, 0, source.Length);
			
		}

		public T[] hfjrv(int size)
		{
			return new T[size];
		}

		public void dfexi(T[] array)
		{
			Array.Clear(array, 0, array.Length);
		}
	}
}
