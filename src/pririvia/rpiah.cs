/*
 * The native BCryptBufferDesc list of a CNG key derivation's parameters: the buffers and their
 * data are copied to unmanaged memory, which Dispose frees.
 */
using System;
using System.Runtime.InteropServices;

namespace pririvia
{
	internal sealed class rpiah : IDisposable
	{
		/// <summary>
		/// A descriptor without buffers.
		/// </summary>
		public static readonly BCryptNative.BCryptBufferDesc mxmsi = new BCryptNative.BCryptBufferDesc();

		private readonly IntPtr[] dataPointers;

		private IntPtr buffers;

		private readonly int count;

		public rpiah(ArraySlice<ahvtg> parameters)
		{
			count = parameters.Count;
			dataPointers = new IntPtr[count];
			int bufferSize = Marshal.SizeOf(typeof(BCryptNative.BCryptBuffer));
			buffers = Marshal.AllocHGlobal(bufferSize * count);
			for (int i = 0; i < count; i++)
			{
				ahvtg parameter = parameters[i];
				dataPointers[i] = Marshal.AllocHGlobal(Math.Max(parameter.Data.Length, 1));
				Marshal.Copy(parameter.Data, 0, dataPointers[i], parameter.Data.Length);
				BCryptNative.BCryptBuffer buffer = new BCryptNative.BCryptBuffer();
				buffer.BufferLength = parameter.Data.Length;
				buffer.BufferType = parameter.Type;
				buffer.Buffer = dataPointers[i];
				Marshal.StructureToPtr(buffer, new IntPtr(buffers.ToInt64() + i * bufferSize), false);
			}
		}

		/// <summary>
		/// Gets the descriptor of the buffers.
		/// </summary>
		public BCryptNative.BCryptBufferDesc ljguy()
		{
			BCryptNative.BCryptBufferDesc descriptor = new BCryptNative.BCryptBufferDesc();
			descriptor.BufferCount = count;
			descriptor.Buffers = buffers;
			return descriptor;
		}

		public void Dispose()
		{
			for (int i = 0; i < dataPointers.Length; i++)
			{
				if (dataPointers[i] != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(dataPointers[i]);
					dataPointers[i] = IntPtr.Zero;
				}
			}
			if (buffers != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(buffers);
				buffers = IntPtr.Zero;
			}
		}
	}
}
