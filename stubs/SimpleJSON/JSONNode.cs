// Replacement for the SimpleJSON library (JSONNode, the base of its node model), written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// A node of a JSON tree. Every scalar is kept as a string; reading a missing key or index gives
	/// a placeholder that compares equal to null and, once assigned to, adds itself to its parent.
	/// The base node itself holds nothing (callers create it as an empty default).
	/// </summary>
	public class JSONNode : IEnumerable
	{
		public virtual JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set { Add(aKey, value); }
		}

		public virtual JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(this, null); }
			set { Add(value); }
		}

		public virtual string Value
		{
			get { return string.Empty; }
			set { }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual IEnumerable<string> Keys
		{
			get { return new string[0]; }
		}

		/// <summary>Adds under a key (objects) or at the end (arrays); a scalar ignores it.</summary>
		public virtual void Add(string aKey, JSONNode aItem)
		{
		}

		public virtual void Add(JSONNode aItem)
		{
			Add(null, aItem);
		}

		public virtual IEnumerator GetEnumerator()
		{
			yield break;
		}

		/// <summary>The integer the value reads as, 0 when it is not one; setting stores its text.</summary>
		public virtual int AsInt
		{
			get
			{
				int v;
				return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
			}
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}

		/// <summary>"true"/"false" as such; any other non-empty value reads as true.</summary>
		public virtual bool AsBool
		{
			get
			{
				bool v;
				return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value);
			}
			set { Value = value ? "true" : "false"; }
		}

		public virtual JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		public override string ToString()
		{
			return string.Empty;
		}

		/// <summary>The node's JSON text as UTF-8, in Base64.</summary>
		public virtual string SaveToBase64()
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(ToString()));
		}

		public static JSONNode LoadFromBase64(string aBase64)
		{
			return Parse(Encoding.UTF8.GetString(Convert.FromBase64String(aBase64)));
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s);
		}

		public static implicit operator string(JSONNode d)
		{
			return ReferenceEquals(d, null) ? null : d.Value;
		}

		/// <summary>The node to store for a value: a filled placeholder's node, "" for null or an empty one.</summary>
		internal static JSONNode resolve(JSONNode aNode)
		{
			JSONLazyCreator lazy = aNode as JSONLazyCreator;
			if ((object)lazy != null)
				aNode = lazy.Created;
			return (object)aNode != null ? aNode : new JSONData(string.Empty);
		}

		/// <summary>True for a null reference or a placeholder that was never filled.</summary>
		private static bool isMissing(object o)
		{
			if (o == null)
				return true;
			JSONLazyCreator lazy = o as JSONLazyCreator;
			return (object)lazy != null && !lazy.IsCreated;
		}

		/// <summary>
		/// Against null: true for a null reference or an unfilled placeholder. Against a string: the
		/// scalar's value. Otherwise reference equality.
		/// </summary>
		public static bool operator ==(JSONNode a, object b)
		{
			if (isMissing(a) || isMissing(b))
				return isMissing(a) && isMissing(b);
			string s = b as string;
			if (s != null)
				return resolve(a) is JSONData && a.Value == s;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal static string Escape(string aText)
		{
			if (aText == null)
				return string.Empty;
			StringBuilder sb = new StringBuilder(aText.Length + 2);
			foreach (char c in aText)
			{
				switch (c)
				{
					case '\\': sb.Append("\\\\"); break;
					case '\"': sb.Append("\\\""); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Lenient parse. A double quote switches quoted text on and off; outside quotes white space is
		/// skipped and any other character is part of the token, so unquoted keys and values are read,
		/// and a quote inside a value that is not escaped simply switches the mode (the text between
		/// stays part of the same token). Every scalar is kept as its text ("12", "true", "null"); an
		/// empty value is dropped. Returns null when the text holds no object or array.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			Stack<JSONNode> open = new Stack<JSONNode>();
			JSONNode ctx = null;
			StringBuilder token = new StringBuilder();
			string tokenName = string.Empty;
			bool quoted = false;

			for (int i = 0; i < aJSON.Length; i++)
			{
				char c = aJSON[i];
				if (c == '\\')
				{
					i++;
					if (i >= aJSON.Length)
						break;
					char e = aJSON[i];
					switch (e)
					{
						case 't': token.Append('\t'); break;
						case 'r': token.Append('\r'); break;
						case 'n': token.Append('\n'); break;
						case 'b': token.Append('\b'); break;
						case 'f': token.Append('\f'); break;
						case 'u':
							if (i + 4 < aJSON.Length)
							{
								token.Append((char)int.Parse(aJSON.Substring(i + 1, 4), NumberStyles.AllowHexSpecifier));
								i += 4;
							}
							break;
						default: token.Append(e); break;
					}
					continue;
				}
				if (c == '"')
				{
					quoted = !quoted;
					continue;
				}
				if (quoted)
				{
					token.Append(c);
					continue;
				}
				switch (c)
				{
					case '{':
					case '[':
						JSONNode container = (c == '{') ? (JSONNode)new JSONClass() : new JSONArray();
						if ((object)ctx != null)
							ctx.Add(tokenName, container);
						open.Push(container);
						ctx = container;
						tokenName = string.Empty;
						token.Length = 0;
						break;
					case '}':
					case ']':
						if (open.Count == 0)
							throw new FormatException("JSON Parse: too many closing brackets");
						open.Pop();
						if (token.Length > 0)
							ctx.Add(tokenName, new JSONData(token.ToString()));
						tokenName = string.Empty;
						token.Length = 0;
						if (open.Count > 0)
							ctx = open.Peek();
						break;
					case ':':
						tokenName = token.ToString();
						token.Length = 0;
						break;
					case ',':
						if (token.Length > 0 && (object)ctx != null)
							ctx.Add(tokenName, new JSONData(token.ToString()));
						tokenName = string.Empty;
						token.Length = 0;
						break;
					case ' ':
					case '\t':
					case '\r':
					case '\n':
						break;
					default:
						token.Append(c);
						break;
				}
			}
			if (quoted)
				throw new FormatException("JSON Parse: quotation marks are unbalanced");
			return ctx;
		}
	}
}
