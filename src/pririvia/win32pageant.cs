/*
 * Talks to a running agent window through the Win32 WM_COPYDATA message. The request is written
 * into a named shared-memory mapping, the mapping's name is sent to the window, and the reply is
 * read back from the same mapping. PageantCommunicator needs its calls in a fixed order: gfbyy
 * finds the window and creates the mapping, yvjfz writes the request and sends the message, bnwuh
 * reads the reply, and Dispose frees the unmanaged name, the message structure, the view and the
 * mapping.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Security;
using Rebex.Net;

namespace pririvia
{
	[SuppressUnmanagedCodeSecurity]
	internal static class PageantNativeMethods
	{
		public const string PageantWindowName = "Pageant";
		public const uint AgentMaxMessageLength = 262144; // Same as putty: AGENT_MAX_MSGLEN
		public const uint WM_COPYDATA = 74;
		public const uint AGENT_COPYDATA_ID = 0x804E50BA;

		[DllImport("user32.dll", EntryPoint = "FindWindowW", ExactSpelling = true, CharSet = CharSet.Unicode)]
		public static extern IntPtr FindWindowW([MarshalAs(UnmanagedType.LPWStr)] string lpClassName, [MarshalAs(UnmanagedType.LPWStr)] string lpWindowName);

		[DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId", ExactSpelling = true)]
		public static extern uint GetCurrentThreadId();

		[DllImport("user32.dll", EntryPoint = "SendMessageW", ExactSpelling = true)]
		public static extern IntPtr SendMessageW(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Computed once so that yvjfz can allocate unmanaged memory of exactly the marshaled size.
		/// </summary>
		public static readonly int CopyDataStructSize = Marshal.SizeOf(typeof(COPYDATASTRUCT));

		/// <summary>
		/// Field order and types follow the Win32 COPYDATASTRUCT layout, because a pointer to a
		/// marshaled copy is passed as the message's lParam.
		/// </summary>
		public struct COPYDATASTRUCT
		{
			public UIntPtr dwData;
			public int cbData;
			public IntPtr lpData;
		}
	}

	internal struct PageantCommunicator : AgentMessage, IDisposable
	{
		private const string PageantNotFoundMessage = "Unable to find Pageant window.";
		private const string MappingNameFormat = "PageantRequest{0:x8}";
		private const string SendFailedMessage = "Sending 'AGENT_COPYDATA_ID' message to the Pageant window failed.";

		private MemoryMappedFile _mapping;
		private string _mappingName;
		/// <summary>
		/// Unmanaged ANSI copy of the mapping name that the message points to; it stays allocated
		/// from yvjfz until CloseMapping.
		/// </summary>
		private IntPtr _mappingNamePtr;
		private MemoryMappedViewStream _viewStream;
		private IntPtr _pageantWindow;
		private IntPtr _copyDataPtr;

		public void Dispose()
		{
			CloseMapping();
		}

		void AgentMessage.cmpkk() { CloseMapping(); }

		[SecuritySafeCritical]
		public void gfbyy(SshAuthenticationAgentType agentType, int timeout)
		{
			_pageantWindow = PageantNativeMethods.FindWindowW(PageantNativeMethods.PageantWindowName, PageantNativeMethods.PageantWindowName);
			if (_pageantWindow == IntPtr.Zero)
			{
				throw new SshException(PageantNotFoundMessage);
			}
			uint threadId = PageantNativeMethods.GetCurrentThreadId();
			// The format string turns thread id 0x1A2B into PageantRequest00001a2b, and the agent
			// opens the mapping by that name; CreateNew throws if a mapping with that name already
			// exists.
			_mappingName = StringUtil.Format(MappingNameFormat, threadId);
			_mapping = MemoryMappedFile.CreateNew(_mappingName, PageantNativeMethods.AgentMaxMessageLength, MemoryMappedFileAccess.ReadWrite);
		}

		[SecuritySafeCritical]
		public void CloseMapping()
		{
			// Each resource is released only if present, and its field is then reset, so repeated
			// calls and calls after a failed gfbyy do no harm.
			if (_mappingNamePtr != IntPtr.Zero)
			{
				Marshal.ZeroFreeGlobalAllocAnsi(_mappingNamePtr);
				_mappingNamePtr = IntPtr.Zero;
			}
			if (_copyDataPtr != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_copyDataPtr);
				_copyDataPtr = IntPtr.Zero;
			}
			if (_viewStream != null)
			{
				_viewStream.Dispose();
				_viewStream = null;
			}
			if (_mapping != null)
			{
				_mapping.Dispose();
				_mapping = null;
			}
		}

		[SecuritySafeCritical]
		public int yvjfz(ArraySlice<byte> request)
		{
			PageantNativeMethods.COPYDATASTRUCT copyData = default(PageantNativeMethods.COPYDATASTRUCT);
			_mappingNamePtr = Marshal.StringToHGlobalAnsi(_mappingName);
			copyData.dwData = (UIntPtr)PageantNativeMethods.AGENT_COPYDATA_ID;
			copyData.lpData = _mappingNamePtr;
			// The byte count includes the terminating NUL that StringToHGlobalAnsi adds; a
			// 22-character name gives 23.
			copyData.cbData = _mappingName.Length + 1;
			_copyDataPtr = Marshal.AllocHGlobal(PageantNativeMethods.CopyDataStructSize);
			Marshal.StructureToPtr(copyData, _copyDataPtr, false);
			_viewStream = _mapping.CreateViewStream(0, PageantNativeMethods.AgentMaxMessageLength);
			_viewStream.Write(request.Array, request.Offset, request.Count);
			// Rewinding makes bnwuh read from offset 0, where Exchange expects the reply's
			// four-byte length prefix.
			_viewStream.Position = 0;

			// SendMessageW blocks until the window has handled the message, so the reply is
			// already in the mapping when it returns; a zero or negative result counts as failure.
			IntPtr result = PageantNativeMethods.SendMessageW(_pageantWindow, PageantNativeMethods.WM_COPYDATA, IntPtr.Zero, _copyDataPtr);
			if (result.ToInt64() <= 0)
			{
				throw new SshException(SendFailedMessage);
			}

			return request.Count;
		}

		public int bnwuh(ArraySlice<byte> buffer)
		{
			// Reads continue from the view's current position, so successive calls walk forward
			// through the reply.
			return _viewStream.Read(buffer.Array, buffer.Offset, buffer.Count);
		}
	}
}
