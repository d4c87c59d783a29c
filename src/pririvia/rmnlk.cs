using System.Threading.Tasks;

namespace pririvia
{
	/// <summary>
	/// The outcome of a send operation: the operation and the number of bytes it sent.
	/// </summary>
	internal class rmnlk : itgee
	{
		public rmnlk(qrwuv operation, int sent)
		{
			this.pgpuk = operation;
			this.wrekt = sent;
		}

		public qrwuv pgpuk { get; private set; }

		public int wrekt { get; private set; }

		public Task tghpu(uiixp channel)
		{
			return channel.duyyk(this);
		}
	}
}
