/*
 * Holds the inspector-set colors for lines, totems, numbers, objective text and the grid
 * background, and hands out pooled tile graphics. Awake renames its GameObject to NAME, looks it
 * up by that name to set the static instance, and keeps it across scene loads, so get() keeps
 * returning it afterwards. Each tile property asks GamePlayPool for a free item of one prefab key
 * every time it is read and returns that item's component. Each of the three color dictionaries is
 * built from the color fields the first time it is read, and that same dictionary is returned from
 * then on.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class with color usage and sprite usage for all the game (saved in prefab GameModeAssets)
/// </summary>
public class GameModeAssets : MonoBehaviour
{

    const string NAME = "GameModeAssets";

    static GameModeAssets instance;

    /// <summary>
    /// Creates GameModeAssets instance in Awake and dont destroys (there shouldnt be another because this should be a singleton)
    /// </summary>
    void Awake()
    {
        name = NAME;
        // The rename just above is what lets GameObject.Find locate this object by NAME.
        instance = GameObject.Find(NAME).GetComponent<GameModeAssets>();
        // The object survives scene loads, so the static instance stays valid after the gameplay
        // scene closes.
        DontDestroyOnLoad(gameObject);
    }

    #region Tiles graphics

    /// <summary>
    /// Every read asks the pool for another free TILE_DEFAULT item, so callers should keep the
    /// result instead of reading the property twice. The other tile properties work the same way
    /// for their own keys.
    /// </summary>
    public TileGraphics TilePrefab
    {
        get
        {
            TileGraphics tile = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.TILE_DEFAULT).GetComponent<TileGraphics>();
            return tile;
        }
    }

    public BossTileGraphics BossPrefab
    {
        get
        {
            BossTileGraphics bossTile = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.TILE_BOSS).GetComponent<BossTileGraphics>();
            return bossTile;
        }
    }

    public SuperGrumpyTileGraphics MonotonyPrefab
    {
        get
        {
            SuperGrumpyTileGraphics tile = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.TILE_MONOTONY).GetComponent<SuperGrumpyTileGraphics>();
            return tile;
        }
    }

    public TotemTileGraphics MetronomePrefab
    {
        get
        {
            TotemTileGraphics tile = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.TILE_METRONOME).GetComponent<TotemTileGraphics>();
            return tile;
        }
    }

    public GridCellBGGraphic BGPrefab
    {
        get
        {
            GridCellBGGraphic tile = GamePlayPool.GetFreeItem(GamePlayPool.PrefabKey.TILE_BG).GetComponent<GridCellBGGraphic>();
            return tile;
        }
    }
    #endregion
    #region General Colors


    [Header("Line")]
    public Color _Red;
    public Color _Purple;
    public Color _Green;
    public Color _Blue;
    public Color _Yellow;
    public Color _Pink;


    [Header("Totem")]
    public Color _TotemRed;
    public Color _TotemPurple;
    public Color _TotemGreen;
    public Color _TotemBlue;
    public Color _TotemYellow;

    [Header("Numeros")]
    public Color _Rednum;
    public Color _Purplenum;
    public Color _Greennum;
    public Color _Bluenum;
    public Color _Yellownum;

    // Numbers for objectives
    public Color _ObjectiveTextRed;
    public Color _ObjectiveTextGreen;

    [Header("GridBg")]
    public Color _GridBg;


    /// <summary>
    /// Built on first read of LineColors and cached, so later changes to the color fields don't
    /// show up in it. The other two dictionaries behave the same way.
    /// </summary>
    private Dictionary<int, Color> lineColors;

    private Dictionary<int, Color> metronomeColors;


    private Dictionary<int, Color> numColors;


    /// <summary>
    /// Dictionary with the match of the tile with the color in line
    /// </summary>
    public Dictionary<int, Color> LineColors
    {
        get
        {
            if (lineColors == null)
            {
                lineColors = new Dictionary<int, Color>();
                lineColors.Add(TileBase.COLOR_BITS_RED, _Red);
                lineColors.Add(TileBase.COLOR_BITS_PURPLE, _Purple);
                lineColors.Add(TileBase.COLOR_BITS_GREEN, _Green);
                lineColors.Add(TileBase.COLOR_BITS_BLUE, _Blue);
                lineColors.Add(TileBase.COLOR_BITS_YELLOW, _Yellow);
                // COLOR_ALL is in this table only. Looking it up in MetronomeColors or NumColors
                // with the indexer throws KeyNotFoundException.
                lineColors.Add(TileBase.COLOR_ALL, _Pink);
            }
            return lineColors;
        }
    }

    /// <summary>
    /// Dictionary with the match of the tile with the color in metronome
    /// </summary>
    public Dictionary<int, Color> MetronomeColors
    {
        get
        {
            if (metronomeColors == null)
            {
                metronomeColors = new Dictionary<int, Color>();
                metronomeColors.Add(TileBase.COLOR_BITS_RED, _TotemRed);
                metronomeColors.Add(TileBase.COLOR_BITS_PURPLE, _TotemPurple);
                metronomeColors.Add(TileBase.COLOR_BITS_GREEN, _TotemGreen);
                metronomeColors.Add(TileBase.COLOR_BITS_BLUE, _TotemBlue);
                metronomeColors.Add(TileBase.COLOR_BITS_YELLOW, _TotemYellow);
            }
            return metronomeColors;
        }
    }

    /// <summary>
    /// Dictionary with the match of the tile with the color the number (in metronome and bosstile)
    /// </summary>
    public Dictionary<int, Color> NumColors
    {
        get
        {
            if (numColors == null)
            {
                numColors = new Dictionary<int, Color>();
                numColors.Add(TileBase.COLOR_BITS_RED, _Rednum);
                numColors.Add(TileBase.COLOR_BITS_PURPLE, _Purplenum);
                numColors.Add(TileBase.COLOR_BITS_GREEN, _Greennum);
                numColors.Add(TileBase.COLOR_BITS_BLUE, _Bluenum);
                numColors.Add(TileBase.COLOR_BITS_YELLOW, _Yellownum);
            }
            return numColors;
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Returns null until some GameModeAssets Awake has run.
    /// </summary>
    public static GameModeAssets get()
    {
        return instance;
    }
    #endregion
}
