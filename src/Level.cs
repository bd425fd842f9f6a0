/*
 * Wraps one LevelInfo config record and turns it into play-ready data: objectives, consumable and
 * booster slot arrays, a drop-rate handler and a top-left-origin grid of tile descriptors. The
 * constructor copies size, turns and level data, then parses objectives, which sets the objective
 * bits and multi-tile id that the drop-rate setup reads later. Slot arrays, drop rates and tiles
 * are built on first access and then cached. Tile building loads the Tiled level for the same id,
 * maps each cell's layer codes onto a TileTypeDesc, and asks the drop rates for a colour when a
 * cell has none, so reading tiles can also build the drop rates. refreshDropRates regenerates tile
 * probabilities from the number of turns left.
 */
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using com.valnoza.config.generated;

/// <summary>
/// Fields stay at their defaults (-1 or null) until the constructor or the lazy getters fill them
/// in.
/// </summary>
public class Level {

    /// <summary>
    /// In objective lists this marks an entry to skip, and in consumable or booster lists it
    /// empties the slot at that index.
    /// </summary>
    public const string NONE = "NONE";
    public const string BOSS = "BOSS";
	public const string SUPER_GRUMPY = "SUPER_GRUMPY";
    
    /// <summary>
    /// Set to true only in the constructor, when the parsed objective bits overlap
    /// SPECIAL_MASK_MULTITILE.
    /// </summary>
    public bool _BossLevel;
    /// <summary>
    /// objToInt maps this name to -2, a key that is kept out of _ObjectiveBits.
    /// </summary>
    const string SCORE = "SCORE";
    public const int MAX_LEVELS = 30;	

    /// <summary>
    /// turnsAllowed reports this count for endless levels, whose real move count is 0.
    /// </summary>
    const int ENDLESS_FAKE_TURNS = 20;

    int _LevelId = -1;
    public int _MapIndex = -1;
    int _Width = -1;
    int _Height = -1;
    /// <summary>
    /// Stays -1 unless a boss or super-grumpy objective supplies its value; if several do, the last
    /// one wins.
    /// </summary>
    int _MultiTileID = -1;

    /// <summary>
    /// Row-major, with row 0 at the top; filled by readTileData on the first read of tiles.
    /// </summary>
    TileTypeDesc[] _Tiles;
    LevelInfo _LevelInfo;

    /// <summary>
    /// Holds the level data of the separately loaded Tiled level, not this instance's _LevelData.
    /// </summary>
    string _TileData;
    public string _LevelData;

    bool _EndlessTurns;
    /// <summary>
    /// Copied from MovesRemaining, where 0 means the level is endless.
    /// </summary>
    int _TurnsAllowed;
    
    int _NoSadMusicTurns;
    /// <summary>
    /// Worked out once, when dropRates is first built, and passed on each time probabilities are
    /// regenerated.
    /// </summary>
    bool _EasierBecauseOfTries;

    /// <summary>
    /// Cached result of getConsus: five slots, with per-level overrides applied on top of the
    /// defaults.
    /// </summary>
    com.valnoza.config.generated.ConsumablesEntry[] _LevelConsumables;
    /// <summary>
    /// Resolved once from config when the class is first used; getConsus copies these three into
    /// the first three of its five slots, so slots 3 and 4 start empty.
    /// </summary>
    public static readonly com.valnoza.config.generated.ConsumablesEntry[] DEFAULT_CONSUS = 
      new com.valnoza.config.generated.ConsumablesEntry[] {
        com.valnoza.config.generated.Config.Instance.ConsumablesManager.FindById("mic")
        , com.valnoza.config.generated.Config.Instance.ConsumablesManager.FindById("discoball")
        , com.valnoza.config.generated.Config.Instance.ConsumablesManager.FindById("applause")
    };

