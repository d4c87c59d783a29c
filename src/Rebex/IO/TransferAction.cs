namespace Rebex.IO
{
	/// <summary>
	/// The action of a multi-file operation.
	/// </summary>
	internal enum TransferAction
	{
		/// <summary>
		/// Uploading local items.
		/// </summary>
		Uploading = 1,

		/// <summary>
		/// Downloading remote items.
		/// </summary>
		Downloading = 2,

		/// <summary>
		/// Deleting items.
		/// </summary>
		Deleting = 3,

		/// <summary>
		/// Listing items.
		/// </summary>
		Listing = 4,
	}
}
