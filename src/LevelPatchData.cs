using SimpleJSON;

/// <summary>
/// One level entry of the server's config patch (see ConfigPatch): new moves, or MOVES_NO_CHANGE to
/// keep the level's own, and goals and drops as lists of one-key objects such as [{"BLUE":0}].
/// Goals and drops are null when the entry leaves them out.
/// </summary>
public class LevelPatchData
{
	public const int MOVES_NO_CHANGE = -100;

	public int id;
	public int moves;
	public JSONArray goals;
	public JSONArray drops;

	public LevelPatchData(int id, int moves, JSONArray goals, JSONArray drops)
	{
		this.id = id;
		this.moves = moves;
		this.goals = goals;
		this.drops = drops;
	}
}
