using System;
using System.Collections.Generic;
using System.Text;
using HttpInternal;

namespace Rebex.Net.Internal
{
	/// <summary>
	/// The header fields of one HTTP response in the order they arrived, with handlers that see each field.
	/// </summary>
	internal class HttpResponseHeaders
	{
		private readonly KeyValueList fields;
		private readonly List<KeyValuePair<Action<string, string, object>, object>> handlers;

		public HttpResponseHeaders()
		{
			this.fields = new KeyValueList();
			this.handlers = new List<KeyValuePair<Action<string, string, object>, object>>();
		}

		/// <summary>
		/// Gets the values of the named field joined by commas, or null when the response has none.
		/// </summary>
		public string this[string name]
		{
			get
			{
				StringBuilder values = null;
				foreach (KeyValuePair<string, string> field in this.fields)
				{
					if (string.Equals(field.Key, name, StringComparison.OrdinalIgnoreCase))
					{
						if (values == null)
						{
							values = new StringBuilder(field.Value);
						}
						else
						{
							values.Append(", ").Append(field.Value);
						}
					}
				}
				return values == null ? null : values.ToString();
			}
		}

		/// <summary>
		/// Returns the values of every field with the name, in the order they arrived.
		/// </summary>
		public List<string> GetValues(string name)
		{
			List<string> values = new List<string>();
			foreach (KeyValuePair<string, string> field in this.fields)
			{
				if (string.Equals(field.Key, name, StringComparison.OrdinalIgnoreCase))
				{
					values.Add(field.Value);
				}
			}
			return values;
		}

		/// <summary>
		/// Calls the handler with the state for every field received so far and for every later one.
		/// </summary>
		public void RegisterHandler(Action<string, string, object> handler, object state)
		{
			foreach (KeyValuePair<string, string> field in this.fields)
			{
				handler(field.Key, field.Value, state);
			}
			this.handlers.Add(new KeyValuePair<Action<string, string, object>, object>(handler, state));
		}

		internal void Add(string name, string value)
		{
			this.fields.Add(new KeyValuePair<string, string>(name, value));
			foreach (KeyValuePair<Action<string, string, object>, object> handler in this.handlers)
			{
				handler.Key(name, value, handler.Value);
			}
		}

		/// <summary>
		/// Forgets the fields of an interim (1xx) response.
		/// </summary>
		internal void Clear()
		{
			this.fields.Clear();
		}
	}
}
