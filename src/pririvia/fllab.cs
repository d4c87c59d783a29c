using System;
using Rebex;

namespace pririvia
{
	/// <summary>
	/// The node that reads the alerts in received alert records.
	/// </summary>
	internal static class fllab
	{
		public static Func<Tls13Result<DeserializeRecordResult>, Tls13Result<Tls13Alert>> pdlqu(larry alertReader, Logger log)
		{
			if (alertReader == null)
			{
				throw new ArgumentNullException("alertReader");
			}
			if (log == null)
			{
				throw new ArgumentNullException("log");
			}
			return delegate(Tls13Result<DeserializeRecordResult> record)
			{
				if (record.IsError)
				{
					return record.Error;
				}
				try
				{
					using (BigEndianDataReader reader = lcclm.cdvvz.eavur(record.Value.uizqx))
					{
						Tls13Alert alert = alertReader.trcjr(reader);
						iegiq.Log(log, LogLevel.Verbose, "TLS", "Received {0}.", alert);
						return alert;
					}
				}
				catch (Exception ex)
				{
					return DataflowFailure.dnghv(ex.Message, Tls13AlertDescription.DecodeError, ex);
				}
			};
		}
	}
}
