using System.Net;

namespace pririvia
{
	/// <summary>
	/// Header collection that reports each add, set, remove and clear to its subclass after the
	/// change has been made.
	/// </summary>
	internal class fqtja : WebHeaderCollection
	{
		/// <summary>
		/// Name of the header a read-only copy takes first.
		/// </summary>
		public const string jnccs = "Host";

		/// <summary>
		/// Adds a header through the same path as <see cref="Add(string, string)"/>.
		/// </summary>
		protected void awjgu(string name, string value)
		{
			Add(name, value);
		}

		public override void Add(string name, string value)
		{
			base.Add(name, value);
			pkubv(name, value);
		}

		public override void Set(string name, string value)
		{
			base.Set(name, value);
			dygjm(name, value);
		}

		public override void Remove(string name)
		{
			base.Remove(name);
			pfzvd(name);
		}

		public override void Clear()
		{
			base.Clear();
			xphop();
		}

		/// <summary>
		/// Called after a header was added.
		/// </summary>
		protected virtual void pkubv(string name, string value)
		{
		}

		/// <summary>
		/// Called after a header was set.
		/// </summary>
		protected virtual void dygjm(string name, string value)
		{
		}

		/// <summary>
		/// Called after a header was removed.
		/// </summary>
		protected virtual void pfzvd(string name)
		{
		}

		/// <summary>
		/// Called after all headers were removed.
		/// </summary>
		protected virtual void xphop()
		{
		}
	}
}
