/*
 * Exception for file-system access errors that carries a status and a platform error code beside
 * the usual message and inner exception. Every constructor chains to the four-argument one, which
 * passes message and inner to Exception and then stores status and code. The shorter forms use a
 * native code of 0, and those without a message take it from pririvia.pphrj.hqxxa for the status.
 */
using System;
using System.Reflection;

namespace Rebex.IO
{
	/// <summary>
	/// Represents an error conditions occurring while working with the filesystem access provider.
	/// </summary>
	[Obfuscation(Exclude = true)]
	internal class FilesystemException : Exception
	{
		/// <summary>
		/// Gets the error status associated with the exception.
		/// </summary>
		/// <value>The error status.</value>
		/// <exclude />
		public FilesystemExceptionStatus Status
		{
			// The setter is private and only the constructor assigns it, so the status stays fixed
			// for the life of the exception.
			get { return status; }
			private set { status = value; }
		}

		/// <summary>
		/// Gets the underlying native (platform-specific) error code associated with the exception.
		/// </summary>
		/// <value>The error code received from the underlying platform-specific API.</value>
		/// <exclude />
		public int NativeErrorCode
		{
			// Zero whenever one of the three shorter constructors was used, so 0 can mean no
			// platform code was given.
			get { return nativeErrorCode; }
			private set { nativeErrorCode = value; }
		}

		/// <summary>
		/// Creates a new instance of the FilesystemException with a specified error status.
		/// </summary>
		/// <param name="status">An error status.</param>
		public FilesystemException(FilesystemExceptionStatus status) :
			this(status, 0, pririvia.pphrj.hqxxa(status), null)
		{
		}

		/// <summary>
		/// Creates a new instance of the FilesystemException with a specified error status and inner exception.
		/// </summary>
		/// <param name="status">An error status.</param>
		/// <param name="inner">The inner exception.</param>
		public FilesystemException(FilesystemExceptionStatus status, Exception inner) :
			this(status, 0, pririvia.pphrj.hqxxa(status), inner)
		{
		}

		/// <summary>
		/// Creates a new instance of the FilesystemException with a specified error status and message.
		/// </summary>
		/// <param name="status">An error status.</param>
		/// <param name="message">A message that describes the error.</param>
		public FilesystemException(FilesystemExceptionStatus status, string message) :
			this(status, 0, message, null)
		{
		}

		/// <summary>
		/// Creates a new instance of the FilesystemException with a specified error status, native error code and message.
		/// </summary>
		/// <param name="status">An error status.</param>
		/// <param name="nativeErrorCode">Error code returned by the underlying platform-specific API.</param>
		/// <param name="message">A message that describes the error.</param>
		/// <param name="inner">The inner exception.</param>
		public FilesystemException(FilesystemExceptionStatus status, int nativeErrorCode, string message, Exception inner) :
			base(message, inner)
		{
			// Assigned through the private setters after base(message, inner) has run, which sets
			// Message and InnerException.
			this.Status = status;
			this.NativeErrorCode = nativeErrorCode;
		}

		// PRIVATE FIELDS

		private FilesystemExceptionStatus status;		
		private int nativeErrorCode;

		// KNOWN CONSTANTS

		internal const string InvalidPath = "Invalid path.";
		/// <summary>
		/// Fixed message texts that can be passed as the message argument together with a matching
		/// status.
		/// </summary>
		internal const string DirectoryNotEmpty = "Directory is not empty.";
		internal const string AccessDenied = "Access denied.";
	}
}