    /// <summary>
    /// Cached result of getBoosters, sized like DEFAULT_BOOSTERS.
    /// </summary>
    com.valnoza.config.generated.ConsumablesEntry[] _LevelBoosters;
    /// <summary>
    /// Five slots with slots 1 and 3 empty by default; a level can fill them through its Boosters
    /// list.
    /// </summary>
    public static readonly com.valnoza.config.generated.ConsumablesEntry[] DEFAULT_BOOSTERS = 
      new com.valnoza.config.generated.ConsumablesEntry[] {
        com.valnoza.config.generated.Config.Instance.ConsumablesManager.FindById("grow")
        , null
        , com.valnoza.config.generated.Config.Instance.ConsumablesManager.FindById("extraMoves")
        , null
        , com.valnoza.config.generated.Config.Instance.ConsumablesManager.FindById("happees")
    };

    /// <summary>
    /// OR of every non-negative objective bit value; the -1 and -2 keys add nothing to it.
    /// </summary>
    int _ObjectiveBits;
    /// <summary>
    /// Keys are objective bits, or -1 and -2 for NONE and SCORE; values are target counts, and boss
    /// or super-grumpy objectives always count 1.
    /// </summary>
    Dictionary<int, int> _Objectives;
    /// <summary>
    /// Filled with the same pairs as _Objectives but as a separate dictionary, so changing one
    /// leaves the other as parsed.
    /// </summary>
    Dictionary<int, int> _OriginalObjectives;

    /// <summary>
    /// Created on the first read of dropRates and kept for the life of this Level.
    /// </summary>
    DropRateHandler _DropRates;

    string _tileFlow;

    string _CurrentCellStr;

    /// <summary>
    /// Raw TileFlow string from the config, returned unchanged.
    /// </summary>
    public string tileFlow {
      get {
        return _tileFlow;
      }
    }
    
    /// <summary>
    /// Upper-cases the name first, so "score" and "SCORE" both give -2. Any name other than NONE or
    /// SCORE is looked up as a tile colour id and its Bits value is returned.
    /// </summary>
    public static int objToInt(string objectiveConfigName)
    {
        objectiveConfigName = objectiveConfigName.ToUpper();
        switch(objectiveConfigName)
        {
            case NONE: return -1;
            case SCORE: return -2;
            default: return com.valnoza.config.generated.Config.Instance.TileColorsManager.FindById(objectiveConfigName).Bits;
        }
    }

    /// <summary>
    /// -1 unless parseObjectives found a boss or super-grumpy objective.
    /// </summary>
    public int multiTileID
    {
        get { return _MultiTileID; }
    }

    /// <summary>
    /// Built on the first call and then returned from cache, so later edits to the returned array
    /// persist. Entry i of the level's list overrides slot i: NONE clears the slot, null or empty
    /// keeps the default, an id found in config replaces it, and an unknown id keeps the default.
    /// Example: {"", "NONE", "grow"} gives mic, empty, grow, empty, empty. The list may hold at
    /// most five entries, because the array has five slots.
    /// </summary>
    public com.valnoza.config.generated.ConsumablesEntry[] getConsus() {
      if (_LevelConsumables == null) { 
        
        _LevelConsumables = new com.valnoza.config.generated.ConsumablesEntry[5];
        DEFAULT_CONSUS.CopyTo(_LevelConsumables, 0);
        
          // The override list may be shorter than the slot array; slots past its end keep their
          // defaults.
          for (int i = 0, num = _LevelInfo.Consumables.Length; i < num; i++) {
            string lev = _LevelInfo.Consumables[i];
            
            if (NONE.Equals(lev)) {
              _LevelConsumables[i] = null;
              continue;
            }
            
            if (string.IsNullOrEmpty(lev)) {
              continue;
            }
            
            com.valnoza.config.generated.ConsumablesEntry consuTemp = com.valnoza.config.generated.Config.Instance.ConsumablesManager.FindById(lev);
            if (consuTemp != null) {
              _LevelConsumables[i] = consuTemp;
            }
          }
      }

      return _LevelConsumables;
    }

