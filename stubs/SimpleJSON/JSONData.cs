// Replacement for the SimpleJSON library (JSONData, its scalar node), written from the game's callers.
namespace SimpleJSON
{
	/// <summary>A scalar: its value is always kept as text, and it is written as a quoted string.</summary>
	public class JSONData : JSONNode
	{
		private string _Value;

		public JSONData(string aData)
		{
			_Value = aData ?? string.Empty;
		}

		public override string Value
		{
			get { return _Value; }
			set { _Value = value ?? string.Empty; }
		}

		public override string ToString()
		{
			return "\"" + Escape(_Value) + "\"";
		}
	}
}
