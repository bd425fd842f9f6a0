// Replacement for the SimpleJSON library (JSONArray, its array node), written from the game's callers.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// A JSON array. Setting an index out of range appends (the index is not kept). Written as
	/// [ "a", "b" ], and an empty one as [  ].
	/// </summary>
	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> _List = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex >= 0 && aIndex < _List.Count)
					return _List[aIndex];
				return new JSONLazyCreator(this, null);
			}
			set
			{
				if (aIndex >= 0 && aIndex < _List.Count)
					_List[aIndex] = resolve(value);
				else
					Add(value);
			}
		}

		public override int Count
		{
			get { return _List.Count; }
		}

		/// <summary>Appends; an array has no keys, so the key is ignored.</summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			_List.Add(resolve(aItem));
		}

		public override IEnumerator GetEnumerator()
		{
			foreach (JSONNode node in _List.ToArray())
				yield return node;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("[ ");
			for (int i = 0; i < _List.Count; i++)
			{
				if (i > 0)
					sb.Append(", ");
				sb.Append(_List[i].ToString());
			}
			return sb.Append(" ]").ToString();
		}
	}
}