    /// <summary>
    /// Same override rules as getConsus, but the array takes its length from DEFAULT_BOOSTERS, so
    /// the level's Boosters list may hold at most that many entries.
    /// </summary>
    public com.valnoza.config.generated.ConsumablesEntry[] getBoosters() {
      if (_LevelBoosters == null) { 
        
        _LevelBoosters = new com.valnoza.config.generated.ConsumablesEntry[DEFAULT_BOOSTERS.Length];

        DEFAULT_BOOSTERS.CopyTo(_LevelBoosters, 0);
        
          for (int i = 0; i < _LevelInfo.Boosters.Length; i++) {
            string lev = _LevelInfo.Boosters[i];
            
            if (NONE.Equals(lev)) {
              _LevelBoosters[i] = null;
              continue;
            }
            
            if (string.IsNullOrEmpty(lev)) {
              continue;
            }
            
            com.valnoza.config.generated.ConsumablesEntry consuTemp = com.valnoza.config.generated.Config.Instance.ConsumablesManager.FindById(lev);
            if (consuTemp != null) {
              _LevelBoosters[i] = consuTemp;
            }
          }
      }

      return _LevelBoosters;
    }

    
    public int objectiveBits
    {
        get { return _ObjectiveBits; }
    }
    /// <summary>
    /// Built on first read. For a boss objective, the boss entry's tile colours are ORed into the
    /// bits handed to DropRateHandler.
    /// </summary>
    public DropRateHandler dropRates
    {
        get 
        {
            if (_DropRates == null)
            {
                int bossBits = 0;
                // Only boss levels look up the boss entry; _MultiTileID must hold a valid boss id
                // here, which parseObjectives provides.
                if((_ObjectiveBits & TileBase.SPECIAL_BITS_BOSS) > 0)
                {
                    com.valnoza.config.generated.BossEntry bossEntry = com.valnoza.config.generated.Config.Instance.BossManager.FindById(_MultiTileID);
                    bossBits = MultiTile.getMultiColorBitsFromEntryString(bossEntry.TileColors);
                }

                // _DropRates is assigned before refreshDropRates runs, so that call's own read of
                // dropRates finds the cached handler instead of building again.
                _DropRates = new DropRateHandler( _LevelInfo.DropRatesOfLevel, _ObjectiveBits | bossBits);
                int faileds = GeneralManager.GetFailCountForLevel(_LevelId);
                // The fail count must strictly exceed the threshold: with EasierAfterTries 3, four
                // fails makes it easier and three does not. Endless levels are never made easier.
                _EasierBecauseOfTries = faileds > _LevelInfo.EasierAfterTries && !_EndlessTurns;
                // Passing 0 turns left means the first probabilities are always the normal,
                // non-difficult ones.
                refreshDropRates(0);
            }

            return _DropRates;
        }
    }

    /// <summary>
    /// The first read loads and parses the Tiled level, which can in turn build dropRates.
    /// </summary>
    public TileTypeDesc[] tiles
    {
        get
        {
            if (_Tiles == null)
            {
                readTileData();
            }

            return _Tiles;
        }
    }

    /// <summary>
    /// Difficult rates apply only when the level is not endless and turnsLeft is between 1 and
    /// DifficultLastTurns inclusive. With DifficultLastTurns 5: 5 gives true, 6 gives false, 0
    /// gives false. A DifficultLastTurns of 0 turns the difficult rates off.
    /// </summary>
    public void refreshDropRates(int turnsLeft)
    {
        bool bUseDifficult = (!_EndlessTurns && turnsLeft > 0 && 
                              _LevelInfo.DifficultLastTurns > 0 && !(turnsLeft > _LevelInfo.DifficultLastTurns));
        dropRates.generateTileInitProbs(bUseDifficult, _EasierBecauseOfTries);
    }

