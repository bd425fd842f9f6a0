/// <summary>
/// A cell coordinate on the grid: x counts columns from the left, y rows from the bottom. A struct,
/// so a copy taken from a list or an out parameter is a value of its own.
/// </summary>
public struct GridPos
{
	public int x;
	public int y;

	public GridPos(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}
