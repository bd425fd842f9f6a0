/*
 * A minimal key=value reader and writer. Load merges lines into a dictionary where the last
 * duplicate key wins, and keeps full-line # comments apart. Save writes a header as # lines, then
 * the kept comments, then every pair, so the comments lose their original positions.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Collections;

namespace Settings
{
	public class Properties
	{
		private const char SeparatorChar = '=';
		private const char CommentChar = '#';

		private Dictionary<string, string> properties = new Dictionary<string, string>();
		private List<string> comments = new List<string>();

		public Properties()
		{
		}

		public int Count { get { return properties.Count; } }

		public IEnumerable<string> PropertyNames { get { return properties.Keys; } }

		/// <summary>
		/// Blank lines are skipped. A # at the start keeps the line as a comment, and a # before
		/// the first = drops the line. Lines without = are skipped. A later # cuts the value even
		/// inside quotes. For example, a = "x" # c gives key a and value x after trimming and quote
		/// stripping. Comments accumulate across repeated Load calls on one instance.
		/// </summary>
		public void Load(TextReader reader)
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (string.IsNullOrEmpty(line))
				{
					// Ignore line
				}
				else
				{
					int separatorIdx = line.IndexOf(SeparatorChar);
					int commentIdx = line.IndexOf(CommentChar);

					if (commentIdx == 0)
					{
						comments.Add(line);
					}
					else if ((commentIdx > 0) && (commentIdx < separatorIdx))
					{
						// Separator char is a part of the comment
					}
					else
					{
						if (separatorIdx < 0)
						{
							continue;
						}
						// Parse Property
						string key = line.Substring(0, separatorIdx).Trim();
						string val = ((commentIdx < 0) ? line.Substring(separatorIdx + 1) : line.Substring(separatorIdx + 1, commentIdx - separatorIdx - 1)).Trim();

						// Trim Quotes if present
						if (val.Length >= 2 && ((val.StartsWith("\"") && val.EndsWith("\"")) || (val.StartsWith("'") && val.EndsWith("'"))))
						{
							val = val.Substring(1, val.Length - 2);
						}
						properties[key] = val;
					}
				}
			}
		}

		public void Set(string key, string value)
		{
			properties[key] = value;
		}

		/// <summary>
		/// Values are written raw without quotes, so a reloaded value that contains # is cut at
		/// that #.
		/// </summary>
		public void Save(TextWriter writer, string header = null)
		{
			if (!string.IsNullOrEmpty(header))
			{
				using (TextReader reader = new StringReader(header))
				{
					string outputLine;
					while ((outputLine = reader.ReadLine()) != null)
					{
						writer.WriteLine(string.Format("{0} {1}", CommentChar, outputLine));
					}
				}
			}

			if (comments.Count > 0)
			{
				foreach (var comment in comments)
				{
					writer.WriteLine(comment);
				}
			}

			foreach (var property in properties)
			{
				writer.WriteLine(string.Format("{0}={1}", property.Key, property.Value));
			}
		}

		public IDictionary<string, string> Export()
		{
			// Returns a copy; editing it leaves this set unchanged.
			return new Dictionary<string, string>(properties);
		}

		public void Import(Dictionary<string, string> imported)
		{
			this.properties.Append(imported);
		}

		public string GetProperty(string key)
		{
			string property;
			if (properties.TryGetValue(key, out property))
				return property;

			return null;
		}

		/// <summary>
		/// A null value removes the key instead of storing null.
		/// </summary>
		public void SetProperty(string key, string value)
		{
			if (value != null)
				properties[key] = value.ToString();
			else
				properties.Remove(key);
		}

		public void Clear()
		{
			properties.Clear();
		}
	}
}