    /// <summary>
    /// Runs once, from the constructor. ObjectiveValues must be at least as long as ObjectiveTypes,
    /// and a repeated objective type makes Dictionary.Add throw. Example: types {"SCORE"} with
    /// values {5000} gives key -2 with count 5000, and _ObjectiveBits stays 0.
    /// </summary>
    private void parseObjectives()
    {
        _ObjectiveBits = 0;
        _Objectives = new Dictionary<int, int>();
        _OriginalObjectives = new Dictionary<int, int>();

        for (int i = 0; i < _LevelInfo.ObjectiveTypes.Length; i++)
        {
            string objectiveTypeString = _LevelInfo.ObjectiveTypes[i];
            // The comparison is case-sensitive; a lower-case "none" goes through objToInt instead,
            // becomes key -1, and still adds no bits.
            if (NONE.Equals(objectiveTypeString))
                continue;

            int objectiveBits = objToInt(objectiveTypeString);
            int objectiveCount;

			// For these two kinds the configured value is an id, not a count, so it is stored as
			// the multi-tile id and the count is fixed at 1.
			if (objectiveBits == TileBase.SPECIAL_BITS_BOSS || objectiveBits == TileBase.SPECIAL_BITS_SUPER_GRUMPY) {
                objectiveCount = 1;
                _MultiTileID = _LevelInfo.ObjectiveValues[i];
            }
			else {
                objectiveCount = _LevelInfo.ObjectiveValues[i];
            }

            // Math.Max keeps -1 and -2 from setting every bit in the mask.
            _ObjectiveBits |= Math.Max(objectiveBits, 0);
            _Objectives.Add(objectiveBits, objectiveCount);
            _OriginalObjectives.Add(objectiveBits, objectiveCount);

            Debug.Log("Level Objective: " + objectiveTypeString + ":" + objectiveBits + ":" + objectiveCount);            
        }
    }

