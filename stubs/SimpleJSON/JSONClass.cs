// Replacement for the SimpleJSON library (JSONClass, its object node), written from the game's callers.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// A JSON object whose keys keep their insertion order; setting an existing key replaces its value
	/// in place. Written as {"k":"v", "k2":"v2"}.
	/// </summary>
	public class JSONClass : JSONNode
	{
		private readonly List<string> _Keys = new List<string>();
		private readonly Dictionary<string, JSONNode> _Items = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				if (aKey != null && _Items.TryGetValue(aKey, out node))
					return node;
				return new JSONLazyCreator(this, aKey);
			}
			set { Add(aKey, value); }
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex >= 0 && aIndex < _Keys.Count)
					return _Items[_Keys[aIndex]];
				return new JSONLazyCreator(this, null);
			}
			set
			{
				if (aIndex >= 0 && aIndex < _Keys.Count)
					_Items[_Keys[aIndex]] = value;
				else
					Add(value);
			}
		}

		public override int Count
		{
			get { return _Keys.Count; }
		}

		public override IEnumerable<string> Keys
		{
			get { return _Keys.ToArray(); }
		}

		/// <summary>A null key gets a generated one, as an item added without a name.</summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			if (aKey == null)
				aKey = "_" + _Keys.Count;
			if (!_Items.ContainsKey(aKey))
				_Keys.Add(aKey);
			_Items[aKey] = resolve(aItem);
		}

		public override IEnumerator GetEnumerator()
		{
			foreach (string key in _Keys.ToArray())
				yield return _Items[key];
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("{");
			for (int i = 0; i < _Keys.Count; i++)
			{
				if (i > 0)
					sb.Append(", ");
				sb.Append('"').Append(Escape(_Keys[i])).Append("\":").Append(_Items[_Keys[i]].ToString());
			}
			return sb.Append('}').ToString();
		}
	}
}
