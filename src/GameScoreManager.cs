/*
 * Keeps score and objective progress for the current level in static state. gameStarted must run
 * before any query: it calls Reset, binds the score labels, works out the previous star count, and
 * builds the collected and required counts keyed by objective bit. During play, analyseChain sets
 * per-tile points for a chain, objectiveNormalRemoved and objectiveSpecialRemoved count collected
 * tiles and add objective points to them, and addScore adds to the total and turn scores. Setting
 * gameWon switches scoring to finale values and slows score animations.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class for score management and game results + the turn score
/// </summary>
public static class GameScoreManager
{
    #region Variables and Constants
    /// <summary>
    /// A score of at least this value also shows the description label, but only while the game
    /// isn't won.
    /// </summary>
    private const float MIN_SCORE_MESSAGE = 800;
    private const float GRANDE_FINALE_POINT_FACTOR = 1.5f;
    /// <summary>
    /// shouldRandomSpawnSpecial refuses to spawn once this many matching tiles are on the grid.
    /// </summary>
    private const int MAX_OBJECTIVE_TILES_ON_BOARD = 2;
    private const int SCORE_TYPE = -1;
    public const int STAR_ONE = 1;
    public const int STAR_TWO = 2;
    public const int STAR_THREE = 3;
    private const float TIME_SCALE_GRANDE = 0.5f;

    private static int _TurnScore=0;
    private static int _TotalScore=0;

    private static int _TargetTotalScore=0;

    private static int _PreviousStarCount=0;

    /// <summary>
    /// Keys are single bits (1 &lt;&lt; the config tile number) and values are counts. It is null
    /// between Reset and gameStarted, so the queries below throw NullReferenceException in that
    /// window.
    /// </summary>
    private static Dictionary<int, int> _CollectedByType;

    /// <summary>
    /// Objective key to required count. Multi-tile objectives are stored as 1, and the target-score
    /// key -2 is held in _TargetTotalScore instead of here.
    /// </summary>
    private static Dictionary<int, int> _RequiredByType;

    private static int _DeliverableTotalStartingOffset = 0;

    private static InGameScore _ScoreAnim;

    private static InGameScoreDesc _ScoreAnimDesc;

    private static bool _GameWon = false;

    private static float _BoosterScoreFactor = 1f;

    /// <summary>
    /// Static readonly, so these config values are read once, when the class is first used.
    /// </summary>
    private static readonly int _ConfigBasePointsPerTile = com.valnoza.config.generated.Config.Instance.ScoreManager.FindById("basePointsPerTile").Amount;
    private static readonly int _ConfigCriticalCumulativeCount = com.valnoza.config.generated.Config.Instance.ScoreManager.FindById("criticalCumulativeCount").Amount;
    private static readonly int _ConfigChorusBonus = com.valnoza.config.generated.Config.Instance.ScoreManager.FindById("chorusBonus").Amount;
    private static readonly int _ConfigChorusPointsSpecial = com.valnoza.config.generated.Config.Instance.ScoreManager.FindById("chorusPointsPerSpecialTile").Amount;
    private static readonly int _ConfigBasePointsSpecial = com.valnoza.config.generated.Config.Instance.ScoreManager.FindById("basePointsPerSpecial").Amount;
    private static readonly int _ConfigBasePointsConsumableRemoved = com.valnoza.config.generated.Config.Instance.ScoreManager.FindById("consumablePointsPerTile").Amount;
    private static readonly int _ConfigGrandeFinaleTilePoints = com.valnoza.config.generated.Config.Instance.ScoreManager.FindById("grandeFinalePointerTile").Amount;

    #endregion

    /// <summary>
    /// Shows score animation in game UI
    /// </summary>
    /// <param name="score">received score</param>
    /// <param name="pos">Position where show up the animation</param>
    /// <param name="col">Color of the animation</param>
    public static void showScoreAnim(int score, Vector3 pos, Color col)
    {
        // After a win, animations play at TIME_SCALE_GRANDE, which is half speed.
        float speed = _GameWon ? TIME_SCALE_GRANDE : 1f;
        _ScoreAnim.Show(score, pos, speed, col);

        if (score >= MIN_SCORE_MESSAGE && !gameWon)
        {
            _ScoreAnimDesc.show(score, speed);
        }
    }
    #region Getters and Setter

    public static float BoosterScoreFactor
    {
        get
        {
            return _BoosterScoreFactor;
        }
        set
        {
            _BoosterScoreFactor = value;
        }
    }

    /// <summary>
    /// Returns the collected amount minus the required amount for the objective passed
    /// </summary>
    /// <param name="objectiveType"></param>
    /// <returns></returns>
    public static int getMissingFromObjective(int objectiveType)
    {
        int req = 0;
        if (objectiveType == -2)
        {
            req =  _TotalScore - _TargetTotalScore;
        }
        else if( _RequiredByType.TryGetValue(objectiveType, out req) )
        {
            req = _CollectedByType[objectiveType] - req;
        }
        
        return req;
        
    }

    /// <summary>
    /// returns the percentage for a specific objective towards his target
    /// </summary>
    /// <param name="objectiveType">objective eg. 1, 2, 4, 8, -2</param>
    /// <returns>between 0 and 1</returns>
    public static float getObjectiveDonePct(int objectiveType)
    {
        float res = 1f;
        int req = 0;
        if (objectiveType == -2)
        {
            res = _TotalScore / (float)_TargetTotalScore;
        } 
        else if (_RequiredByType.TryGetValue(objectiveType, out req))
        {
            res = _CollectedByType[objectiveType] / (float)req;
        }

        if (res > 1f)
        {
            return 1f;
        }
        return res;
    }

    /// <summary>
    /// returns a score from 0f to 1f that represents the levels goal completion
    /// </summary>
    /// <returns></returns>
    public static float getLevelGoalsMetRatio()
    {
        if (_GameWon)
        {
            return 1f;
        }

        // Score-target levels use this ratio alone, and it isn't capped: 1500 of 1000 returns 1.5.
        if (_TargetTotalScore > 0)
        {
            return _TotalScore / (float)_TargetTotalScore;
        }

        var game = GameManager.instance.game;

        if (game.bossTile != null)
        {
            // Boss levels use lost health, so 40 percent health left gives 0.6.
            return (100f - game.bossTile.getHealthPrc()) / 100f;
        }
        else
        {
            float delReq = 0;
            float delColl = 0;

            float reqTotal = 0;
            float colTotal = 0;

            foreach( KeyValuePair<int, int> kvp in _RequiredByType)
            {
                reqTotal += kvp.Value;

                if (kvp.Key == TileBase.SPECIAL_BITS_DELIVER)
                {
                    delReq = kvp.Value;
                }

                int col = 0;
                
                if (_CollectedByType.TryGetValue(kvp.Key, out col))
                {
                    if (kvp.Key == TileBase.SPECIAL_BITS_DELIVER)
                    {
                        delColl = col;
                    }

                    // Each count is capped at its requirement, so a surplus in one objective can't
                    // make up for another.
                    if (col > kvp.Value)
                    {
                        col = kvp.Value;
                    }

                    colTotal += col;
                }
            }

            float delOffset = 0f;

            // Deliverables still missing. Their partial progress is estimated below from how far
            // the matching tiles on the grid have moved.
            float delDif = delReq - delColl;

            float delDifRatio = delDif / reqTotal;

            if (delDif > 0)
            {
                float gridH = game.getGrid().getGridH();

                TileBase[] tiles = game.getGrid().getTiles();

                float delDifCount = delDif;

                for (int i = 0; i < tiles.Length && delDifCount > 0; i++)
                {
                    
                TileBase t = tiles[i];
                
                    if (t != null && 
                        t.getSpecialBits() == TileBase.SPECIAL_BITS_DELIVER && 
                        t.getY()>0)
                    {
                        // Each deliverable above row 0 adds (gridH - y) / gridH divided by delDif,
                        // and at most delDif tiles are taken in array order, so this is their
                        // average progress. For example, with gridH 10, delDif 2 and tiles at y 5
                        // and 8: (0.5 + 0.2) / 2 = 0.35.
                        delOffset += ( (gridH - t.getY())/ gridH) / delDif;

                        delDifCount--;
                    }
                }
            }
            
            // Missing deliverables are weighted by their share of all requirements. For example,
            // requirements of 4 deliverables and 6 others give reqTotal 10. With 2 and 4
            // collected, colTotal is 6 and delDifRatio is 0.2, so an offset of 0.35 yields 0.6 +
            // 0.07 = 0.67.
            return (colTotal / reqTotal) + (delOffset * delDifRatio);
        }
    }

    /// <summary>
    /// Determines if the level requires only Deliverable tiles ('C' type)
    /// </summary>
    /// <returns>True if one or more deliverables are needed and nothing else. False otherwise</returns>
    private static bool requiresOnlyDeliverables()
    {
        bool otherThanDeliverables = false;
        bool isDeliverable = false;

        foreach(KeyValuePair<int, int> kvp in _RequiredByType)
        {
            if (kvp.Key.Equals(TileBase.SPECIAL_BITS_DELIVER) && kvp.Value > 0)
            {
                isDeliverable = true;
            }
            else if(kvp.Value > 0)
            {
                otherThanDeliverables = true;
            }
        }
        return isDeliverable && !otherThanDeliverables;

    }

    /// <summary>
    /// implemented to make the line visually count worth
    /// </summary>
    /// <param name="chain"></param>
    public static void analyseChain(Chain chain)
    {
        _TurnScore = 0;

        int multiplier = 1;
        int score = 0;
        // Both factors truncate to int: base 10 with a booster of 1.25 gives 12, and after a win
        // 12 × 1.5 gives 18.
        int basepoints = (int)(_ConfigBasePointsPerTile * _BoosterScoreFactor);

        if (_GameWon)
        {
            basepoints = (int)( basepoints * GRANDE_FINALE_POINT_FACTOR);
        }

        List<Tile> tiles = chain.getTiles();
        for (int i = 0; i < tiles.Count; i++)
        {
            score = 0;
            

            if (i + 1 > _ConfigCriticalCumulativeCount)
            {
                multiplier++;
                score = basepoints * multiplier;
            }
            else
            {
                score = basepoints;
            }
            score *= tiles[i].getObjectiveWorth();

            tiles[i].points = score;
        }

        if (chain.resultsInChorus())
        {
            // The chorus bonus goes flat onto the last tile and isn't multiplied by worth or
            // booster.
            chain.getLastTile().points += _ConfigChorusBonus;
        }
    }

    /// <summary>
    /// Determines if the game is won or not
    /// </summary>
    public static bool gameWon
    {
        get { return _GameWon; }
        set { _GameWon = value; }
    }

    /// <summary>
    /// Returns the total score obtained on the level
    /// </summary>
    public static int totalScore
    {
        get { return _TotalScore; }
    }

    /// <summary>
    /// Adds the value to the collected score
    /// </summary>
    public static void addScore(int score)
    {
        // The only method that raises the total and turn scores; the analysis and removal methods
        // only set points on tiles.
        _TotalScore += score;
        _TurnScore += score;
    }


    /// <summary>
    /// Returns the points in the level obtained in that turn 
    /// </summary>
    public static int turnScore
    {
        get { return _TurnScore; }
    }


    /// <summary>
    /// resets the score collected in a turn
    /// </summary>
    public static void resetTurnScore()
    {
        _TurnScore = 0;
    }

    /// <summary>
    /// Returns the previous game result
    /// </summary>
    public static int previousStarCount
    {
        get { return _PreviousStarCount; }
    }

    /// <summary>
    /// Returns all different tiles to collect and the counter of each one
    /// </summary>
    public static Dictionary<int, int> collectedByType
    {
        get { return _CollectedByType; }
    }

    /// <summary>
    /// Get the total value of the starting value that the tiles had based on their positions on board
    /// </summary>
    public static int deliverableTotalStartingOffset
    {
        get
        {
            return _DeliverableTotalStartingOffset;
        }
        set
        {
            _DeliverableTotalStartingOffset = value;
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Boss-ability and bubble removals neither count nor score. Every set bit in the special range
    /// counts as its own objective, and groupsCollected has two slots, so bit may hold at most two
    /// such bits.
    /// </summary>
    public static void objectiveSpecialRemoved(Tile collectedTile, int bit, TileBase.CollectType collectType, int amount)
    {
        if (collectType == TileBase.CollectType.BOSS_ABILITY) return;

        if (collectType == TileBase.CollectType.BUBBLE) return;

        int index = 0;

        int[] groupsCollected = new int[2];

        // The loop starts at COLOR_COUNT_NORMALS, so the color bits below that are never counted
        // here.
        for (int i = TileBase.COLOR_COUNT_NORMALS; i <= TileBase.SPECIAL_BITS_LAST_COLLECTBLE_SHIFT; i++)
        {
            if ((bit & (1 << i)) > 0)
            {
                groupsCollected[index++] = 1 << i;
            }
        }

        // An absent key throws KeyNotFoundException. The catch logs it and skips any remaining
        // bits, but points are still assigned below.
        try
        { 
            for (int i = 0; i < index; i++)
            {
                _CollectedByType[groupsCollected[i]] += amount;
            }
        }
        catch(System.Exception)
        {
            Debug.LogError("Trying to increment objective " + bit + " but that type wasn't present in _CollectedByType");
        }

        int points = 0;

        // After a win, the tile's points are replaced by the fixed finale value. Otherwise the
        // special points times worth are added to its chain points.
        if (_GameWon)
        {
            if (collectedTile != null)
            {
                collectedTile.points = _ConfigGrandeFinaleTilePoints;
            }
        }
        else
        {
            if (collectType == TileBase.CollectType.CHORUS)
            {
                points = (int)(_ConfigChorusPointsSpecial * _BoosterScoreFactor);
            }
            else
            {
                points = (int)(_ConfigBasePointsSpecial * _BoosterScoreFactor);
            }

            if (collectedTile != null)
            {
                points = points * collectedTile.getObjectiveWorth();
                collectedTile.points += points;
            }

        }
    }

    /// <summary>
    /// Only MAGIC removals add base points here; the other types add 0 to the tile's chain points.
    /// bit must be a key set up by gameStarted, or the increment throws.
    /// </summary>
    public static void objectiveNormalRemoved(Tile collectedTile, int bit, TileBase.CollectType collectType, int amount)
    {
        int points = 0;

        if (collectType == TileBase.CollectType.MAGIC)
        {
            points = _ConfigBasePointsConsumableRemoved;
        }

        // Boss-ability and bubble removals skip counting but still reach the points step below.
        if (collectType != TileBase.CollectType.BOSS_ABILITY && 
            collectType != TileBase.CollectType.BUBBLE)
        {
            _CollectedByType[bit] += amount;
            if (!_GameWon)
            {
                // Achievement progress is recorded only before the game is won, so finale
                // collections don't count toward it.
                Achievements.instance.accumulateBy("COLLECT", Tile.getTileTypeName(bit), amount);
            }
        }

        if (collectedTile != null)
        {
            if (_GameWon)
            {
                collectedTile.points = _ConfigGrandeFinaleTilePoints;
            }
            else
            {
                points = points * collectedTile.getObjectiveWorth();
                collectedTile.points += points;
            }
        }
    }

    /// <summary>
    ///  Resets all stats, score, etc of game UI
    /// </summary>
    public static void Reset()
    {
        _GameWon = false;
        _TotalScore = _TargetTotalScore = _TurnScore = 0;
        _CollectedByType = null;
        _RequiredByType = null;
        _DeliverableTotalStartingOffset = 0;
        _BoosterScoreFactor = 1f;

        if (_ScoreAnim != null)
        {
            _ScoreAnim.Reset();
            _ScoreAnim = null;
        }

        if (_ScoreAnimDesc != null)
        {
            _ScoreAnimDesc.Hide();
            _ScoreAnimDesc = null;
        }

    }


    /// <summary>
    /// resets all variables and gathers required objectives to collect and the preivous stars obtained in this level
    /// </summary>
    public static void gameStarted(Level l)
    {
        Reset();

        _ScoreAnim = GameScope.Instance.InGameScoreLabel.GetComponent<InGameScore>();
        _ScoreAnimDesc = GameScope.Instance.InGameScoreDesc.GetComponent<InGameScoreDesc>();

        _PreviousStarCount = GeneralManager.RateProgression(GeneralManager.instance.levelIDToStart);
        int lastCompleted = GeneralManager.lastCompletedLevelID;
        // A level at or before the last completed one always reports at least one previous star,
        // even if its rating is 0.
        if (_PreviousStarCount < 1 && (GeneralManager.instance.levelIDToStart <= lastCompleted))
        {
            _PreviousStarCount = 1;
        }


        List<com.valnoza.config.generated.TileColorsEntry> configColorTiles = com.valnoza.config.generated.Config.Instance.TileColorsManager.All;
        _CollectedByType = new Dictionary<int, int>();

        foreach (com.valnoza.config.generated.TileColorsEntry cst in configColorTiles)
        {
            // For example, a config entry with Number 3 becomes key 8 with a count of 0.
            _CollectedByType.Add(1 << cst.Number, 0);
        }
        
        
        _RequiredByType = new Dictionary<int, int>();

        foreach (KeyValuePair<int, int> kvp in l.objectives)
        {
            if (kvp.Key == -2) // Target score
            {
                _TargetTotalScore = kvp.Value;
            }
            else if ((kvp.Key & TileBase.SPECIAL_MASK_MULTITILE) > 0)
            {
                // Multi-tile objectives need just one, whatever count the level lists.
                _RequiredByType[kvp.Key] = 1;
            }
            else
            {
                _RequiredByType[kvp.Key] = kvp.Value;
            }
        }
    }

    /// <summary>
    /// Method to sum the scores for the deliverable tiles in case the level requires them (in bonus e.g.)
    /// </summary>
    /// <returns></returns>

    public static int sumDeliverableOffsets()
    {
        int val = 0;

        GridRectangular grid = GameManager.instance.game.getGrid();
        for (int i = 0; i < grid.getGridW(); i++)
        {
            for (int j = 0; j < grid.getGridH(); j++)
            {
                Tile t = grid.getNonEmptyTile(i, j);
                if (t != null && t.specialMatches(TileBase.SPECIAL_BITS_DELIVER))
                {
                    val += t.getY();
                }
            }
        }

        return val;
    }

    /// <summary>
    /// Method to force the game as won (cheat) by setting the _GameWon variable true
    /// </summary>
    public static void cheatWin()
    {
        _GameWon = true;
    }

    /// <summary>
    /// Flea tiles may always spawn. Other types are refused once MAX_OBJECTIVE_TILES_ON_BOARD of
    /// them are on the grid. A required type may spawn only while the requirement exceeds the
    /// collected count plus those on the grid: with 5 required, 3 collected and 1 on the grid, 5
    /// &gt; 4 allows it. Types that aren't required may always spawn.
    /// </summary>
    public static bool shouldRandomSpawnSpecial(int specType)
    {
        if (specType == TileBase.SPECIAL_BITS_FLEA)
        {
            return true;
        }

        TileBase[] tiles = GameManager.instance.game.getGrid().getTiles();
        int currentSpecTiles = 0;
        for (int i = 0; i < tiles.Length; i++)
        {
            if (tiles[i] != null && tiles[i].specialMatches(specType))
            {
                currentSpecTiles++;
            }
        }

        if (currentSpecTiles >= MAX_OBJECTIVE_TILES_ON_BOARD)
        {
            return false;
        }

        int req = 0;
        if (_RequiredByType.TryGetValue(specType, out req))
        {
            int col = 0;
            if (_CollectedByType.TryGetValue(specType, out col))
            {
                Debug.Log("should we spawn special tile " + specType + ": " + req + " - " + col + " = " + (req > col));
                return req > col + currentSpecTiles;
            }
            // The type is required but has no collected entry, so spawning is allowed.
            return true;
        }
        else
        {
            return true;
        }


    }

    #endregion

}
