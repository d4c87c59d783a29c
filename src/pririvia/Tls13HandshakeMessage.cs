using HandshakeType = Rebex.Net.HandshakeType;
using System;

namespace pririvia
{
	/// <summary>
	/// A TLS 1.3 handshake message, or an internal step that the handshake states pass along like
	/// one. A state handles it through the visitor method that the message picks.
	/// </summary>
	internal abstract class Tls13HandshakeMessage : IDisposable
	{
		private bool disposed;

		private ArraySlice<byte> encoded;

		protected Tls13HandshakeMessage()
		{
		}

		/// <summary>
		/// Makes a message that was received as the given bytes, header included.
		/// </summary>
		protected Tls13HandshakeMessage(ArraySlice<byte> encoded)
		{
			this.encoded = encoded;
		}

		/// <summary>
		/// The header: type and body length.
		/// </summary>
		public vsylb naimd
		{
			get { return new vsylb(this.yagfi(), this.wfrlc()); }
		}

		/// <summary>
		/// Whether the message is internal to the handshake and never sent.
		/// </summary>
		public virtual bool tgtud
		{
			get { return false; }
		}

		/// <summary>
		/// The message as it goes on the wire, header included: the received bytes, or the
		/// encoding of the values it was made from.
		/// </summary>
		public ArraySlice<byte> jqwbb
		{
			get
			{
				this.plpwc();
				if (this.encoded.IsNull)
				{
					this.encoded = this.Encode();
				}
				return this.encoded;
			}
		}

		/// <summary>
		/// The name of the message for logs and errors.
		/// </summary>
		public abstract string bctmp();

		/// <summary>
		/// Lets the state handle the message.
		/// </summary>
		public Tls13Result<HandshakeTransition> jajxd(HandshakeState visitor)
		{
			this.plpwc();
			if (visitor == null)
			{
				throw new ArgumentNullException("visitor");
			}
			return this.umvri(visitor);
		}

		/// <summary>
		/// Some when the keys of the records change after this message, so the record that holds it
		/// must end with it (RFC 8446, 5.1); none for other messages.
		/// </summary>
		public virtual Optional<VoidResult> ipiqy()
		{
			return Optional<VoidResult>.None;
		}

		/// <summary>
		/// The length of the body.
		/// </summary>
		protected abstract int wfrlc();

		/// <summary>
		/// The message type.
		/// </summary>
		protected abstract HandshakeType yagfi();

		/// <summary>
		/// Calls the visitor method for this message.
		/// </summary>
		protected abstract Tls13Result<HandshakeTransition> umvri(HandshakeState visitor);

		/// <summary>
		/// Encodes a message made from values; a message that is never sent has no encoding.
		/// </summary>
		protected virtual ArraySlice<byte> Encode()
		{
			throw new NotSupportedException(this.bctmp() + " is not sent.");
		}

		/// <summary>
		/// Throws ObjectDisposedException once the message has been disposed.
		/// </summary>
		protected void plpwc()
		{
			if (this.disposed)
			{
				ThrowHelper.ThrowObjectDisposed(this.GetType());
			}
		}

		protected virtual void hhkra(bool disposing)
		{
		}

		public void Dispose()
		{
			if (this.disposed)
			{
				return;
			}
			this.hhkra(true);
			this.disposed = true;
		}
	}
}
