using System;
using System.Net;

namespace Rebex
{
	internal static class Check
	{
		public static void StringNotEmpty(string value, string paramName)
		{
			if (value == null)
			{
				throw new ArgumentNullException(paramName);
			}
			if (value.Length == 0)
			{
				throw new ArgumentException("Value cannot be empty.", paramName);
			}
		}

		public static void Port(int port, string paramName)
		{
			if (port <= IPEndPoint.MinPort || port > IPEndPoint.MaxPort)
			{
				throw new ArgumentOutOfRangeException(paramName, port, "Port is out of range of valid values.");
			}
		}
	}
}
