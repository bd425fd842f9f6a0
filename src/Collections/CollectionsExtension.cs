/*
 * Extension helpers for Hashtables, dictionaries and sequences. They convert a Hashtable to a
 * typed dictionary, format contents as text, merge dictionaries with later values winning, and
 * look up keys with a fallback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Collections
{
	public static class CollectionsExtension
	{
		/// <summary>
		/// Casts each key and value, so an entry of the wrong type throws InvalidCastException. A
		/// null table gives null rather than an empty dictionary.
		/// </summary>
		public static Dictionary<K, V> ToDictionary<K, V> (this Hashtable table)
		{
			if (table == null)
				return null;

			return table.Cast<DictionaryEntry> ().ToDictionary (entry => (K)entry.Key, entry => (V)entry.Value);
		}

		// Dictionary extensions		
		public static string ToString<K, V> (this Dictionary<K, V> dictionary)
		{
			// An instance method wins over an extension, so dictionary.ToString() calls
			// Object.ToString. This overload is reached only as
			// CollectionsExtension.ToString(dictionary) and gives text like {a=1, b=2}.
			return ToString (dictionary, "{", ", ", "}");
		}

		public static string ToString<K, V> (this Dictionary<K, V> dictionary, string separator)
		{
			return ToString (dictionary, string.Empty, separator, string.Empty);
		}

		/// <summary>
		/// open is inserted only after the loop so the Length check does not put a separator before
		/// the first entry. Null gives the text null, and an empty dictionary gives open plus
		/// close, such as {}.
		/// </summary>
		public static string ToString<K, V> (this Dictionary<K, V> dictionary, string open, string separator, string close)
		{
			if (dictionary == null)
				return "null";

			StringBuilder builder = new StringBuilder ();
			foreach (KeyValuePair<K, V> entry in dictionary) {
				if (builder.Length > 0)
					builder.Append (separator);
				builder.AppendFormat ("{0}={1}", entry.Key, entry.Value);
			}
			builder.Insert (0, open).Append (close);
			return builder.ToString ();
		}

		/// <summary>
		/// Appends the specified dictionaries to this dictionary.
		/// Duplicates are overwritten with the values of the latter.
		/// </summary>
		public static void Append<K, V> (this IDictionary<K, V> me, params IDictionary<K, V>[] others)
		{
			// Writes through the indexer so a key already present takes the later value; null
			// dictionaries in others are skipped.
			foreach (var other in others) {
				if (other != null) {
					foreach (var pair in other) {
						me [pair.Key] = pair.Value;
					}
				}
			}
		}

		/// <summary>
		/// Merges the dictionaries into a new dictionary; duplicates are overwritten with the values of the latter.
		/// </summary>
		public static T MergeLeft<T, K, V> (this T me, params IDictionary<K, V>[] others) where T : IDictionary<K, V>, new()
		{
			// me itself is left unchanged. Example: me {a=1} with others {a=2, b=3} gives {a=2,
			// b=3}; a null me is skipped by Append.
			var newMap = new T ();
			newMap.Append (me);

			newMap.Append (others);
			return newMap;
		}


		public static TValue GetValueOrDefault<TKey, TValue> (this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
		{
			TValue value;
			return dictionary.TryGetValue (key, out value) ? value : defaultValue;
		}

		/// <summary>
		/// The provider runs only when the key is missing, so a costly default is never built on a
		/// hit.
		/// </summary>
		public static TValue GetValueOrDefault<TKey, TValue> (this IDictionary<TKey, TValue> dictionary, TKey key, System.Func<TValue> defaultValueProvider)
		{
			TValue value;
			return dictionary.TryGetValue (key, out value) ? value : defaultValueProvider ();
		}

		// Enumerable extensions	
		public static string ToString<T> (this IEnumerable<T> enumerable)
		{
			// As with dictionaries, only a static call reaches this overload; it gives text like
			// [1, 2, 3].
			return ToString (enumerable, "[", ", ", "]");
		}

		public static string ToString<T> (this IEnumerable<T> enumerable, string separator)
		{
			return ToString (enumerable, string.Empty, separator, string.Empty);
		}

		/// <summary>
		/// Same layout as the dictionary version, appending each element's text; a null element
		/// appends nothing.
		/// </summary>
		public static string ToString<T> (this IEnumerable<T> enumerable, string open, string separator, string close)
		{
			if (enumerable == null)
				return "null";

			StringBuilder builder = new StringBuilder ();
			foreach (T entry in enumerable) {
				if (builder.Length > 0)
					builder.Append (separator);
				builder.Append (entry);
			}
			builder.Insert (0, open).Append (close);
			return builder.ToString ();
		}
	}
}
