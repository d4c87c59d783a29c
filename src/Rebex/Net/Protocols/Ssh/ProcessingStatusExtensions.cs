namespace Rebex.Net.Protocols.Ssh
{
	internal static class ProcessingStatusExtensions
	{
		/// <summary>
		/// Gives the name of the status for the log.
		/// </summary>
		public static string AsString(this ProcessingStatus status)
		{
			switch (status)
			{
			case ProcessingStatus.Processed:
				return "Processed";
			case ProcessingStatus.Disposable:
				return "Disposable";
			default:
				return ((int)status).ToString();
			}
		}
	}
}
