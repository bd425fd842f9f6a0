/// <summary>
/// Holds the event name string used when a tile is collected.
/// </summary>
public struct TileEvents
{
    public const string TILE_COLLECT = "TileCollect";
}