    /// <summary>
    /// Visits each layer in order and ORs the meaning of that cell's code into desc, so layers
    /// combine: "1" in layer 0 and "78" in layer 1 give a blue tile on a turntable background. An
    /// empty cell in any layer ends the scan there and returns what has been built so far. Health
    /// slots are assigned rather than ORed, so a later layer overwrites them. Codes not listed
    /// leave desc unchanged.
    /// </summary>
    private TileTypeDesc tiledIDtoDesc(string[][] layers, int index, TileTypeDesc desc)
    {
        if (layers.Length == 0)
        {
            return desc;
        }

        for (int i = 0; i < layers.Length; i++)
        {
            string[] layer = layers[i];
            if (layer [index].Length == 0)
            {
                return desc;                
            }

            // need to strip out all non numbers or weird stuff will happen like 8 ( interpreted as deliver ) tile 81 (super grumpy) will become red grumpy 
            string tiledData = Regex.Replace(layer [index], "[^.0-9]", String.Empty);
            switch (tiledData)
            {
            // Codes 1 to 5 are plain blue, yellow, purple, red and green; every coloured run below
            // repeats this colour order.
            case "1":
                desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                break;

            case "2":
                desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                break;

            case "3":
                desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                break;

            case "4":
                desc._ColorBits |= TileBase.COLOR_BITS_RED;
                break;

            case "5":
                desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                break;

            case "6":
                desc._Special |= TileBase.SPECIAL_BITS_HAPPEE;
                break;

            case "7":
                desc._Special |= TileBase.SPECIAL_BITS_GRUMPEE;
                break;

            case "8":
                desc._Special |= TileBase.SPECIAL_BITS_DELIVER;
                break;

            // Codes 9 to 13 are sleeping tiles with sleep health 1 in _Healths[1]; codes 25 to 29
            // are the same with health 2.
            case "9":
                desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                desc._Healths[1] = 1;
                break;

            case "10":
                desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                desc._Healths[1] = 1;
                break;

            case "11":
                desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                desc._Healths[1] = 1;
                break;

            case "12":
                desc._ColorBits |= TileBase.COLOR_BITS_RED;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                desc._Healths[1] = 1;
                break;

            case "13":
                desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                desc._Healths[1] = 1;
                break;

            case "14":
                desc._Special |= TileBase.SPECIAL_BITS_TOBOGGAN;
                break;

            // Codes 15, 16, 32 and 63 are recognised but add nothing, the same result as an
            // unlisted code.
            case "15":
            case "16":
                break;

            // Codes 17 to 21 are coloured tiles under ice with ice health 1 in _Healths[0]; 22 to
            // 24 put the same ice over happee, grumpee and deliver. Codes 33 to 40 repeat both
            // runs with ice health 2.
            case "17":
                desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                desc._Special |= TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                break;

            case "18":
                desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                desc._Special |= TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                break;

            case "19":
                desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                desc._Special |= TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                break;

            case "20":
                desc._ColorBits |= TileBase.COLOR_BITS_RED;
                desc._Special |= TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                break;

            case "21":
                desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                desc._Special |= TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                break;

            case "22":
                desc._Special |= TileBase.SPECIAL_BITS_ICE | TileBase.SPECIAL_BITS_HAPPEE;
                desc._Healths[0] = 1;
                break;

            case "23":
                desc._Special |= TileBase.SPECIAL_BITS_ICE | TileBase.SPECIAL_BITS_GRUMPEE;
                desc._Healths[0] = 1;
                break;

            case "24":
                desc._Special |= TileBase.SPECIAL_BITS_ICE | TileBase.SPECIAL_BITS_DELIVER;
                desc._Healths[0] = 1;
                break;

            case "25":
                desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                desc._Healths[1] = 2;
                break;

            case "26":
                desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                desc._Healths[1] = 2;
                break;

            case "27":
                desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                desc._Healths[1] = 2;
                break;

            case "28":
                desc._ColorBits |= TileBase.COLOR_BITS_RED;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                desc._Healths[1] = 2;
                break;

            case "29":
                desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE;
                desc._Healths[1] = 2;
                break;

            case "30":
                desc._Special |= TileBase.SPECIAL_BITS_BUBBLE_GRUMPEE;
                break;

            case "31":
                desc._Special |= TileBase.SPECIAL_BITS_BOSS;
                break;

            case "32":
                break;

            case "33":
                desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                desc._Special |= TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                break;

            case "34":
                desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                desc._Special |= TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                break;

            case "35":
                desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                desc._Special |= TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                break;

            case "36":
                desc._ColorBits |= TileBase.COLOR_BITS_RED;
                desc._Special |= TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                break;

            case "37":
                desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                desc._Special |= TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                break;

            case "38":
                desc._Special |= TileBase.SPECIAL_BITS_ICE | TileBase.SPECIAL_BITS_HAPPEE;
                desc._Healths[0] = 2;
                break;

            case "39":
                desc._Special |= TileBase.SPECIAL_BITS_ICE | TileBase.SPECIAL_BITS_GRUMPEE;
                desc._Healths[0] = 2;
                break;

            case "40":
                desc._Special |= TileBase.SPECIAL_BITS_ICE | TileBase.SPECIAL_BITS_DELIVER;
                desc._Healths[0] = 2;
                break;

            // Codes 41 to 45 combine ice and sleep with healths 1 and 1; 57 to 61 use ice 2 and
            // sleep 1, 73 to 77 ice 1 and sleep 2, and 89 to 93 ice 2 and sleep 2.
            case "41":
                desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                desc._Healths[1] = 1;
                break;

            case "42":
                desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                desc._Healths[1] = 1;
                break;

            case "43":
                desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                desc._Healths[1] = 1;
                break;

            case "44":
                desc._ColorBits |= TileBase.COLOR_BITS_RED;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                desc._Healths[1] = 1;
                break;

            case "45":
                desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                desc._Healths[1] = 1;
                break;

            // Colourless ice, with health 2 here and health 1 for code 62; such a cell gets a
            // random colour later, because ice does not make a colour optional unless
            // SPECIAL_MASK_COLOR_OPTIONAL says so.
            case "46":
                desc._Special |= TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                break;

            // Marks a cell that holds no tile at all.
            case "47":
                desc._NoTile = true;
                break;

            case "48":
                desc._Special |= TileBase.SPECIAL_BITS_INVISIBLE_TOBOGGAN;
                break;

            // Codes 49 to 53 are coloured fleas; 54 and 55 combine a flea with happee or grumpee.
            case "49":
                desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                desc._Special |= TileBase.SPECIAL_BITS_FLEA;
                break;

            case "50":
                desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                desc._Special |= TileBase.SPECIAL_BITS_FLEA;
                break;

            case "51":
                desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                desc._Special |= TileBase.SPECIAL_BITS_FLEA;
                break;

            case "52":
                desc._ColorBits |= TileBase.COLOR_BITS_RED;
                desc._Special |= TileBase.SPECIAL_BITS_FLEA;
                break;

            case "53":
                desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                desc._Special |= TileBase.SPECIAL_BITS_FLEA;
                break;

            case "54":
                desc._Special |= TileBase.SPECIAL_BITS_FLEA | TileBase.SPECIAL_BITS_HAPPEE;
                break;

            case "55":
                desc._Special |= TileBase.SPECIAL_BITS_FLEA | TileBase.SPECIAL_BITS_GRUMPEE;
                break;

            case "57":
                desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                desc._Healths[1] = 1;
                break;

            case "58":
                desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                desc._Healths[1] = 1;
                break;

            case "59":
                desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                desc._Healths[1] = 1;
                break;

            case "60":
                desc._ColorBits |= TileBase.COLOR_BITS_RED;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                desc._Healths[1] = 1;
                break;

            case "61":
                desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                desc._Healths[1] = 1;
                break;

            case "62":
                desc._Special |= TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                break;

            case "63":
                break;

            case "64":
                desc._Special |= TileBase.SPECIAL_BITS_OUT_OF_BOUNDS;
                break;

            case "73":
                desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                desc._Healths[1] = 2;
                break;

            case "74":
                desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                desc._Healths[1] = 2;
                break;

            case "75":
                desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                desc._Healths[1] = 2;
                break;

            case "76":
                desc._ColorBits |= TileBase.COLOR_BITS_RED;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                desc._Healths[1] = 2;
                break;

            case "77":
                desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 1;
                desc._Healths[1] = 2;
                break;

            // Codes 78 and 79 change only the cell background, so in another layer they can sit
            // under any tile code.
            case "78":
                desc._CellBG |= TileBase.BG_BITS_TURNTABLE;
                break;

            case "79":
                desc._CellBG |= TileBase.BG_BITS_MUSICAL_AURA;
                break;
            case "81":
                desc._Special |= TileBase.SPECIAL_BITS_SUPER_GRUMPY;
                break;
            case "89":
                desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                desc._Healths[1] = 2;
                break;

            case "90":
                desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                desc._Healths[1] = 2;
                break;

            case "91":
                desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                desc._Healths[1] = 2;
                break;

            case "92":
                desc._ColorBits |= TileBase.COLOR_BITS_RED;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                desc._Healths[1] = 2;
                break;

            case "93":
                desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                desc._Special |= TileBase.SPECIAL_BITS_SLEEPEE | TileBase.SPECIAL_BITS_ICE;
                desc._Healths[0] = 2;
                desc._Healths[1] = 2;
                break;

            // Codes 105 to 109 are totems in the usual five-colour order.
            case "105":
                desc._ColorBits |= TileBase.COLOR_BITS_BLUE;
                desc._Special |= TileBase.SPECIAL_BITS_TOTEM;
                break;

            case "106":
                desc._ColorBits |= TileBase.COLOR_BITS_YELLOW;
                desc._Special |= TileBase.SPECIAL_BITS_TOTEM;
                break;

            case "107":
                desc._ColorBits |= TileBase.COLOR_BITS_PURPLE;
                desc._Special |= TileBase.SPECIAL_BITS_TOTEM;
                break;

            case "108":
                desc._ColorBits |= TileBase.COLOR_BITS_RED;
                desc._Special |= TileBase.SPECIAL_BITS_TOTEM;
                break;

            case "109":
                desc._ColorBits |= TileBase.COLOR_BITS_GREEN;
                desc._Special |= TileBase.SPECIAL_BITS_TOTEM;
                break;

            }
        }
        return desc;
    }
    
