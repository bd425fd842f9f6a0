// Replacement for the SimpleJSON library (its JSON.Parse entry point), written from the game's callers.
namespace SimpleJSON
{
	/// <summary>Entry point kept by the library beside JSONNode.Parse.</summary>
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
}
