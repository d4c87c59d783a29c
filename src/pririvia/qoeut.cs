using System.Collections.Generic;
using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// What a receive operation got: application data, or the results of the handshake messages
	/// of a record batch.
	/// </summary>
	internal class qoeut : itgee
	{
		public qoeut(DataflowRequest operation, ContentType contentType, ArraySlice<byte> data)
		{
			this.tctoe = operation;
			this.xzknm = contentType;
			this.rtwpx = data;
			this.jibcn = new List<HandshakeTransition>();
		}

		/// <summary>
		/// The operation.
		/// </summary>
		public DataflowRequest tctoe { get; private set; }

		/// <summary>
		/// The operation as a receive operation.
		/// </summary>
		public ftqrp ehjkh
		{
			get { return this.tctoe as ftqrp; }
		}

		/// <summary>
		/// The content type of what was received.
		/// </summary>
		public ContentType xzknm { get; private set; }

		/// <summary>
		/// The application data.
		/// </summary>
		public ArraySlice<byte> rtwpx { get; private set; }

		/// <summary>
		/// The handshake results.
		/// </summary>
		public List<HandshakeTransition> jibcn { get; private set; }

		public Task tghpu(uiixp channel)
		{
			return channel.qdzah(this);
		}
	}
}
