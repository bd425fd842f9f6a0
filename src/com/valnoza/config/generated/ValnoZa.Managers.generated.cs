/*
 * Holds game configuration tables in memory as pairs of classes: an entry class that is a plain
 * record, and a manager class that wraps a list of those records. Each entry constructor copies
 * its arguments into public read-write properties and has no other logic. Each manager keeps the
 * list it is given as All and, for some tables, offers Find methods. Each Find method walks All
 * from the start and returns the first record whose field equals the argument, or null when none
 * does. No index or cache is built, so the managers hold no state except the list reference.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.valnoza.config.generated
{
    public class ConsumablesEntry
    {    
        /// <summary>
        /// Arguments are positional, and almost all are int, so passing them in the wrong order
        /// still compiles and silently swaps values. size1 to size3 fill BundleSize1 to
        /// BundleSize3, and price1 to price3 fill BundlePrice1 to BundlePrice3, in that order.
        /// </summary>
        public ConsumablesEntry(string id, string tid, int priceHC, int priceSC, int power, string iconGameBG, int unlockAtLevel, int isPreGame, string description, int rechargeTurns, int showInMenu, int confirm, int size1, int size2, int size3, int price1, int price2, int price3)
        {
            Id = id;
            Tid = tid;
            PriceHC = priceHC;
            PriceSC = priceSC;
            Power = power;
            IconGameBG = iconGameBG;
            UnlockAtLevel = unlockAtLevel;
            IsPreGame = isPreGame;
            Description = description;
            RechargeTurns = rechargeTurns;
            ShowInMenu = showInMenu;
            Confirm = confirm;
            BundleSize1 = size1;
            BundleSize2 = size2;
            BundleSize3 = size3;
            BundlePrice1 = price1;
            BundlePrice2 = price2;
            BundlePrice3 = price3;
        }

        /// <summary>
        /// Every property has a public setter, so an entry can change after it is built. A manager
        /// keeps references to the same entry objects, so such a change is seen by every holder of
        /// the entry.
        /// </summary>
        public string Id { get; set; }
        public string Tid { get; set; }
        public int PriceHC { get; set; }
        public int PriceSC { get; set; }
        public int Power { get; set; }
        public string IconGameBG { get; set; }
        public int UnlockAtLevel { get; set; }
        public int IsPreGame { get; set; }
        public string Description { get; set; }
        public int RechargeTurns { get; set; }
        public int ShowInMenu { get; set; }
        public int Confirm { get; set; }
        public int BundleSize1 { get; set; }
        public int BundleSize2 { get; set; }
        public int BundleSize3 { get; set; }
        public int BundlePrice1 { get; set; }
        public int BundlePrice2 { get; set; }
        public int BundlePrice3 { get; set; }
    }

    public class ConsumablesManager
    {
        /// <summary>
        /// Stores the caller's list reference, not a copy. Later adds or removes on that list show
        /// in All. A null list is accepted here, but any Find call then throws
        /// NullReferenceException, because foreach reads All.
        /// </summary>
        public ConsumablesManager(List<ConsumablesEntry> all)
        {
            All = all;
        }

        public List<ConsumablesEntry> All { get; set; }

        
        //region Find

        public ConsumablesEntry FindById (string id)
        {
			// Linear scan in list order, so the cost grows with the table size. With duplicate ids
			// the earliest entry wins. String == compares by value, ordinal and case-sensitive, so
			// "a" does not match "A". A null id matches an entry whose Id is null.
			foreach ( ConsumablesEntry e in All ) {
            	if (e.Id == id) {
            	    return e;
            	}
        	}
        	// Also reached when All is empty. Callers must handle null, because no exception marks
        	// a missing id.
        	return null;
        }    
    }
      
    public class DailyRewardsEntry
    {    
        /// <summary>
        /// Only stores three ints. How they combine into a reward is left to the callers of this
        /// type.
        /// </summary>
        public DailyRewardsEntry(int daily, int consecutivePerDayBonus, int daySevenBonus)
        {
            Daily = daily;
            ConsecutivePerDayBonus = consecutivePerDayBonus;
            DaySevenBonus = daySevenBonus;
        }

        public int Daily { get; set; }
        public int ConsecutivePerDayBonus { get; set; }
        public int DaySevenBonus { get; set; }
    }

    public class DailyRewardsManager
    {
        /// <summary>
        /// Has no Find method, so callers iterate or index All directly.
        /// </summary>
        public DailyRewardsManager(List<DailyRewardsEntry> all)
        {
            All = all;
        }

        public List<DailyRewardsEntry> All { get; set; }

    }
    
    public class DropRatesEntry
    {    
        /// <summary>
        /// Id comes first, followed by eleven ints in a fixed order. Because every argument is an
        /// int, a misordered call still compiles.
        /// </summary>
        public DropRatesEntry(int id, int green, int blue, int yellow, int purple, int red, int grumpy, int sleepy, int happy, int deliver, int flea, int bubbleGrumpee)
        {
            Id = id;
            Green = green;
            Blue = blue;
            Yellow = yellow;
            Purple = purple;
            Red = red;
            Grumpy = grumpy;
            Sleepy = sleepy;
            Happy = happy;
            Deliver = deliver;
            Flea = flea;
            BubbleGrumpee = bubbleGrumpee;
        }

        public int Id { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
        public int Yellow { get; set; }
        public int Purple { get; set; }
        public int Red { get; set; }
        public int Grumpy { get; set; }
        public int Sleepy { get; set; }
        public int Happy { get; set; }
        public int Deliver { get; set; }
        public int Flea { get; set; }
        public int BubbleGrumpee { get; set; }
    }

    public class DropRatesManager
    {
        public DropRatesManager(List<DropRatesEntry> all)
        {
            All = all;
        }

        public List<DropRatesEntry> All { get; set; }

        
        //region Find

        public DropRatesEntry FindById (int id)
        {
			// Int equality on Id. If two rows share an Id, only the first is ever returned.
			foreach ( DropRatesEntry e in All ) {
            	if (e.Id == id) {
            	    return e;
            	}
        	}
        	return null;
        }    
    }

    public class GrumpyBattleEntry
    {    
        /// <summary>
        /// TileColors is kept as one raw string. No parsing or checking happens here, so its format
        /// is whatever the callers expect.
        /// </summary>
        public GrumpyBattleEntry(int id, int width, int height, int requiredToKill, string tileColors, string prefab)
        {
            Id = id;
            Width = width;
            Height = height;
            RequiredToKill = requiredToKill;
            TileColors = tileColors;
            Prefab = prefab;
        }

        public int Id { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int RequiredToKill { get; set; }
        public string TileColors { get; set; }
        public string Prefab { get; set; }
    }

    public class GrumpyBattleManager
    {
        public GrumpyBattleManager(List<GrumpyBattleEntry> all)
        {
            All = all;
        }

        public List<GrumpyBattleEntry> All { get; set; }

        
        //region Find

        public GrumpyBattleEntry FindById (int id)
        {
			// Same first-match scan as the other managers. Returns null for an unknown id or an
			// empty list.
			foreach ( GrumpyBattleEntry e in All ) {
            	if (e.Id == id) {
            	    return e;
            	}
        	}
        	return null;
        }    
    }

    public class IAPEntry
    {    
        public IAPEntry(string id, string crmName)
        {
            Id = id;
            CrmName = crmName;
        }

        public string Id { get; set; }
        public string CrmName { get; set; }
    }

    public class IAPManager
    {
        /// <summary>
        /// Has no Find method. A lookup by Id means scanning All at the call site.
        /// </summary>
        public IAPManager(List<IAPEntry> all)
        {
            All = all;
        }

        public List<IAPEntry> All { get; set; }
    }

    public class MapViewsEntry
    {    
        /// <summary>
        /// The only field is Id, so a successful FindById gives back nothing beyond the id passed
        /// in. It serves only to check that the id exists.
        /// </summary>
        public MapViewsEntry(int id)
        {
            Id = id;
        }

        public int Id { get; set; }
    }

    public class MapViewsManager
    {
        public MapViewsManager(List<MapViewsEntry> all)
        {
            All = all;
        }

        public List<MapViewsEntry> All { get; set; }

        
        //region Find

        public MapViewsEntry FindById (int id)
        {
			// Returns the first entry with an equal Id, or null.
			foreach ( MapViewsEntry e in All ) {
            	if (e.Id == id) {
            	    return e;
            	}
        	}
        	return null;
        }    
    }

    public class ProgressRewardsEntry
    {    
        /// <summary>
        /// Only stores the five ints. How the intervals and rewards interact is decided by callers.
        /// </summary>
        public ProgressRewardsEntry(int interval1, int reward1, int interval2, int reward2, int bossReward)
        {
            Interval1 = interval1;
            Reward1 = reward1;
            Interval2 = interval2;
            Reward2 = reward2;
            BossReward = bossReward;
        }

        public int Interval1 { get; set; }
        public int Reward1 { get; set; }
        public int Interval2 { get; set; }
        public int Reward2 { get; set; }
        public int BossReward { get; set; }
    }

    public class ProgressRewardsManager
    {
        /// <summary>
        /// Has no Find method, so callers read All directly.
        /// </summary>
        public ProgressRewardsManager(List<ProgressRewardsEntry> all)
        {
            All = all;
        }

        public List<ProgressRewardsEntry> All { get; set; }

    }

    public class RoadBlocksEntry
    {    
        public RoadBlocksEntry(string id, int levelId, int order)
        {
            Id = id;
            LevelId = levelId;
            Order = order;
        }

        public string Id { get; set; }
        public int LevelId { get; set; }
        public int Order { get; set; }
    }

    public class RoadBlocksManager
    {
        /// <summary>
        /// Offers three independent finders. Each one rescans All, because no lookup by any key is
        /// precomputed.
        /// </summary>
        public RoadBlocksManager(List<RoadBlocksEntry> all)
        {
            All = all;
        }

        public List<RoadBlocksEntry> All { get; set; }

        
        //region Find

        public RoadBlocksEntry FindById (string id)
        {
			// String Id compared with ordinal, case-sensitive equality. The first match in list
			// order wins.
			foreach ( RoadBlocksEntry e in All ) {
            	if (e.Id == id) {
            	    return e;
            	}
        	}
        	return null;
        }
        public RoadBlocksEntry FindByLevelId (int levelId)
        {
			// Returns only the first entry for a level. With rows (a, 5, 1) and (b, 5, 2),
			// FindByLevelId(5) gives row a, and row b cannot be reached through this method.
			foreach ( RoadBlocksEntry e in All ) {
            	if (e.LevelId == levelId) {
            	    return e;
            	}
        	}
        	return null;
        }
        public RoadBlocksEntry FindByOrder (int order)
        {
			// Exact equality on Order. Order values need not be contiguous or sorted, because list
			// position, not Order, decides which duplicate is found.
			foreach ( RoadBlocksEntry e in All ) {
            	if (e.Order == order) {
            	    return e;
            	}
        	}
        	return null;
        }    
    }

    public class SalesEntry
    {    
        public SalesEntry(int durationHours)
        {
            DurationHours = durationHours;
        }

        public int DurationHours { get; set; }
    }

    public class SalesManager
    {
        /// <summary>
        /// Has no Find method, so callers read All directly.
        /// </summary>
        public SalesManager(List<SalesEntry> all)
        {
            All = all;
        }

        public List<SalesEntry> All { get; set; }
    }

    public class ScoreEntry
    {    
        /// <summary>
        /// Pairs a string Id with an int Amount. Lookups go through ScoreManager.FindById.
        /// </summary>
        public ScoreEntry(string id, int amount)
        {
            Id = id;
            Amount = amount;
        }

        public string Id { get; set; }
        public int Amount { get; set; }
    }

    public class ScoreManager
    {
        public ScoreManager(List<ScoreEntry> all)
        {
            All = all;
        }

        public List<ScoreEntry> All { get; set; }

        
        //region Find

        public ScoreEntry FindById (string id)
        {
			// Case-sensitive first match on Id, or null.
			foreach ( ScoreEntry e in All ) {
            	if (e.Id == id) {
            	    return e;
            	}
        	}
        	return null;
        }    
    }

    public class ScoreTiersEntry
    {    
        /// <summary>
        /// Items is stored by reference, not copied, so edits to the caller's list show up here.
        /// Null is accepted without a check.
        /// </summary>
        public ScoreTiersEntry(int id, int scoreLimit, List<ScoreTiersItemEntry> items)
        {
            Id = id;
            ScoreLimit = scoreLimit;
            Items = items;
        }

        public int Id { get; set; }
        public int ScoreLimit { get; set; }
        public List<ScoreTiersItemEntry> Items { get; set; }
    }

    public class ScoreTiersItemEntry
    {    
        /// <summary>
        /// Holds three strings as given. No splitting or validation of TidsToShow happens in this
        /// class.
        /// </summary>
        public ScoreTiersItemEntry(string name, string tidsToShow, string atlasName)
        {
            Name = name;
            TidsToShow = tidsToShow;
            AtlasName = atlasName;
        }

        public string Name { get; set; }
        public string TidsToShow { get; set; }
        public string AtlasName { get; set; }
    }

    public class ScoreTiersManager
    {
        public ScoreTiersManager(List<ScoreTiersEntry> all)
        {
            All = all;
        }

        public List<ScoreTiersEntry> All { get; set; }

        
        //region Find

        public ScoreTiersEntry FindById (int id)
        {
			// First entry whose Id is equal, or null.
			foreach ( ScoreTiersEntry e in All ) {
            	if (e.Id == id) {
            	    return e;
            	}
        	}
        	return null;
        }
        public ScoreTiersEntry FindByScoreLimit (int scoreLimit)
        {
			// Exact equality, not a range lookup. With tiers at ScoreLimit 100 and 200,
			// FindByScoreLimit(150) returns null instead of either tier.
			foreach ( ScoreTiersEntry e in All ) {
            	if (e.ScoreLimit == scoreLimit) {
            	    return e;
            	}
        	}
        	return null;
        }    
    }

    public class ScoreTunerEntry
    {    
        /// <summary>
        /// Four ints in the order of their names. This class applies none of them, so any scaling
        /// is done by callers.
        /// </summary>
        public ScoreTunerEntry(int multiplier1starPercent, int multiplier2starPercent, int multiplier3starPercent, int basePointsPerTile)
        {
            Multiplier1starPercent = multiplier1starPercent;
            Multiplier2starPercent = multiplier2starPercent;
            Multiplier3starPercent = multiplier3starPercent;
            BasePointsPerTile = basePointsPerTile;
        }

        public int Multiplier1starPercent { get; set; }
        public int Multiplier2starPercent { get; set; }
        public int Multiplier3starPercent { get; set; }
        public int BasePointsPerTile { get; set; }
    }

    public class ScoreTunerManager
    {
        public ScoreTunerManager(List<ScoreTunerEntry> all)
        {
            All = all;
        }

        public List<ScoreTunerEntry> All { get; set; }

    }

    public class SoftCurrencyEntry
    {    
        /// <summary>
        /// Six positional arguments. Id, GoldPrice and Amount are ints, while CurrencyIcon, Tid and
        /// Description are strings.
        /// </summary>
        public SoftCurrencyEntry(int id, int goldPrice, int amount, string currencyIcon, string tid, string description)
        {
            Id = id;
            GoldPrice = goldPrice;
            Amount = amount;
            CurrencyIcon = currencyIcon;
            Tid = tid;
            Description = description;
        }

        public int Id { get; set; }
        public int GoldPrice { get; set; }
        public int Amount { get; set; }
        public string CurrencyIcon { get; set; }
        public string Tid { get; set; }
        public string Description { get; set; }
    }

    public class SoftCurrencyManager
    {
        public SoftCurrencyManager(List<SoftCurrencyEntry> all)
        {
            All = all;
        }

        public List<SoftCurrencyEntry> All { get; set; }

        
        //region Find

        public SoftCurrencyEntry FindById (int id)
        {
			// Returns the first entry with an equal Id, or null.
			foreach ( SoftCurrencyEntry e in All ) {
            	if (e.Id == id) {
            	    return e;
            	}
        	}
        	return null;
        }    
    }

    public class StarterPackEntry
    {    
        /// <summary>
        /// Only stores three ints. Has no lookup key, so StarterPackManager offers no finder.
        /// </summary>
        public StarterPackEntry(int durationHours, int hcPrize, int scPrize)
        {
            DurationHours = durationHours;
            HcPrize = hcPrize;
            ScPrize = scPrize;
        }

        public int DurationHours { get; set; }
        public int HcPrize { get; set; }
        public int ScPrize { get; set; }
    }

    public class StarterPackManager
    {
        public StarterPackManager(List<StarterPackEntry> all)
        {
            All = all;
        }

        public List<StarterPackEntry> All { get; set; }
    }

    public class SuperSpawnEntry
    {    
        /// <summary>
        /// ChainLength is the key that SuperSpawnManager searches on. Prob1 and Prob2 are stored as
        /// given.
        /// </summary>
        public SuperSpawnEntry(int chainLength, int prob1, int prob2)
        {
            ChainLength = chainLength;
            Prob1 = prob1;
            Prob2 = prob2;
        }

        public int ChainLength { get; set; }
        public int Prob1 { get; set; }
        public int Prob2 { get; set; }
    }

    public class SuperSpawnManager
    {
        public SuperSpawnManager(List<SuperSpawnEntry> all)
        {
            All = all;
        }

        public List<SuperSpawnEntry> All { get; set; }

        
        //region Find

        public SuperSpawnEntry FindByChainLength (int chainLength)
        {
			// Only exact lengths match. With rows for 5 and 6, FindByChainLength(7) returns null
			// rather than the row for 6, so callers must cover lengths with no row.
			foreach ( SuperSpawnEntry e in All ) {
            	if (e.ChainLength == chainLength) {
            	    return e;
            	}
        	}
        	return null;
        }    
    }
    
    public class TileColorsEntry
    {    
        /// <summary>
        /// Each entry can be found by Id, Number or Bits through TileColorsManager. Nothing here
        /// checks that those keys are unique.
        /// </summary>
        public TileColorsEntry(string id, int number, int bits, int special)
        {
            Id = id;
            Number = number;
            Bits = bits;
            Special = special;
        }

        public string Id { get; set; }
        public int Number { get; set; }
        public int Bits { get; set; }
        public int Special { get; set; }
    }

    public class TileColorsManager
    {
        public TileColorsManager(List<TileColorsEntry> all)
        {
            All = all;
        }

        public List<TileColorsEntry> All { get; set; }

        
        //region Find

        public TileColorsEntry FindById (string id)
        {
			// Case-sensitive match on the string Id. The first hit wins.
			foreach ( TileColorsEntry e in All ) {
            	if (e.Id == id) {
            	    return e;
            	}
        	}
        	return null;
        }
        public TileColorsEntry FindByNumber (int number)
        {
			// Int match on Number. If Numbers repeat, later rows are not reachable through this
			// method.
			foreach ( TileColorsEntry e in All ) {
            	if (e.Number == number) {
            	    return e;
            	}
        	}
        	return null;
        }
        public TileColorsEntry FindByBits (int bits)
        {
			// Exact int equality on Bits, with no masking. A value that differs from a stored Bits
			// in any bit finds nothing, and the method returns null.
			foreach ( TileColorsEntry e in All ) {
            	if (e.Bits == bits) {
            	    return e;
            	}
        	}
        	return null;
        }    
    }

    public class TuningEntry
    {    
        /// <summary>
        /// Eleven positional arguments. LastLevelID is a string, while level ids elsewhere in this
        /// namespace, such as RoadBlocksEntry.LevelId and WorldsEntry.LevelIdStart, are ints, so
        /// comparing them needs a conversion.
        /// </summary>
        public TuningEntry(string lastLevelID, int heartSlotsBeginning, int heartSlotsMax, int heartRechargeMins, int roadBlockMinutes, int roadBlockCoinPrice, int fbConnectAwardCoins, int inviteSpamInterval, int connectSpamInterval, int difficultyIncreasePct, int difficultyDecreasePct)
        {
            LastLevelID = lastLevelID;
            HeartSlotsBeginning = heartSlotsBeginning;
            HeartSlotsMax = heartSlotsMax;
            HeartRechargeMins = heartRechargeMins;
            RoadBlockMinutes = roadBlockMinutes;
            RoadBlockCoinPrice = roadBlockCoinPrice;
            FbConnectAwardCoins = fbConnectAwardCoins;
            InviteSpamInterval = inviteSpamInterval;
            ConnectSpamInterval = connectSpamInterval;
            DifficultyIncreasePct = difficultyIncreasePct;
            DifficultyDecreasePct = difficultyDecreasePct;
        }

        public string LastLevelID { get; set; }
        public int HeartSlotsBeginning { get; set; }
        public int HeartSlotsMax { get; set; }
        public int HeartRechargeMins { get; set; }
        public int RoadBlockMinutes { get; set; }
        public int RoadBlockCoinPrice { get; set; }
        public int FbConnectAwardCoins { get; set; }
        public int InviteSpamInterval { get; set; }
        public int ConnectSpamInterval { get; set; }
        public int DifficultyIncreasePct { get; set; }
        public int DifficultyDecreasePct { get; set; }
    }

    public class TuningManager
    {
        /// <summary>
        /// Has no Find method. Callers pick the entry they need from All themselves.
        /// </summary>
        public TuningManager(List<TuningEntry> all)
        {
            All = all;
        }

        public List<TuningEntry> All { get; set; }

    }
    
    public class WorldsEntry
    {
        /// <summary>
        /// LevelIdStart is stored as an int, so it can be compared directly with
        /// RoadBlocksEntry.LevelId.
        /// </summary>
        public WorldsEntry(int id, int levelIdStart)
        {
            Id = id;
            LevelIdStart = levelIdStart;
        }

        public int Id { get; set; }
        public int LevelIdStart { get; set; }
    }
    
    public class WorldsManager
    {
        public WorldsManager(List<WorldsEntry> all)
        {
            All = all;
        }

        public List<WorldsEntry> All { get; set; }

        
        //region Find

        public WorldsEntry FindById (int id)
        {
			// Returns the first world with an equal Id, or null when the list has no such world.
			foreach ( WorldsEntry e in All ) {
            	if (e.Id == id) {
            	    return e;
            	}
        	}
        	return null;
        }    
    }
}
