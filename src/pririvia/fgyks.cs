using System;
using System.Threading.Tasks;
using Rebex;

namespace pririvia
{
	/// <summary>
	/// The node that writes the records of a send operation to the channel below.
	/// </summary>
	internal static class fgyks
	{
		/// <summary>
		/// What the writer carries from one operation to the next: the bytes written so far.
		/// </summary>
		internal struct txpdy
		{
			public long fdmgr;
		}

		public static Func<qrwuv, txpdy, DataflowContext, Task<StepResult<txpdy, itgee>>> knyxm(ervld lowerLayer, Logger log)
		{
			if (lowerLayer == null)
			{
				throw new ArgumentNullException("lowerLayer");
			}
			if (log == null)
			{
				throw new ArgumentNullException("log");
			}
			return async delegate(qrwuv operation, txpdy state, DataflowContext context)
			{
				ArraySlice<byte> records = operation.ekuda;
				int offset = 0;
				while (offset < records.Count)
				{
					int sent = await lowerLayer.SendAsync((ArraySegment<byte>)records.Skip(offset)).ConfigureAwait(false);
					if (sent <= 0)
					{
						throw new Rebex.Net.Tls13.Tls13Exception("Could not send data. The channel is closed.");
					}
					offset += sent;
				}
				state.fdmgr += offset;
				return mywqf.ynlfr<itgee, txpdy>(state, new rmnlk(operation, operation.vopyh.Count));
			};
		}
	}
}
