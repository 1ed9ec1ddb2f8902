/*
 * The parameters of a query string, decoded, in their order; keys match ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace CommerceServerContrib.Web
{
	/// <summary>
	/// The parameters of a query string, in order.
	/// </summary>
	public class QueryStringCollection
	{
		private readonly List<KeyValuePair<string, string>> _items = new List<KeyValuePair<string, string>>();

		/// <summary>
		/// Initializes a new instance from a query string without its "?".
		/// </summary>
		public QueryStringCollection(string query)
		{
			foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int equals = pair.IndexOf('=');
				_items.Add(new KeyValuePair<string, string>(
					HttpUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals)),
					equals < 0 ? string.Empty : HttpUtility.UrlDecode(pair.Substring(equals + 1))));
			}
		}

		/// <summary>
		/// Gets the value of a parameter, or null when it is absent.
		/// </summary>
		public string this[string key]
		{
			get
			{
				int index = IndexOf(key);
				return index < 0 ? null : _items[index].Value;
			}
		}

		/// <summary>
		/// Sets a parameter, adding it when absent; a null or empty value removes it.
		/// </summary>
		public void AddOrSet(string key, string value)
		{
			int index = IndexOf(key);
			if (string.IsNullOrEmpty(value))
			{
				if (index >= 0)
				{
					_items.RemoveAt(index);
				}
			}
			else if (index < 0)
			{
				_items.Add(new KeyValuePair<string, string>(key, value));
			}
			else
			{
				_items[index] = new KeyValuePair<string, string>(key, value);
			}
		}

		/// <summary>
		/// Returns "?a=1&amp;b=2", or an empty string when there are no parameters.
		/// </summary>
		public override string ToString()
		{
			return _items.Count == 0 ? string.Empty : "?" + string.Join("&", _items.Select(i => HttpUtility.UrlEncode(i.Key) + "=" + HttpUtility.UrlEncode(i.Value)));
		}

		private int IndexOf(string key)
		{
			return _items.FindIndex(i => string.Equals(i.Key, key, StringComparison.OrdinalIgnoreCase));
		}
	}
}
