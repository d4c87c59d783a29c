#region Using directives

using System;
using System.IO;

#endregion

namespace pririvia
{
	/// <summary>
	/// Modification checking stream.
	/// </summary>
	internal class fgjys : StreamBase
	{
		private readonly object syncRoot;

		private readonly Rebex.IO.FileSystem.NodeContent content;
		private readonly IFileSystemNode node;

		// underlying stream
		private readonly Stream innerStream;

		// dispose state
		private bool disposing;
		private bool disposed;

		// virtual "modified" state
		private bool modified;

		/// <summary>
		/// Initializes a new instance of the <see cref="fgjys"/> class
		/// based on another seekable <see cref="Stream"/> object.
		/// </summary>
		/// <param name="originalStream">The underlying stream.</param>
		/// <param name="content">The original <see cref="Rebex.IO.FileSystem.NodeContent"/> instance.</param>
		/// <param name="node">The node which the stream represents.</param>
		public fgjys(Stream originalStream, Rebex.IO.FileSystem.NodeContent content, IFileSystemNode node)
		{
			if (content == null)
				throw new ArgumentNullException("content");
			if (node == null)
				throw new ArgumentNullException("node");
			if (originalStream == null)
				throw new ArgumentNullException("originalStream");

			this.innerStream = originalStream;
			this.content = content;
			this.node = node;

			this.disposed = false;
			this.modified = false;
			this.disposing = false;
			this.syncRoot = new object();
		}

		public fgjys(Stream originalStream, IFileSystemNode node)
			: this(originalStream, Rebex.IO.FileSystem.NodeContent.CreateReadOnlyContent(originalStream), node)
		{
		}


		/// <summary>
		/// Gets a value indicating whether the current stream supports reading.
		/// </summary>
		public override bool CanRead
		{
			get { return this.innerStream.CanRead; }
		}

		/// <summary>
		/// Gets a value indicating whether the current stream supports seeking.
		/// </summary>
		public override bool CanSeek
		{
			get { return this.innerStream.CanSeek; }
		}

		/// <summary>
		/// Gets a value indicating whether the current stream supports writing.
		/// If true then the original content is replaced.
		/// </summary>
		public override bool CanWrite
		{
			get { return this.innerStream.CanWrite; }
		}

		/// <summary>
		/// Gets the length of the stream in bytes.
		/// </summary>
		public override long Length
		{
			get { return this.innerStream.Length; }
		}

		/// <summary>
		/// Gets or sets the position in the stream.
		/// </summary>
		public override long Position
		{
			get { return this.innerStream.Position; }
			set { this.innerStream.Position = value; }
		}


		/// <summary>
		/// Clears all buffers for this stream and causes any buffered data to be written.
		/// </summary>
		public override void Flush()
		{
			this.innerStream.Flush();
		}

		/// <summary>
		/// Sets the position within the current stream.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			return this.innerStream.Seek(offset, origin);
		}

		/// <summary>
		/// Sets the length of the current stream.
		/// </summary>
		public override void SetLength(long value)
		{
			this.UpdateContent();
			this.innerStream.SetLength(value);
		}

		/// <summary>
		/// Reads a block of bytes from the stream and writes the data in a given buffer.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			return this.innerStream.Read(buffer, offset, count);
		}

		/// <summary>
		/// Writes a block of bytes to the current stream using data from a buffer.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			this.UpdateContent();
			this.innerStream.Write(buffer, offset, count);
		}

		/// <summary>
		/// Writes a byte to the current position in the stream and advances the position within the stream by one byte.
		/// </summary>
		/// <param name="value">The byte to write to the stream.</param>
		public override void WriteByte(byte value)
		{
			this.UpdateContent();
			base.WriteByte(value);
		}

		/// <summary>
		/// Begins an asynchronous write operation (consider using the Task-based asynchronous pattern method WriteAsync(Byte[], Int32, Int32) instead).
		/// </summary>
		public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			this.UpdateContent();
			return base.BeginWrite(buffer, offset, count, callback, state);
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="Stream"/> and optionally releases the managed resources.
		/// </summary>
		protected override void OnDispose()
		{
			lock (this.syncRoot)
			{
				if (this.disposed || this.disposing)
					return;
				this.disposing = true;
			}

			try
			{
				if (this.modified)
				{
					this.Position = 0;
					this.node.bpqlr(this.content);
					this.modified = false;
				}

				if (this.content.ofsqi)
					this.innerStream.Dispose();

				base.OnDispose();
			}
			finally
			{
				lock (this.syncRoot)
				{
					this.disposed = true;
					this.disposing = false;
				}
			}
		}

		private void UpdateContent()
		{
			this.modified = true;
		}
	}
}
