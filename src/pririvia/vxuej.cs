using System;

namespace pririvia
{
	/// <summary>
	/// The exception for a wait on an CleanupHelper lock that ended because the lock was disposed.
	/// </summary>
	internal class vxuej : OperationCanceledException
	{
		public vxuej()
			: base("The lock was disposed while waiting for it.")
		{
		}
	}
}