    /// <summary>
    /// The Tiled level's data is split on ';' into layers, and each layer on ',' into cells. The
    /// layer array has one slot fewer than the segment count, so a trailing segment is not treated
    /// as a layer. "a,b;c,d;" has three segments and gives two layers, and a second layer is read
    /// only when there are exactly three. The data needs at least two segments for layers[0] to
    /// exist.
    /// </summary>
    private void readTileData()
    {
        Level tiledLevelData = GeneralManager.LoadTiledLevel(_LevelId);
        _TileData = tiledLevelData._LevelData;
        string[] layerLines = _TileData.Split(';');
        string[][] layers = new string[layerLines.Length -1][];
        layers[0] = layerLines[0].Split(',');
        if(layerLines.Length == 3)
        {
            layers[1] = layerLines[1].Split(',');
        }

        // Each layer must hold at least width × height cells, since every grid index is read from
        // it.
        int tilesLength = _Width * _Height;
        _Tiles = new TileTypeDesc[tilesLength];
        for(int i = 0; i < tilesLength; i++)
        {
            int x = i % _Width;
            int y = i / _Width;

            // Cells are read in source order but stored with rows flipped. With width 3 and height
            // 2, source cell 0 (x 0, y 0) is stored at (2 − 1 − 0) × 3 + 0 = 3, the start of the
            // last stored row.
            int index = (_Height - 1 - y) * _Width + x;  // convert to top left ( default is bottom left )
            TileTypeDesc intendedTileType = tiledIDtoDesc(layers, i, new TileTypeDesc());

            // check if tile color is random, set color using droprates if needed
            if( intendedTileType._ColorBits == 0 && (intendedTileType._Special & TileBase.SPECIAL_MASK_COLOR_OPTIONAL) == 0)
            {
                // Reading dropRates here may build the handler, so objectives must already be
                // parsed, which the constructor does.
                intendedTileType._ColorBits = dropRates.getRandomTileColorFromDroprates();
			}

			if( intendedTileType._ColorBits != 0 )
			{
			    // Every cell that ends up with a colour, including a randomly coloured one, gets 1
			    // in health slot 3; colourless cells keep whatever that slot already held.
			    intendedTileType._Healths[3] = 1;
			}

            _Tiles[index] = intendedTileType;
        }
    }

