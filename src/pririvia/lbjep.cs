using System.Text;
using Rebex.Net.Protocol;

namespace pririvia
{
	/// <summary>
	/// SSH_MSG_CHANNEL_REQUEST (RFC 4254 6): the request type, the want-reply flag and the fields
	/// of the requests a session channel knows.
	/// </summary>
	internal sealed class lbjep : xfkga
	{
		private readonly string requestType;

		private readonly bool wantReply;

		private string text;

		private int columns;

		private int rows;

		private uint exitStatus;

		private string signalName;

		private bool coreDumped;

		private string errorMessage;

		private lbjep(string requestType, bool wantReply) : base(PacketType.ChannelRequest)
		{
			this.requestType = requestType;
			this.wantReply = wantReply;
		}

		/// <summary>
		/// Reads the request that follows the recipient channel.
		/// </summary>
		public lbjep(PacketStream reader) : base(PacketType.ChannelRequest)
		{
			this.requestType = ReadString(reader);
			this.wantReply = reader.chgzi() != 0;
			switch (this.requestType)
			{
				case "exec":
				case "subsystem":
					this.text = ReadString(reader);
					break;
				case "pty-req":
					this.text = ReadString(reader);
					this.columns = reader.nbtge();
					this.rows = reader.nbtge();
					break;
				case "window-change":
					this.columns = reader.nbtge();
					this.rows = reader.nbtge();
					break;
				case "exit-status":
					this.exitStatus = reader.ReadUInt32();
					break;
				case "exit-signal":
					this.signalName = ReadString(reader);
					this.coreDumped = reader.chgzi() != 0;
					this.errorMessage = ReadString(reader);
					break;
			}
		}

		/// <summary>
		/// Creates an "exit-status" request.
		/// </summary>
		public static lbjep ogzes(int exitStatus)
		{
			lbjep request = new lbjep("exit-status", false);
			request.exitStatus = (uint)exitStatus;
			return request;
		}

		/// <summary>
		/// Gets the request type.
		/// </summary>
		public string pgvad
		{
			get { return this.requestType; }
		}

		/// <summary>
		/// Gets whether the sender wants a reply.
		/// </summary>
		public bool ndkyk
		{
			get { return this.wantReply; }
		}

		/// <summary>
		/// Gets the command of "exec", the name of "subsystem" or the terminal type of "pty-req".
		/// </summary>
		public string cjkkr
		{
			get { return this.text; }
		}

		/// <summary>
		/// Gets the terminal height in rows.
		/// </summary>
		public int depsh
		{
			get { return this.rows; }
		}

		/// <summary>
		/// Gets the terminal width in columns.
		/// </summary>
		public int pblvq
		{
			get { return this.columns; }
		}

		/// <summary>
		/// Gets the exit status of "exit-status".
		/// </summary>
		public uint jiieq
		{
			get { return this.exitStatus; }
		}

		/// <summary>
		/// Gets the signal name of "exit-signal".
		/// </summary>
		public string itmgb
		{
			get { return this.signalName; }
		}

		/// <summary>
		/// Gets whether "exit-signal" reports a core dump.
		/// </summary>
		public bool tdmau
		{
			get { return this.coreDumped; }
		}

		/// <summary>
		/// Gets the error message of "exit-signal".
		/// </summary>
		public string puxsg
		{
			get { return this.errorMessage; }
		}

		public override void ljgen(PacketStream writer)
		{
			writer.mxvof(this.requestType);
			writer.quymd(this.wantReply);
			if (this.requestType == "exit-status")
				writer.WriteUInt32(this.exitStatus);
		}

		private static string ReadString(PacketStream reader)
		{
			return Encoding.UTF8.GetString(reader.zzcdx());
		}
	}
}
