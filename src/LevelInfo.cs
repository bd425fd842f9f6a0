using System.Collections.Generic;
using SimpleJSON;
using com.valnoza.config.generated;

/// <summary>
/// The static description of one level, as read from Resources/Levels/Level_&lt;Id&gt;.json (the
/// member names are the names of the level file's properties). new Level(LevelInfo) builds the
/// playable level from it; a server config patch may change moves, goals and drop rates.
/// </summary>
public class LevelInfo
{
	const string SCORE = "SCORE";

	/// <summary>0-based level id (the file name's number).</summary>
	public int Id;
	public int MapIndex;
	public int LevelWidth;
	public int LevelHeight;
	/// <summary>
	/// The board: one or two layers of comma-separated Tiled codes, each layer ended by ';',
	/// rows from the bottom up (see Level.readTileData).
	/// </summary>
	public string LevelData = string.Empty;
	/// <summary>0 makes the level endless.</summary>
	public int MovesRemaining;
	public int NoSadMusicTurns;
	/// <summary>Order in which the tiles appear at the start (see TileFlowType).</summary>
	public string TileFlow = string.Empty;
	/// <summary>Tile colour ids (BLUE, GRUMPY, GOO, BOSS ...), SCORE or NONE; at least one.</summary>
	public string[] ObjectiveTypes = new string[0];
	/// <summary>Count per type, the target score for SCORE, the boss id for BOSS and SUPER_GRUMPY.</summary>
	public int[] ObjectiveValues = new int[0];
	/// <summary>Up to five consumable ids; "" keeps the default slot, "NONE" empties it.</summary>
	public string[] Consumables = new string[0];
	/// <summary>Up to five booster ids, as Consumables.</summary>
	public string[] Boosters = new string[0];
	/// <summary>Tile bits to drop weight; the colours come first.</summary>
	public Dictionary<int, int> DropRatesOfLevel = new Dictionary<int, int>();
	public int EasierAfterTries;
	public int DifficultLastTurns;

	/// <summary>
	/// A goal of the patch replaces the value of the same objective type, or is added as a new
	/// objective. A drop replaces the weight of its tile type or adds it; the colours are kept in
	/// front, since DropRateHandler draws colours from the front of its table.
	/// </summary>
	public void patch(LevelPatchData data)
	{
		if(data.moves != LevelPatchData.MOVES_NO_CHANGE)
		{
			MovesRemaining = data.moves;
		}

		string name;
		int value;
		if(data.goals != null)
		{
			for(int i = 0; i < data.goals.Count; ++i)
			{
				if(readEntry(data.goals[i], out name, out value))
				{
					setGoal(name, value);
				}
			}
		}

		if(data.drops != null)
		{
			Dictionary<int, int> drops = new Dictionary<int, int>(DropRatesOfLevel);
			for(int i = 0; i < data.drops.Count; ++i)
			{
				if(readEntry(data.drops[i], out name, out value) && name != SCORE)
				{
					drops[Config.Instance.TileColorsManager.FindById(name).Bits] = value;
				}
			}

			DropRatesOfLevel = new Dictionary<int, int>();
			foreach(KeyValuePair<int, int> kvp in drops)
			{
				if((kvp.Key & TileBase.COLOR_ALL) != 0)
				{
					DropRatesOfLevel.Add(kvp.Key, kvp.Value);
				}
			}
			foreach(KeyValuePair<int, int> kvp in drops)
			{
				if((kvp.Key & TileBase.COLOR_ALL) == 0)
				{
					DropRatesOfLevel.Add(kvp.Key, kvp.Value);
				}
			}
		}
	}

	void setGoal(string name, int value)
	{
		for(int i = 0; i < ObjectiveTypes.Length; ++i)
		{
			if(name.Equals(ObjectiveTypes[i].ToUpper()))
			{
				ObjectiveValues[i] = value;
				return;
			}
		}

		string[] types = new string[ObjectiveTypes.Length + 1];
		int[] values = new int[ObjectiveValues.Length + 1];
		ObjectiveTypes.CopyTo(types, 0);
		ObjectiveValues.CopyTo(values, 0);
		types[ObjectiveTypes.Length] = name;
		values[ObjectiveValues.Length] = value;
		ObjectiveTypes = types;
		ObjectiveValues = values;
	}

	/// <summary>
	/// Reads a one-key object such as {"GREEN":33}. The key is looked for among the tile colour ids
	/// and SCORE; anything else is skipped.
	/// </summary>
	static bool readEntry(JSONNode entry, out string name, out int value)
	{
		foreach(TileColorsEntry colour in Config.Instance.TileColorsManager.All)
		{
			if(entry[colour.Id] != null)
			{
				name = colour.Id;
				value = entry[colour.Id].AsInt;
				return true;
			}
		}

		if(entry[SCORE] != null)
		{
			name = SCORE;
			value = entry[SCORE].AsInt;
			return true;
		}

		name = null;
		value = 0;
		return false;
	}
}