    public int turnsAllowed
    {
        // Endless levels report ENDLESS_FAKE_TURNS (20) instead of their stored 0.
        get { return _EndlessTurns ? ENDLESS_FAKE_TURNS : _TurnsAllowed; }
    }

    public bool endlessTurns
    {
        get { return _EndlessTurns; }
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so a caller's changes show up here while
    /// originalObjectives keeps the parsed values.
    /// </summary>
    public Dictionary<int, int> objectives
    {
        get { return _Objectives; }
    }

    public Dictionary<int, int> originalObjectives
    {
        get { return _OriginalObjectives; }
    }

    /// <summary>
    /// Joins the coordinates with a colon: (3, 7) gives "3:7".
    /// </summary>
    public static String createKey(int x, int y)
    {
        return  x.ToString() + ":" + y.ToString();
    }

    public int levelId
    {
        get { return _LevelId; }
    }

    public string levelIdAsString
    {
        get { return _LevelId.ToString(); }
    }

    public int width
    {
        get { return _Width; }          
    }

    public int height
    {
        get { return _Height; }
    }

    public int noSadMusicTurns
    {
        get { return _NoSadMusicTurns; }
    }

    /// <summary>
    /// Hands the tile to the drop-rate handler, building that handler first if this is the first
    /// use.
    /// </summary>
    public void initTileByPercentage(Tile tile)
    {
        dropRates.initTileByPercentage(tile);
    }

    /// <summary>
    /// Also builds the drop rates on first use.
    /// </summary>
    public Dictionary<int, int> tileInitProbsByColor
    {
        get { return dropRates.tileInitProbsByColor; }
    }

    /// <summary>
    /// Only copies config values and parses objectives; tiles, drop rates and slot arrays are left
    /// to their lazy getters. A MovesRemaining of 0 makes the level endless.
    /// </summary>
    public Level(LevelInfo info)
    {
        _LevelInfo = info;
        _LevelId = info.Id;
        _MapIndex = info.MapIndex;
        _Width = info.LevelWidth;
        _Height = info.LevelHeight;
        _LevelData = info.LevelData;
        _EndlessTurns = info.MovesRemaining == 0;

        _TurnsAllowed = info.MovesRemaining;
        _NoSadMusicTurns = info.NoSadMusicTurns;
        _tileFlow = info.TileFlow;

        // Must run before the boss check below, because it sets _ObjectiveBits and _MultiTileID.
        parseObjectives();
        
        // Any overlap with the multi-tile mask marks the level as a boss level; _BossLevel is not
        // reset to false elsewhere in this class.
        if ((objectiveBits & TileBase.SPECIAL_MASK_MULTITILE) > 0)
        {
            _BossLevel = true;
        }
    }
}
