// Replacement for the SimpleJSON library (its placeholder for missing keys), written from the game's callers.
using System.Collections;
using System.Collections.Generic;

namespace SimpleJSON
{
	/// <summary>
	/// What reading a missing key or index gives: it compares equal to null, reads as "" / 0 / false,
	/// and the first write through it creates the node (an object for a key, an array for an index,
	/// a scalar for a value) and adds it to the parent, so chains like x["a"][0]["b"] = v build the
	/// whole path. Reading AsInt, AsBool or AsArray also creates the key (as 0, false, an empty
	/// array). Once created, it passes everything on to the created node.
	/// </summary>
	internal sealed class JSONLazyCreator : JSONNode
	{
		private JSONNode _Parent;
		private readonly string _Key;
		private JSONNode _Created;

		public JSONLazyCreator(JSONNode aParent, string aKey)
		{
			_Parent = aParent;
			_Key = aKey;
		}

		public bool IsCreated
		{
			get { return (object)_Created != null; }
		}

		public JSONNode Created
		{
			get { return _Created; }
		}

		/// <summary>Creates the node once (adding it to the parent) and returns the node that exists.</summary>
		private JSONNode create(JSONNode aFresh)
		{
			if (!IsCreated)
			{
				_Created = aFresh;
				if (_Key == null)
					_Parent.Add(aFresh);
				else
					_Parent.Add(_Key, aFresh);
				_Parent = null;
			}
			return _Created;
		}

		public override JSONNode this[string aKey]
		{
			get { return IsCreated ? _Created[aKey] : new JSONLazyCreator(this, aKey); }
			set { create(new JSONClass())[aKey] = value; }
		}

		public override JSONNode this[int aIndex]
		{
			get { return IsCreated ? _Created[aIndex] : new JSONLazyCreator(this, null); }
			set { create(new JSONArray())[aIndex] = value; }
		}

		public override string Value
		{
			get { return IsCreated ? _Created.Value : string.Empty; }
			set { create(new JSONData(value)).Value = value; }
		}

		public override int Count
		{
			get { return IsCreated ? _Created.Count : 0; }
		}

		public override IEnumerable<string> Keys
		{
			get { return IsCreated ? _Created.Keys : new string[0]; }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			if (aKey == null)
				create(new JSONArray()).Add(aItem);
			else
				create(new JSONClass()).Add(aKey, aItem);
		}

		public override void Add(JSONNode aItem)
		{
			create(new JSONArray()).Add(aItem);
		}

		public override IEnumerator GetEnumerator()
		{
			return IsCreated ? _Created.GetEnumerator() : base.GetEnumerator();
		}

		public override int AsInt
		{
			get { return create(new JSONData("0")).AsInt; }
			set { create(new JSONData("0")).AsInt = value; }
		}

		public override bool AsBool
		{
			get { return create(new JSONData("false")).AsBool; }
			set { create(new JSONData("false")).AsBool = value; }
		}

		public override JSONArray AsArray
		{
			get { return create(new JSONArray()).AsArray; }
		}

		public override string ToString()
		{
			return IsCreated ? _Created.ToString() : string.Empty;
		}
	}
}
