/*
 * Lookup wrappers over lists of config rows. Each manager holds a list of entries and finds one by
 * id with a linear scan, returning the first match or null when nothing matches. Entries are plain
 * property holders filled through their constructors and hold no logic. A manager keeps the list
 * reference it is given, so later changes to that list show up in lookups, and a null list makes
 * FindById throw.
 */
using System;
using System.Collections.Generic;

namespace com.valnoza.config.generated
{
	public class AchievementsManager
	{
		public AchievementsManager(List<AchievementsEntry> all)
		{
			All = all;
		}
	
		public List<AchievementsEntry> All { get; set; }

        /// <summary>
        /// Scans in list order, so with duplicate ids the earliest entry wins. Equals is called on
        /// each entry's Id, so an entry with a null Id throws, while a null id argument simply
        /// matches nothing.
        /// </summary>
        public AchievementsEntry FindById(string id)
        {
            // Count is read once, so entries added during the scan are not checked, and removals
            // can push the index past the end.
            int count = All.Count;
            for (int i = 0; i < count; i++)
            {
				AchievementsEntry p = All[i];
                if (p.Id.Equals(id))
                {
                    return p;
                }
            }
            return null;
        }
	}

    public class AchievementsEntry
    {
		/// <summary>
		/// All ten values are stored as given with no parsing, so Amounts and Rewards stay raw
		/// strings.
		/// </summary>
		public AchievementsEntry( string id, string type, string parameter, string amounts, string rewards, string nameTid, string descTid, string descTidPlural, string iconAtlas, string iconName )
		{
			Id = id;
			Type = type;
			Parameter = parameter;
			Amounts = amounts;
			Rewards = rewards;
			NameTid = nameTid;
			DescTid = descTid;
			DescTidPlural = descTidPlural;
			IconAtlas = iconAtlas;
			IconName = iconName;
		}
	
		public string Id { get; set; }
		public string Type { get; set; }
		public string Parameter { get; set; }
		public string Amounts { get; set; }
		public string Rewards { get; set; }
		public string NameTid { get; set; }
		public string DescTid { get; set; }
		public string DescTidPlural { get; set; }
		public string IconAtlas { get; set; }
		public string IconName { get; set; }
	}

    public class BossAbilitiesManager
    {
        public BossAbilitiesManager(List<BossAbilitiesEntry> all)
        {
            All = all;
        }

        public List<BossAbilitiesEntry> All { get; set; }

        /// <summary>
        /// Compares ints directly; duplicate ids resolve to the first entry in list order.
        /// </summary>
        public BossAbilitiesEntry FindById(int id)
        {
            foreach (BossAbilitiesEntry current in All)
            {
                if (current.Id == id)
                {
                    return current;
                }
            }
            return null;
        }
    }

    public class BossAbilitiesEntry
    {
        /// <summary>
        /// Each of the two ability slots, 1 and 2, takes the same four values, stored unchanged.
        /// </summary>
        public BossAbilitiesEntry(int id, string type1, int amount1, int specificColour1, int excludeOwnClour1, string type2, int amount2, int specificColour2, int excludeOwnClour2)
        {
            Id = id;
            Type1 = type1;
            Amount1 = amount1;
            SpecificColour1 = specificColour1;
            ExcludeOwnClour1 = excludeOwnClour1;
            Type2 = type2;
            Amount2 = amount2;
            SpecificColour2 = specificColour2;
            ExcludeOwnClour2 = excludeOwnClour2;
        }

        public int Id { get; set; }
        public string Type1 { get; set; }
        public int Amount1 { get; set; }
        public int SpecificColour1 { get; set; }
        public int ExcludeOwnClour1 { get; set; }
        public string Type2 { get; set; }
        public int Amount2 { get; set; }
        public int SpecificColour2 { get; set; }
        public int ExcludeOwnClour2 { get; set; }
    }

    public class BossAbilityTypesManager
    {
        public BossAbilityTypesManager(List<BossAbilityTypesEntry> all)
        {
            All = all;
        }

        public List<BossAbilityTypesEntry> All { get; set; }

        /// <summary>
        /// Uses the string == operator, which compares by value and does not throw when an entry's
        /// Id is null; a null id matches an entry whose Id is null.
        /// </summary>
        public BossAbilityTypesEntry FindById(string id)
        {
            foreach (BossAbilityTypesEntry current in All)
            {
                if (current.Id == id)
                {
                    return current;
                }
            }
            return null;
        }
    }

    public class BossAbilityTypesEntry
    {
        public BossAbilityTypesEntry(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
    }

    public class BossManager
    {
        public BossManager(List<BossEntry> all)
        {
            All = all;
        }

        public List<BossEntry> All { get; set; }

        public BossEntry FindById(int id)
        {
            foreach (BossEntry current in All)
            {
                if (current.Id == id)
                {
                    return current;
                }
            }
            return null;
        }
    }

    public class BossEntry
    {
        /// <summary>
        /// Values are stored as given; Width, Height and AttackEveryNTurns are not checked for zero
        /// or negatives here.
        /// </summary>
        public BossEntry(int id, int width, int height, string tileColors, int requiredToKill, string prefab, int attackEveryNTurns)
        {
            Id = id;
            Width = width;
            Height = height;
            TileColors = tileColors;
            RequiredToKill = requiredToKill;
            Prefab = prefab;
            AttackEveryNTurns = attackEveryNTurns;
        }

        public int Id { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string TileColors { get; set; }
        public int RequiredToKill { get; set; }
        public string Prefab { get; set; }
        public int AttackEveryNTurns { get; set; }
    }
}
