/*
 * Copies a string into newly allocated unmanaged memory as UTF-16 and returns its address, or
 * IntPtr.Zero for null; the caller must free the memory with Marshal.FreeHGlobal.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace pririvia
{
	/// <summary>
	/// Helper functions for working with <see cref="SecureString"/>.
	/// </summary>
	internal static class xicai
	{
		/// <summary>
		/// Converts string to <see langword="char"/> pointer (unsafe).
		/// </summary>
		/// <param name="value">Input string.</param>
		[SecuritySafeCritical]
		public static IntPtr efmff(string value)
		{
			if (value == null)
			{
				return IntPtr.Zero;
			}

			return Marshal.StringToHGlobalUni(value);
		}
	}
}
