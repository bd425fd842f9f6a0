//____________________________CODE - GENERATED_____________________________

namespace com.valnoza.config.generated
{
	/// <summary>
	/// This routine provides convinient access to the corresponding configuration table entries.
	/// </summary> 
	public  class Config 
	{
		// Label id for value at 0
		public const string ROADBLOCKS_ID_FIRST = "First";

		// Column Name: levelId
		// Column Index: 2
		// Based on the C# Type: System.Int32
		// Meta-Data based Type: number
		public const int ROADBLOCKS_LEVELID_24 = 24;

		// Column Name: order
		// Column Index: 3
		// Based on the C# Type: System.Int32
		// Meta-Data based Type: number
		public const int ROADBLOCKS_ORDER_0 = 0;

		// Label id for value at 40
		public const string ROADBLOCKS_ID_SECOND = "Second";

		// Column Name: levelId
		// Column Index: 2
		// Based on the C# Type: System.Int32
		// Meta-Data based Type: number
		public const int ROADBLOCKS_LEVELID_40 = 40;

		// Column Name: order
		// Column Index: 3
		// Based on the C# Type: System.Int32
		// Meta-Data based Type: number
		public const int ROADBLOCKS_ORDER_1 = 1;

		// Label id for value at 60
		public const string ROADBLOCKS_ID_THIRD = "Third";

		// Column Name: levelId
		// Column Index: 2
		// Based on the C# Type: System.Int32
		// Meta-Data based Type: number
		public const int ROADBLOCKS_LEVELID_60 = 60;

		// Column Name: order
		// Column Index: 3
		// Based on the C# Type: System.Int32
		// Meta-Data based Type: number
		public const int ROADBLOCKS_ORDER_2 = 2;

		// Label id for value at 80
		public const string ROADBLOCKS_ID_FOURTH = "Fourth";

		// Column Name: levelId
		// Column Index: 2
		// Based on the C# Type: System.Int32
		// Meta-Data based Type: number
		public const int ROADBLOCKS_LEVELID_80 = 80;

		// Column Name: order
		// Column Index: 3
		// Based on the C# Type: System.Int32
		// Meta-Data based Type: number
		public const int ROADBLOCKS_ORDER_3 = 3;

		// Label id for value at 100
		public const string ROADBLOCKS_ID_FIFTH = "Fifth";

		// Column Name: levelId
		// Column Index: 2
		// Based on the C# Type: System.Int32
		// Meta-Data based Type: number
		public const int ROADBLOCKS_LEVELID_100 = 100;

		// Label id for value at 120
		public const string ROADBLOCKS_ID_SIXTH = "Sixth";

		// Column Name: levelId
		// Column Index: 2
		// Based on the C# Type: System.Int32
		// Meta-Data based Type: number
		public const int ROADBLOCKS_LEVELID_120 = 120;

		// Label id for value at 130
		public const string ROADBLOCKS_ID_SEVENTH = "Seventh";

		// Label id for value at 0
		public const int WORLDS_ID_0 = 0;

		// Label id for value at 1
		public const int WORLDS_ID_1 = 1;

		// Label id for value at 2
		public const int WORLDS_ID_2 = 2;

		// Label id for value at 3
		public const int WORLDS_ID_3 = 3;

		// Label id for value at 4
		public const int WORLDS_ID_4 = 4;

		// Label id for value at @superTurn
		public const string CONSUMABLES_ID_SUPERTURN = "superTurn";

		// Label id for value at @mic
		public const string CONSUMABLES_ID_MARACA = "mic";

		// Label id for value at @discoball
		public const string CONSUMABLES_ID_HARP = "discoball";

		// Label id for value at @applause
		public const string CONSUMABLES_ID_DRUMS = "applause";

		// Label id for value at @notes
		public const string CONSUMABLES_ID_MAGICDUSTTRIANGLE = "notes";

		// Label id for value at @soundbox
		public const string CONSUMABLES_ID_TRUMPETCLEANSER = "soundbox";

		// Label id for value at @spots
		public const string CONSUMABLES_ID_TOTEMRATTLE = "spots";

		// Label id for value at @bubbleToHappee
		public const string CONSUMABLES_ID_BUBBLE_TO_HAPPEE = "bubbleToHappee";

		// Label id for value at @happees
		public const string CONSUMABLES_ID_HAPPEES = "happees";

		// Label id for value at @grow
		public const string CONSUMABLES_ID_GROW = "grow";

		// Label id for value at @extraMoves
		public const string CONSUMABLES_ID_EXTRAMOVES = "extraMoves";

		// Label id for value at @10extraMoves
		public const string CONSUMABLES_ID_10_EXTRAMOVES = "10extraMoves";

		// Label id for value at @expandChorus
		public const string CONSUMABLES_ID_EXPANDCHORUS = "expandChorus";

		// Label id for value at 0
		public const int DROPRATES_ID_0 = 0;

		// Label id for value at 1
		public const int DROPRATES_ID_1 = 1;

		// Label id for value at 2
		public const int DROPRATES_ID_2 = 2;

		// Label id for value at 3
		public const int DROPRATES_ID_3 = 3;

		// Label id for value at 4
		public const int DROPRATES_ID_4 = 4;

		// Label id for value at 5
		public const int DROPRATES_ID_5 = 5;

		// Label id for value at 6
		public const int DROPRATES_ID_6 = 6;

		// Label id for value at 7
		public const int DROPRATES_ID_7 = 7;

		// Label id for value at 8
		public const int DROPRATES_ID_8 = 8;

		// Label id for value at 9
		public const int DROPRATES_ID_9 = 9;

		// Label id for value at 10
		public const int DROPRATES_ID_10 = 10;

		// Label id for value at 11
		public const int DROPRATES_ID_11 = 11;

		// Label id for value at 12
		public const int DROPRATES_ID_12 = 12;

		// Label id for value at 13
		public const int DROPRATES_ID_13 = 13;

		// Label id for value at 14
		public const int DROPRATES_ID_14 = 14;

		// Label id for value at 15
		public const int DROPRATES_ID_15 = 15;

		// Label id for value at 16
		public const int DROPRATES_ID_16 = 16;

		// Label id for value at 17
		public const int DROPRATES_ID_17 = 17;

		// Label id for value at 18
		public const int DROPRATES_ID_18 = 18;

		// Label id for value at 19
		public const int DROPRATES_ID_19 = 19;

		// Label id for value at 20
		public const int DROPRATES_ID_20 = 20;

		// Label id for value at 21
		public const int DROPRATES_ID_21 = 21;

		// Label id for value at 22
		public const int DROPRATES_ID_22 = 22;

		// Label id for value at 23
		public const int DROPRATES_ID_23 = 23;

		// Label id for value at 24
		public const int DROPRATES_ID_24 = 24;

		// Label id for value at 25
		public const int DROPRATES_ID_25 = 25;

		// Label id for value at 26
		public const int DROPRATES_ID_26 = 26;

		// Label id for value at 27
		public const int DROPRATES_ID_27 = 27;

		// Label id for value at 28
		public const int DROPRATES_ID_28 = 28;

		// Label id for value at 29
		public const int DROPRATES_ID_29 = 29;

		// Label id for value at 30
		public const int DROPRATES_ID_30 = 30;

		// Label id for value at 1
		public const int MAPVIEWS_ID_1 = 1;

		// Label id for value at 2
		public const int MAPVIEWS_ID_2 = 2;

		// Label id for value at 3
		public const int MAPVIEWS_ID_3 = 3;

		// Label id for value at 4
		public const int MAPVIEWS_ID_4 = 4;

		// Label id for value at 5
		public const int MAPVIEWS_ID_5 = 5;

		// Label id for value at 6
		public const int MAPVIEWS_ID_6 = 6;

		// Label id for value at 7
		public const int MAPVIEWS_ID_7 = 7;

		// Label id for value at 1
		public const int BOSS_ID_1 = 1;

		// Label id for value at 2
		public const int BOSS_ID_2 = 2;

		// Label id for value at 3
		public const int BOSS_ID_3 = 3;

		// Label id for value at 4
		public const int BOSS_ID_4 = 4;

		// Label id for value at 5
		public const int BOSS_ID_5 = 5;

		// Label id for value at 6
		public const int BOSS_ID_6 = 6;

		// Label id for value at 7
		public const int BOSS_ID_7 = 7;

		// Label id for value at 8
		public const int BOSS_ID_8 = 8;

		// Label id for value at 9
		public const int BOSS_ID_9 = 9;

		// Label id for value at 10
		public const int BOSS_ID_10 = 10;

		// Label id for value at 11
		public const int BOSS_ID_11 = 11;

		// Label id for value at 1
		public const int GRUMPYBATTLE_ID_1 = 1;

		// Label id for value at 2
		public const int GRUMPYBATTLE_ID_2 = 2;

		// Label id for value at 3
		public const int GRUMPYBATTLE_ID_3 = 3;

		// Label id for value at 4
		public const int GRUMPYBATTLE_ID_4 = 4;

		// Label id for value at 5
		public const int GRUMPYBATTLE_ID_5 = 5;

		// Label id for value at 6
		public const int GRUMPYBATTLE_ID_6 = 6;

		// Label id for value at 7
		public const int GRUMPYBATTLE_ID_7 = 7;

		// Label id for value at 8
		public const int GRUMPYBATTLE_ID_8 = 8;

		// Label id for value at 9
		public const int GRUMPYBATTLE_ID_9 = 9;

		// Label id for value at 10
		public const int GRUMPYBATTLE_ID_10 = 10;

		// Label id for value at 1
		public const int BOSSABILITIES_ID_1 = 1;

		// Label id for value at 2
		public const int BOSSABILITIES_ID_2 = 2;

		// Label id for value at 3
		public const int BOSSABILITIES_ID_3 = 3;

		// Label id for value at 4
		public const int BOSSABILITIES_ID_4 = 4;

		// Label id for value at 5
		public const int BOSSABILITIES_ID_5 = 5;

		// Label id for value at 6
		public const int BOSSABILITIES_ID_6 = 6;

		// Label id for value at 7
		public const int BOSSABILITIES_ID_7 = 7;

		// Label id for value at 8
		public const int BOSSABILITIES_ID_8 = 8;

		// Label id for value at 9
		public const int BOSSABILITIES_ID_9 = 9;

		// Label id for value at 10
		public const int BOSSABILITIES_ID_10 = 10;

		// Label id for value at 11
		public const int BOSSABILITIES_ID_11 = 11;

		// Label id for value at removePiece
		public const string BOSSABILITYTYPES_ID_REMOVEPIECE = "removePiece";

		// Label id for value at switchColour
		public const string BOSSABILITYTYPES_ID_SWITCHCOLOUR = "switchColour";

		// Label id for value at switchToGrumpy
		public const string BOSSABILITYTYPES_ID_SWITCHTOGRUMPY = "switchToGrumpy";

		// Label id for value at healSelf
		public const string BOSSABILITYTYPES_ID_HEALSELF = "healSelf";

		// Label id for value at giveFleas
		public const string BOSSABILITYTYPES_ID_GIVEFLEAS = "giveFleas";

		// Label id for value at GREEN
		public const string TILECOLORS_ID_GREEN = "GREEN";

		// Label id for value at 0
		public const int TILECOLORS_NUMBER_0 = 0;

		// Label id for value at 1
		public const int TILECOLORS_BITS_1 = 1;

		// Label id for value at RED
		public const string TILECOLORS_ID_RED = "RED";

		// Label id for value at 1
		public const int TILECOLORS_NUMBER_1 = 1;

		// Label id for value at 2
		public const int TILECOLORS_BITS_2 = 2;

		// Label id for value at PURPLE
		public const string TILECOLORS_ID_PURPLE = "PURPLE";

		// Label id for value at 2
		public const int TILECOLORS_NUMBER_2 = 2;

		// Label id for value at 4
		public const int TILECOLORS_BITS_4 = 4;

		// Label id for value at BLUE
		public const string TILECOLORS_ID_BLUE = "BLUE";

		// Label id for value at 3
		public const int TILECOLORS_NUMBER_3 = 3;

		// Label id for value at 8
		public const int TILECOLORS_BITS_8 = 8;

		// Label id for value at YELLOW
		public const string TILECOLORS_ID_YELLOW = "YELLOW";

		// Label id for value at 4
		public const int TILECOLORS_NUMBER_4 = 4;

		// Label id for value at 16
		public const int TILECOLORS_BITS_16 = 16;

		// Label id for value at ICE
		public const string TILECOLORS_ID_ICE = "ICE";

		// Label id for value at 5
		public const int TILECOLORS_NUMBER_5 = 5;

		// Label id for value at 32
		public const int TILECOLORS_BITS_32 = 32;

		// Label id for value at DELIVERY
		public const string TILECOLORS_ID_DELIVERY = "DELIVERY";

		// Label id for value at 6
		public const int TILECOLORS_NUMBER_6 = 6;

		// Label id for value at 64
		public const int TILECOLORS_BITS_64 = 64;

		// Label id for value at BOSS
		public const string TILECOLORS_ID_BOSS = "BOSS";

		// Label id for value at 7
		public const int TILECOLORS_NUMBER_7 = 7;

		// Label id for value at 128
		public const int TILECOLORS_BITS_128 = 128;

		// Label id for value at GRUMPY
		public const string TILECOLORS_ID_GRUMPY = "GRUMPY";

		// Label id for value at 8
		public const int TILECOLORS_NUMBER_8 = 8;

		// Label id for value at 256
		public const int TILECOLORS_BITS_256 = 256;

		// Label id for value at SLEEPY
		public const string TILECOLORS_ID_SLEEPY = "SLEEPY";

		// Label id for value at 9
		public const int TILECOLORS_NUMBER_9 = 9;

		// Label id for value at 512
		public const int TILECOLORS_BITS_512 = 512;

		// Label id for value at HAPPY
		public const string TILECOLORS_ID_HAPPY = "HAPPY";

		// Label id for value at 10
		public const int TILECOLORS_NUMBER_10 = 10;

		// Label id for value at 1024
		public const int TILECOLORS_BITS_1024 = 1024;

		// Label id for value at FLEA
		public const string TILECOLORS_ID_FLEA = "FLEA";

		// Label id for value at 11
		public const int TILECOLORS_NUMBER_11 = 11;

		// Label id for value at 2048
		public const int TILECOLORS_BITS_2048 = 2048;

		// Label id for value at GOO
		public const string TILECOLORS_ID_GOO = "GOO";

		// Label id for value at 12
		public const int TILECOLORS_NUMBER_12 = 12;

		// Label id for value at 4096
		public const int TILECOLORS_BITS_4096 = 4096;

		// Label id for value at MUSICAL_AURA
		public const string TILECOLORS_ID_MUSICAL_AURA = "MUSICAL_AURA";

		// Label id for value at 13
		public const int TILECOLORS_NUMBER_13 = 13;

		// Label id for value at 8192
		public const int TILECOLORS_BITS_8192 = 8192;

		// Label id for value at SUPER_GRUMPY
		public const string TILECOLORS_ID_SUPER_GRUMPY = "SUPER_GRUMPY";

		// Label id for value at 14
		public const int TILECOLORS_NUMBER_14 = 14;

		// Label id for value at 16384
		public const int TILECOLORS_BITS_16384 = 16384;

		// Label id for value at TOTEM
		public const string TILECOLORS_ID_TOTEM = "TOTEM";

		// Label id for value at 15
		public const int TILECOLORS_NUMBER_15 = 15;

		// Label id for value at 32768
		public const int TILECOLORS_BITS_32768 = 32768;

		// Label id for value at BUBBLE_GRUMPEE
		public const string TILECOLORS_ID_BUBBLE_GRUMPEE = "BUBBLE_GRUMPEE";

		// Label id for value at 16
		public const int TILECOLORS_NUMBER_16 = 16;

		// Label id for value at 65536
		public const int TILECOLORS_BITS_65536 = 65536;

		// Label id for value at basePointsPerTile
		public const string SCORE_ID_BASEPOINTSPERTILE = "basePointsPerTile";

		// Label id for value at chorusBonus
		public const string SCORE_ID_CHORUSBONUS = "chorusBonus";

		// Label id for value at criticalCumulativeCount
		public const string SCORE_ID_CRITICALCUMULATIVECOUNT = "criticalCumulativeCount";

		// Label id for value at basePointsPerSpecial
		public const string SCORE_ID_BASEPOINTSPERSPECIAL = "basePointsPerSpecial";

		// Label id for value at chorusPointsPerSpecialTile
		public const string SCORE_ID_CHORUSPOINTSPERSPECIALTILE = "chorusPointsPerSpecialTile";

		// Label id for value at consumablePointsPerTile
		public const string SCORE_ID_CONSUMABLEPOINTSPERTILE = "consumablePointsPerTile";

		// Label id for value at grandeFinalePointerTile
		public const string SCORE_ID_GRANDEFINALEPOINTERTILE = "grandeFinalePointerTile";

		// Label id for value at 0
		public const int SCORETIERS_ID_0 = 0;

		// Label id for value at 2000
		public const int SCORETIERS_SCORELIMIT_2000 = 2000;

		// Label id for value at 1
		public const int SCORETIERS_ID_1 = 1;

		// Label id for value at 3000
		public const int SCORETIERS_SCORELIMIT_3000 = 3000;

		// Label id for value at 2
		public const int SCORETIERS_ID_2 = 2;

		// Label id for value at 5000
		public const int SCORETIERS_SCORELIMIT_5000 = 5000;

		// Label id for value at 3
		public const int SCORETIERS_ID_3 = 3;

		// Label id for value at 7000
		public const int SCORETIERS_SCORELIMIT_7000 = 7000;

		// Label id for value at 4
		public const int SCORETIERS_ID_4 = 4;

		// Label id for value at 9000
		public const int SCORETIERS_SCORELIMIT_9000 = 9000;

		// Label id for value at 0
		public const int SOFTCURRENCY_ID_0 = 0;

		// Label id for value at 1
		public const int SOFTCURRENCY_ID_1 = 1;

		// Label id for value at 2
		public const int SOFTCURRENCY_ID_2 = 2;

		// Label id for value at levelWon
		public const string ACHIEVEMENTS_ID_LEVELWON = "levelWon";

		// Label id for value at yellows
		public const string ACHIEVEMENTS_ID_YELLOWS = "yellows";

		// Label id for value at reds
		public const string ACHIEVEMENTS_ID_REDS = "reds";

		// Label id for value at blues
		public const string ACHIEVEMENTS_ID_BLUES = "blues";

		// Label id for value at greens
		public const string ACHIEVEMENTS_ID_GREENS = "greens";

		// Label id for value at purples
		public const string ACHIEVEMENTS_ID_PURPLES = "purples";

		// Label id for value at choruses
		public const string ACHIEVEMENTS_ID_CHORUSES = "choruses";

		// Label id for value at heartReload
		public const string ACHIEVEMENTS_ID_HEARTRELOAD = "heartReload";

		// Label id for value at bossDefeat
		public const string ACHIEVEMENTS_ID_BOSSDEFEAT = "bossDefeat";

		// Label id for value at stashCoins
		public const string ACHIEVEMENTS_ID_STASHCOINS = "stashCoins";

		// Label id for value at consu1
		public const string ACHIEVEMENTS_ID_CONSU1 = "consu1";

		// Label id for value at consu2
		public const string ACHIEVEMENTS_ID_CONSU2 = "consu2";

		// Label id for value at consu3
		public const string ACHIEVEMENTS_ID_CONSU3 = "consu3";

		// Label id for value at booster1
		public const string ACHIEVEMENTS_ID_BOOSTER1 = "booster1";

		// Label id for value at booster2
		public const string ACHIEVEMENTS_ID_BOOSTER2 = "booster2";

		// Label id for value at booster3
		public const string ACHIEVEMENTS_ID_BOOSTER3 = "booster3";

		// Label id for value at fbConnect
		public const string ACHIEVEMENTS_ID_FBCONNECT = "fbConnect";

		// Label id for value at friendLeader
		public const string ACHIEVEMENTS_ID_FRIENDLEADER = "friendLeader";

		// Label id for value at 0
		public const int SUPERSPAWN_CHAINLENGTH_0 = 0;

		// Label id for value at 1
		public const int SUPERSPAWN_CHAINLENGTH_1 = 1;

		// Label id for value at 2
		public const int SUPERSPAWN_CHAINLENGTH_2 = 2;

		// Label id for value at 3
		public const int SUPERSPAWN_CHAINLENGTH_3 = 3;

		// Label id for value at 4
		public const int SUPERSPAWN_CHAINLENGTH_4 = 4;

		// Label id for value at 5
		public const int SUPERSPAWN_CHAINLENGTH_5 = 5;

		// Label id for value at 6
		public const int SUPERSPAWN_CHAINLENGTH_6 = 6;

		// Label id for value at 7
		public const int SUPERSPAWN_CHAINLENGTH_7 = 7;

		// Label id for value at 8
		public const int SUPERSPAWN_CHAINLENGTH_8 = 8;

		// Label id for value at 9
		public const int SUPERSPAWN_CHAINLENGTH_9 = 9;

		// Label id for value at 10
		public const int SUPERSPAWN_CHAINLENGTH_10 = 10;

		// The singleton instance.
		private static Config instance;

		//Constructor
		private Config ()
		{
			// Specific implementation for: "_____ RoadBlocks _____ Workbook ___ roadBlocks Tab"
			{
				// Each table is built inside its own brace block, so every block can declare a
				// local named columnMajor without clashing. Only four road blocks are built, at
				// levels 24, 40, 60 and 80 with order 0 to 3. The ROADBLOCKS_LEVELID_* and
				// ROADBLOCKS_ORDER_* constants are reused by value all over this constructor
				// (worlds, tuning, battles, boss abilities, tile colours, score, super spawn).
				// Editing one of them here changes every other row that spells the same number.
				System.Collections.Generic.List<RoadBlocksEntry> columnMajor = new System.Collections.Generic.List<RoadBlocksEntry>(){new RoadBlocksEntry(ROADBLOCKS_ID_FIRST, ROADBLOCKS_LEVELID_24, ROADBLOCKS_ORDER_0), new RoadBlocksEntry(ROADBLOCKS_ID_SECOND, ROADBLOCKS_LEVELID_40, ROADBLOCKS_ORDER_1), new RoadBlocksEntry(ROADBLOCKS_ID_THIRD, ROADBLOCKS_LEVELID_60, ROADBLOCKS_ORDER_2), new RoadBlocksEntry(ROADBLOCKS_ID_FOURTH, ROADBLOCKS_LEVELID_80, ROADBLOCKS_ORDER_3)};
				this.RoadBlocksManager = new RoadBlocksManager( columnMajor );
			}
			
			// Specific implementation for: "_____ Tuning _____ Workbook ___ tuning Tab"
			{
				// Tuning has a single row. The numbers 30 and 100 come from DROPRATES_ID_30 and
				// ROADBLOCKS_LEVELID_100 (twice), so a change to either constant changes this row
				// too. The first value is the string "79", not a number.
				System.Collections.Generic.List<TuningEntry> columnMajor = new System.Collections.Generic.List<TuningEntry>(){new TuningEntry("79", 5, 6, DROPRATES_ID_30, 1440, ROADBLOCKS_LEVELID_100, ROADBLOCKS_LEVELID_100, 1, 3, 10, 10)};
				this.TuningManager = new TuningManager( columnMajor );
			}
			
			// Specific implementation for: "_____ DailyRewards _____ Workbook ___ dailyRewards Tab"
			{
				// This is a single row. 25 comes from DROPRATES_ID_25 and 100 from
				// ROADBLOCKS_LEVELID_100, so it follows those constants.
				System.Collections.Generic.List<DailyRewardsEntry> columnMajor = new System.Collections.Generic.List<DailyRewardsEntry>(){new DailyRewardsEntry(50, DROPRATES_ID_25, ROADBLOCKS_LEVELID_100)};
				this.DailyRewardsManager = new DailyRewardsManager( columnMajor );
			}
			
			// Specific implementation for: "_____ StarterPack _____ Workbook ___ starterPack Tab"
			{
				// This is a single row of plain literals. No shared constant feeds it, so it can
				// be edited on its own.
				System.Collections.Generic.List<StarterPackEntry> columnMajor = new System.Collections.Generic.List<StarterPackEntry>(){new StarterPackEntry(48, 200, 1000)};
				this.StarterPackManager = new StarterPackManager( columnMajor );
			}
			
			// Specific implementation for: "_____ ProgressRewards _____ Workbook ___ progressRewards Tab"
			{
				// This is a single row. 25 and 30 come from DROPRATES_ID_25 and DROPRATES_ID_30,
				// and 10, 10 and 50 are literals.
				System.Collections.Generic.List<ProgressRewardsEntry> columnMajor = new System.Collections.Generic.List<ProgressRewardsEntry>(){new ProgressRewardsEntry(10, 10, DROPRATES_ID_25, DROPRATES_ID_30, 50)};
				this.ProgressRewardsManager = new ProgressRewardsManager( columnMajor );
			}
			
			// Specific implementation for: "_____ ScoreTuner _____ Workbook ___ scoreTuner Tab"
			{
				// This is a single row. Its first value, 100, comes from ROADBLOCKS_LEVELID_100.
				System.Collections.Generic.List<ScoreTunerEntry> columnMajor = new System.Collections.Generic.List<ScoreTunerEntry>(){new ScoreTunerEntry(ROADBLOCKS_LEVELID_100, 150, 140, 300)};
				this.ScoreTunerManager = new ScoreTunerManager( columnMajor );
			}
			
			// Specific implementation for: "_____ Worlds _____ Workbook ___ worlds Tab"
			{
				// There are eight worlds, ids 0 to 7, and their second values rise 0, 24, 40, 60,
				// 80, 100, 130, 150. Worlds 1 to 5 take that value from the road block level
				// constants, so moving road block "First" off level 24 also moves world 1. Ids 5
				// to 7 are literals because the WORLDS_ID_* constants stop at 4.
				System.Collections.Generic.List<WorldsEntry> columnMajor = new System.Collections.Generic.List<WorldsEntry>(){new WorldsEntry(WORLDS_ID_0, 0), new WorldsEntry(WORLDS_ID_1, ROADBLOCKS_LEVELID_24), new WorldsEntry(WORLDS_ID_2, ROADBLOCKS_LEVELID_40), new WorldsEntry(WORLDS_ID_3, ROADBLOCKS_LEVELID_60), new WorldsEntry(WORLDS_ID_4, ROADBLOCKS_LEVELID_80), new WorldsEntry(5, ROADBLOCKS_LEVELID_100), new WorldsEntry(6, 130), new WorldsEntry(7, 150)};
				this.WorldsManager = new WorldsManager( columnMajor );
			}
			
			// Specific implementation for: "_____ Sales _____ Workbook ___ sales Tab"
			{
				// This is a single row holding 48. That is the same number as the first starter
				// pack value, but the two are separate literals and change independently.
				System.Collections.Generic.List<SalesEntry> columnMajor = new System.Collections.Generic.List<SalesEntry>(){new SalesEntry(48)};
				this.SalesManager = new SalesManager( columnMajor );
			}
			
			// Specific implementation for: "_____ consumables _____ Workbook ___ consumables Tab"
			{
				// This holds thirteen consumables, keyed by the first string. Go by the string
				// value, not the constant name: CONSUMABLES_ID_DRUMS is "applause" and
				// CONSUMABLES_ID_HARP is "discoball". Achievement rows name these same strings, so
				// a rename has to be made in both tables. "soundwave" has no constant and is
				// spelled as a literal here and in achievement consu6. Small numbers such as 4, 7,
				// 10, 12, 19 and 23 come from DROPRATES_ID_* constants only because the values
				// match. The last three numbers of most rows rise in even steps. For example, 150,
				// 275, 400 step by 125, 90, 165, 240 by 75, 210, 385, 560 by 175, and 1200, 2200,
				// 3200 by 1000. superTurn ends 100, 300, 1200 instead. Every row but 10extraMoves
				// carries the triple 3, 6, 12; 10extraMoves has 1, 1, 1 there and ends 0, 0, 0.
				// expandChorus has a null sprite and a null description, and 10extraMoves a null
				// description, so readers of those columns get null for these rows.
				System.Collections.Generic.List<ConsumablesEntry> columnMajor = new System.Collections.Generic.List<ConsumablesEntry>(){new ConsumablesEntry("superTurn", "TID_SUPER_TURN", 0, ROADBLOCKS_LEVELID_100, 1, "power_mic", DROPRATES_ID_7, 0, "TID_DESC_SUPER_TURN", 0, 1, 1, 3, 6, DROPRATES_ID_12, ROADBLOCKS_LEVELID_100, 300, 1200), new ConsumablesEntry("mic", "TID_mm_powerup_01_title", 0, 400, DROPRATES_ID_4, "power_mic", DROPRATES_ID_7, 0, "TID_mm_powerup_01_txt", 0, 1, 0, 3, 6, DROPRATES_ID_12, 1200, 2200, 3200), new ConsumablesEntry("discoball", "TID_mm_powerup_02_title", DROPRATES_ID_30, 0, DROPRATES_ID_10, "power_discoball", DROPRATES_ID_19, 0, "TID_mm_powerup_02_txt", 0, 1, 1, 3, 6, DROPRATES_ID_12, 90, 165, 240), new ConsumablesEntry("applause", "TID_mm_powerup_03_title", 70, 0, 0, "power_applause", 31, 0, "TID_mm_powerup_03_txt", 0, 1, 1, 3, 6, DROPRATES_ID_12, 210, 385, 560), new ConsumablesEntry("notes", "TID_mm_powerup_04_title", 50, 0, 0, "power_sostenido", 79, 0, "TID_mm_powerup_04_txt", 0, 1, 1, 3, 6, DROPRATES_ID_12, 150, 275, 400), new ConsumablesEntry("soundbox", "TID_mm_powerup_05_title", 50, 0, 0, "power_soundbox", 99, 0, "TID_mm_powerup_05_txt", 0, 1, 0, 3, 6, DROPRATES_ID_12, 150, 275, 400), new ConsumablesEntry("spots", "TID_mm_powerup_06_title", 70, 0, 50, "power_spotlights", ROADBLOCKS_LEVELID_100, 1, "TID_mm_powerup_06_txt", 0, 1, 0, 3, 6, DROPRATES_ID_12, 150, 275, 400), new ConsumablesEntry("soundwave", "TID_mm_powerup_07_title", ROADBLOCKS_LEVELID_100, 0, 2, "power_soundwave", DROPRATES_ID_23, 0, "TID_mm_powerup_07_txt", 0, 1, 0, 3, 6, DROPRATES_ID_12, 150, 275, 400), new ConsumablesEntry("happees", "TID_mm_booster_03_title", 50, 0, 4, "pre_game_booster_03", 39, 1, "TID_mm_booster_03_txt", 0, 1, 1, 3, 6, DROPRATES_ID_12, 150, 275, 400), new ConsumablesEntry("grow", "TID_mm_booster_01_title", 0, 300, 4, "pre_game_booster_02", 11, 1, "TID_mm_booster_01_txt", 0, 1, 1, 3, 6, DROPRATES_ID_12, 900, 1650, 2400), new ConsumablesEntry("extraMoves", "TID_mm_booster_02_title", 70, 0, 5, "pre_game_booster_05", DROPRATES_ID_23, 1, "TID_mm_booster_02_txt", 0, 1, 1, 3, 6, DROPRATES_ID_12, 210, 385, 560), new ConsumablesEntry("expandChorus", "TID_EXPANDED_CHORUS", ROADBLOCKS_LEVELID_100, 0, 50, null, DROPRATES_ID_23, 1, null, 0, 1, 1, 3, 6, DROPRATES_ID_12, 210, 385, 560), new ConsumablesEntry("10extraMoves", "TID_EXTRA_MOVES", 70, 0, 10, "pre_game_booster_plus10", DROPRATES_ID_23, 1, null, 0, 1, 0, 1, 1, 1, 0, 0, 0)};
				this.ConsumablesManager = new ConsumablesManager( columnMajor );
			}
			
			// Specific implementation for: "_____ DropRates _____ Workbook ___ dropRates Tab"
			{
				// Drop rate ids are neither contiguous nor sorted: 0 to 32, then 1000, 1001, 5000,
				// 39, 78. The 5000 row takes its id from SCORETIERS_SCORELIMIT_5000, so editing
				// that score constant also renumbers this row. Each row has eleven weights after
				// the id, and row totals differ. Id 0 totals 100 (5 × 20) and id 10 totals 100 (18
				// × 5 + 5 + 5), while id 14 totals 90 and id 24 totals 130. Nothing here rescales
				// them. Several rows (11, 17, 21, 31, 1000) set some of the first five weights to
				// 0.
				System.Collections.Generic.List<DropRatesEntry> columnMajor = new System.Collections.Generic.List<DropRatesEntry>(){new DropRatesEntry(DROPRATES_ID_0, 20, 20, 20, 20, 20, 0, 0, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_1, 22, 22, 22, 22, 12, 0, 0, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_2, 22, 22, 12, 22, 22, 0, 0, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_3, 22, 22, 22, 12, 22, 0, 0, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_4, 22, 12, 22, 22, 22, 0, 0, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_5, 12, 22, 22, 22, 22, 0, 0, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_6, 18, 18, 18, 18, 18, 10, 0, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_7, 18, 18, 18, 18, 18, 0, 10, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_8, 19, 19, 19, 19, 19, 0, 0, 5, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_9, 18, 18, 18, 18, 18, 0, 0, 0, 10, 0, 0), new DropRatesEntry(DROPRATES_ID_10, 18, 18, 18, 18, 18, 0, 5, 0, 5, 0, 0), new DropRatesEntry(DROPRATES_ID_11, 0, 40, 0, 0, 60, 0, 0, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_12, 15, 15, 15, 15, 40, 0, 0, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_13, 15, 15, 15, 40, 15, 0, 0, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_14, 23, 10, 23, 24, 10, 0, 0, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_15, 18, 18, 18, 18, 18, 5, 0, 5, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_16, 30, 20, 15, 20, 15, 0, 0, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_17, 0, 33, 0, 33, 33, 0, 0, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_18, 16, 16, 16, 16, 16, 0, 20, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_19, 22, 22, 22, 22, 0, 0, 0, 0, 12, 0, 0), new DropRatesEntry(DROPRATES_ID_20, 22, 22, 22, 22, 0, 5, 0, 12, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_21, 0, 25, 25, 25, 25, 0, 0, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_22, 20, 0, 20, 20, 20, 0, 0, 20, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_23, 22, 22, 22, 0, 22, 12, 0, 0, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_24, 22, 22, 22, 0, 22, 12, 0, 0, 0, 30, 0), new DropRatesEntry(DROPRATES_ID_25, 15, 15, 15, 15, 15, 0, 0, 10, 0, 15, 0), new DropRatesEntry(DROPRATES_ID_26, 15, 15, 15, 15, 15, 5, 0, 5, 0, 15, 0), new DropRatesEntry(DROPRATES_ID_27, 19, 19, 19, 19, 19, 0, 0, 0, 0, 5, 0), new DropRatesEntry(DROPRATES_ID_28, 0, 19, 19, 19, 19, 0, 0, 19, 0, 5, 0), new DropRatesEntry(DROPRATES_ID_29, 20, 0, 20, 20, 20, 10, 0, 10, 0, 0, 0), new DropRatesEntry(DROPRATES_ID_30, 20, 20, 0, 20, 20, 0, 10, 10, 0, 0, 0), new DropRatesEntry(31, 0, 0, 0, 50, 0, 50, 0, 0, 0, 0, 0), new DropRatesEntry(32, 15, 15, 15, 15, 15, 0, 0, 10, 0, 0, 15), new DropRatesEntry(1000, 0, 30, 0, 0, 70, 0, 0, 0, 0, 0, 0), new DropRatesEntry(1001, 25, 25, 25, 0, 24, 0, 0, 0, 0, 0, 0), new DropRatesEntry(SCORETIERS_SCORELIMIT_5000, 20, 20, 20, 20, 20, 0, 0, 0, 0, 0, 0), new DropRatesEntry(39, 18, 17, 17, 17, 25, 0, 0, 6, 0, 0, 0), new DropRatesEntry(78, 17, 17, 17, 17, 22, 5, 0, 5, 0, 0, 0)};
				this.DropRatesManager = new DropRatesManager( columnMajor );
			}
			
			// Specific implementation for: "_____ MapViews _____ Workbook ___ mapViews Tab"
			{
				// Five map views are built, ids 1 to 5.
				System.Collections.Generic.List<MapViewsEntry> columnMajor = new System.Collections.Generic.List<MapViewsEntry>(){new MapViewsEntry(MAPVIEWS_ID_1), new MapViewsEntry(MAPVIEWS_ID_2), new MapViewsEntry(MAPVIEWS_ID_3), new MapViewsEntry(MAPVIEWS_ID_4), new MapViewsEntry(MAPVIEWS_ID_5)};
				this.MapViewsManager = new MapViewsManager( columnMajor );
			}
			
			// Specific implementation for: "_____ Boss _____ Workbook ___ boss Tab"
			{
				// There are twelve bosses, ids 1 to 12. Only the first uses BOSS_ID_1; the rest
				// are literals, and id 12 has no constant at all. The colour field holds either
				// one TileColors id or a list joined by comma and space, as in "GREEN, RED". The
				// names must match the TileColors id strings exactly, including case. Bosses 10
				// and 11 are identical apart from their id. Every boss uses the same prefab path,
				// and the last value is 3 for all but boss 5, which has 4.
				System.Collections.Generic.List<BossEntry> columnMajor = new System.Collections.Generic.List<BossEntry>(){new BossEntry(BOSS_ID_1, 2, 2, TILECOLORS_ID_GREEN, DROPRATES_ID_18, "prefabs/Character_DreamcrackerNew", 3), new BossEntry(2, 2, 2, TILECOLORS_ID_YELLOW, DROPRATES_ID_20, "prefabs/Character_DreamcrackerNew", 3), new BossEntry(3, 2, 2, TILECOLORS_ID_PURPLE, 73, "prefabs/Character_DreamcrackerNew", 3), new BossEntry(4, 2, 2, TILECOLORS_ID_BLUE, 24, "prefabs/Character_DreamcrackerNew", 3), new BossEntry(5, 2, 2, TILECOLORS_ID_RED, 75, "prefabs/Character_DreamcrackerNew", 4), new BossEntry(6, 2, 2, "GREEN, RED", 140, "prefabs/Character_DreamcrackerNew", 3), new BossEntry(7, 2, 2, "YELLOW, BLUE", 115, "prefabs/Character_DreamcrackerNew", 3), new BossEntry(8, 2, 2, "PURPLE, BLUE", 68, "prefabs/Character_DreamcrackerNew", 3), new BossEntry(9, 2, 2, "BLUE, RED", 72, "prefabs/Character_DreamcrackerNew", 3), new BossEntry(10, 2, 2, "RED, YELLOW", 76, "prefabs/Character_DreamcrackerNew", 3), new BossEntry(11, 2, 2, "RED, YELLOW", 76, "prefabs/Character_DreamcrackerNew", 3), new BossEntry(12, 2, 2, "GREEN, YELLOW", 76, "prefabs/Character_DreamcrackerNew", 3)};
				this.BossManager = new BossManager( columnMajor );
			}
			
			// Specific implementation for: "_____ GrumpyBattle _____ Workbook ___ grumpyBattle Tab"
			{
				// Every grumpy battle lists all five basic colours joined by a bare comma. The
				// boss table above puts a space after each comma, so the two tables do not share a
				// separator. The fourth value draws 40, 80 and 100 from the road block level
				// constants and follows them if those change.
				System.Collections.Generic.List<GrumpyBattleEntry> columnMajor = new System.Collections.Generic.List<GrumpyBattleEntry>(){new GrumpyBattleEntry(GRUMPYBATTLE_ID_1, 2, 2, ROADBLOCKS_LEVELID_40, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_MonotonyNew"), new GrumpyBattleEntry(GRUMPYBATTLE_ID_2, 2, 2, 70, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_MonotonyNew"), new GrumpyBattleEntry(GRUMPYBATTLE_ID_3, 2, 2, 65, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_MonotonyNew"), new GrumpyBattleEntry(4, 2, 2, 95, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_MonotonyNew"), new GrumpyBattleEntry(ROADBLOCKS_LEVELID_40, 2, 2, ROADBLOCKS_LEVELID_80, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_MonotonyNew"), new GrumpyBattleEntry(GRUMPYBATTLE_ID_5, 2, 2, 115, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_MonotonyNew"), new GrumpyBattleEntry(GRUMPYBATTLE_ID_6, 2, 2, 95, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_MonotonyNew"), new GrumpyBattleEntry(GRUMPYBATTLE_ID_7, 2, 2, ROADBLOCKS_LEVELID_100, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_MonotonyNew"), new GrumpyBattleEntry(GRUMPYBATTLE_ID_8, 2, 2, 105, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_MonotonyNew"), new GrumpyBattleEntry(GRUMPYBATTLE_ID_9, 2, 2, ROADBLOCKS_LEVELID_80, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_MonotonyNew"), new GrumpyBattleEntry(GRUMPYBATTLE_ID_10, 2, 2, 70, "GREEN,YELLOW,PURPLE,BLUE,RED", "prefabs/Character_MonotonyNew")};
				this.GrumpyBattleManager = new GrumpyBattleManager( columnMajor );
			}
			
			// Specific implementation for: "_____ BossAbilities _____ Workbook ___ bossAbilities Tab"
			{
				// The type column uses the BOSSABILITYTYPES_ID_* strings, so every type named here
				// must also exist in the BossAbilityTypes table built next. The ROADBLOCKS_ORDER_*
				// arguments only supply the numbers 0 to 3. Ability 8's third value, 30, comes
				// from DROPRATES_ID_30. The "NONE" column is the same in every row. Ids 5 and 12
				// are literals.
				System.Collections.Generic.List<BossAbilitiesEntry> columnMajor = new System.Collections.Generic.List<BossAbilitiesEntry>(){new BossAbilitiesEntry(BOSSABILITIES_ID_1, BOSSABILITYTYPES_ID_REMOVEPIECE, ROADBLOCKS_ORDER_3, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_1, "NONE", ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new BossAbilitiesEntry(BOSSABILITIES_ID_2, BOSSABILITYTYPES_ID_SWITCHCOLOUR, ROADBLOCKS_ORDER_3, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_1, "NONE", ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new BossAbilitiesEntry(BOSSABILITIES_ID_3, BOSSABILITYTYPES_ID_REMOVEPIECE, 5, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_1, "NONE", ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new BossAbilitiesEntry(BOSSABILITIES_ID_4, BOSSABILITYTYPES_ID_SWITCHCOLOUR, 10, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_1, "NONE", ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new BossAbilitiesEntry(5, BOSSABILITYTYPES_ID_HEALSELF, 4, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, "NONE", ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new BossAbilitiesEntry(BOSSABILITIES_ID_6, BOSSABILITYTYPES_ID_SWITCHCOLOUR, ROADBLOCKS_ORDER_1, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_1, "NONE", ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new BossAbilitiesEntry(BOSSABILITIES_ID_7, BOSSABILITYTYPES_ID_SWITCHTOGRUMPY, 6, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, "NONE", ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new BossAbilitiesEntry(BOSSABILITIES_ID_8, BOSSABILITYTYPES_ID_SWITCHCOLOUR, DROPRATES_ID_30, ROADBLOCKS_ORDER_1, ROADBLOCKS_ORDER_1, "NONE", ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new BossAbilitiesEntry(BOSSABILITIES_ID_9, BOSSABILITYTYPES_ID_SWITCHCOLOUR, ROADBLOCKS_ORDER_3, ROADBLOCKS_ORDER_1, ROADBLOCKS_ORDER_0, "NONE", ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new BossAbilitiesEntry(BOSSABILITIES_ID_10, BOSSABILITYTYPES_ID_HEALSELF, ROADBLOCKS_ORDER_2, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, "NONE", ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new BossAbilitiesEntry(BOSSABILITIES_ID_11, BOSSABILITYTYPES_ID_GIVEFLEAS, ROADBLOCKS_ORDER_1, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, "NONE", ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new BossAbilitiesEntry(12, BOSSABILITYTYPES_ID_SWITCHCOLOUR, ROADBLOCKS_ORDER_3, ROADBLOCKS_ORDER_1, ROADBLOCKS_ORDER_0, "NONE", ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0)};
				this.BossAbilitiesManager = new BossAbilitiesManager( columnMajor );
			}

			// Specific implementation for: "_____ BossAbilityTypes _____ Workbook ___ bossAbilityTypes Tab"
			{
				// This holds one row per BOSSABILITYTYPES_ID_* constant, five in all. A new
				// ability type needs a constant and a row here before an ability row can name it.
				System.Collections.Generic.List<BossAbilityTypesEntry> columnMajor = new System.Collections.Generic.List<BossAbilityTypesEntry>(){new BossAbilityTypesEntry(BOSSABILITYTYPES_ID_REMOVEPIECE), new BossAbilityTypesEntry(BOSSABILITYTYPES_ID_SWITCHCOLOUR), new BossAbilityTypesEntry(BOSSABILITYTYPES_ID_SWITCHTOGRUMPY), new BossAbilityTypesEntry(BOSSABILITYTYPES_ID_HEALSELF), new BossAbilityTypesEntry(BOSSABILITYTYPES_ID_GIVEFLEAS)};
				this.BossAbilityTypesManager = new BossAbilityTypesManager( columnMajor );
			}
			
			// Specific implementation for: "_____ tileColors _____ Workbook ___ tileColors Tab"
			{
				// Each colour's bits value is 1 shifted left by its number. For example, GREEN 0
				// gives 1, BLUE 3 gives 8, and BUBBLE_GRUMPEE 16 gives 65536. Every bits value is
				// a distinct single bit, so any set of colours combines into one int mask. A new
				// row must keep bits equal to 1 << number and take the next unused number. GREEN's
				// 1 and RED's 2 come from ROADBLOCKS_ORDER_1 and ROADBLOCKS_ORDER_2, and BLUE's
				// number is a literal 3. The last column is 0 for the five basic colours, 2 for
				// GOO and MUSICAL_AURA, and 1 for the rest. The id strings are what boss, battle
				// and achievement rows spell.
				System.Collections.Generic.List<TileColorsEntry> columnMajor = new System.Collections.Generic.List<TileColorsEntry>(){new TileColorsEntry(TILECOLORS_ID_GREEN, TILECOLORS_NUMBER_0, ROADBLOCKS_ORDER_1, ROADBLOCKS_ORDER_0), new TileColorsEntry(TILECOLORS_ID_RED, TILECOLORS_NUMBER_1, ROADBLOCKS_ORDER_2, ROADBLOCKS_ORDER_0), new TileColorsEntry(TILECOLORS_ID_PURPLE, TILECOLORS_NUMBER_2, TILECOLORS_BITS_4, ROADBLOCKS_ORDER_0), new TileColorsEntry(TILECOLORS_ID_BLUE, 3, TILECOLORS_BITS_8, ROADBLOCKS_ORDER_0), new TileColorsEntry(TILECOLORS_ID_YELLOW, TILECOLORS_NUMBER_4, TILECOLORS_BITS_16, ROADBLOCKS_ORDER_0), new TileColorsEntry(TILECOLORS_ID_ICE, TILECOLORS_NUMBER_5, TILECOLORS_BITS_32, ROADBLOCKS_ORDER_1), new TileColorsEntry(TILECOLORS_ID_DELIVERY, TILECOLORS_NUMBER_6, TILECOLORS_BITS_64, ROADBLOCKS_ORDER_1), new TileColorsEntry(TILECOLORS_ID_BOSS, TILECOLORS_NUMBER_7, TILECOLORS_BITS_128, ROADBLOCKS_ORDER_1), new TileColorsEntry(TILECOLORS_ID_GRUMPY, TILECOLORS_NUMBER_8, TILECOLORS_BITS_256, ROADBLOCKS_ORDER_1), new TileColorsEntry(TILECOLORS_ID_SLEEPY, TILECOLORS_NUMBER_9, TILECOLORS_BITS_512, ROADBLOCKS_ORDER_1), new TileColorsEntry(TILECOLORS_ID_HAPPY, TILECOLORS_NUMBER_10, TILECOLORS_BITS_1024, ROADBLOCKS_ORDER_1), new TileColorsEntry(TILECOLORS_ID_FLEA, TILECOLORS_NUMBER_11, TILECOLORS_BITS_2048, ROADBLOCKS_ORDER_1), new TileColorsEntry(TILECOLORS_ID_GOO, TILECOLORS_NUMBER_12, TILECOLORS_BITS_4096, ROADBLOCKS_ORDER_2), new TileColorsEntry(TILECOLORS_ID_MUSICAL_AURA, TILECOLORS_NUMBER_13, TILECOLORS_BITS_8192, ROADBLOCKS_ORDER_2), new TileColorsEntry(TILECOLORS_ID_SUPER_GRUMPY, TILECOLORS_NUMBER_14, TILECOLORS_BITS_16384, ROADBLOCKS_ORDER_1), new TileColorsEntry(TILECOLORS_ID_TOTEM, TILECOLORS_NUMBER_15, TILECOLORS_BITS_32768, ROADBLOCKS_ORDER_1), new TileColorsEntry(TILECOLORS_ID_BUBBLE_GRUMPEE, TILECOLORS_NUMBER_16, TILECOLORS_BITS_65536, ROADBLOCKS_ORDER_1)};
				this.TileColorsManager = new TileColorsManager( columnMajor );
			}
			
			// Specific implementation for: "_____ Score _____ Workbook ___ score Tab"
			{
				// Score values are looked up by the SCORE_ID_* keys. basePointsPerTile is 100 via
				// ROADBLOCKS_LEVELID_100, and criticalCumulativeCount is 3 via ROADBLOCKS_ORDER_3.
				// Moving road block "Fifth" or changing that order constant would therefore change
				// scoring.
				System.Collections.Generic.List<ScoreEntry> columnMajor = new System.Collections.Generic.List<ScoreEntry>(){new ScoreEntry(SCORE_ID_BASEPOINTSPERTILE, ROADBLOCKS_LEVELID_100), new ScoreEntry(SCORE_ID_CHORUSBONUS, 1000), new ScoreEntry(SCORE_ID_CRITICALCUMULATIVECOUNT, ROADBLOCKS_ORDER_3), new ScoreEntry(SCORE_ID_BASEPOINTSPERSPECIAL, 150), new ScoreEntry(SCORE_ID_CHORUSPOINTSPERSPECIALTILE, 50), new ScoreEntry(SCORE_ID_CONSUMABLEPOINTSPERTILE, 50), new ScoreEntry(SCORE_ID_GRANDEFINALEPOINTERTILE, 300)};
				this.ScoreManager = new ScoreManager( columnMajor );
			}
			
			// Specific implementation for: "_____ ScoreTiers _____ Workbook ___ scoreTiers Tab"
			{
				// Three tiers are built, with limits in rising order: 2000, 4500, 9000. The middle
				// limit is a literal, and the 3000 and 7000 constants are not used here. Each tier
				// holds three messages, each with a key, a text id and a sprite path.
				System.Collections.Generic.List<ScoreTiersEntry> columnMajor = new System.Collections.Generic.List<ScoreTiersEntry>(){new ScoreTiersEntry(SCORETIERS_ID_0, SCORETIERS_SCORELIMIT_2000, new System.Collections.Generic.List<ScoreTiersItemEntry>(){new ScoreTiersItemEntry("Bravo", "TID_SCORE_DESC_01", "UIAtlases/InGameMessages/ingameMessageBravo"), new ScoreTiersItemEntry("SmoothMoves", "TID_SCORE_DESC_02", "UIAtlases/InGameMessages/ingameMessageSmoothMoves"), new ScoreTiersItemEntry("Groovy", "TID_SCORE_DESC_03", "UIAtlases/InGameMessages/ingameMessageGroovy")}), new ScoreTiersEntry(SCORETIERS_ID_1, 4500, new System.Collections.Generic.List<ScoreTiersItemEntry>(){new ScoreTiersItemEntry("SoundsGreat", "TID_SCORE_DESC_04", "UIAtlases/InGameMessages/ingameMessageSoundsGreat"), new ScoreTiersItemEntry("Encore", "TID_SCORE_DESC_05", "UIAtlases/InGameMessages/ingameMessageEncore"), new ScoreTiersItemEntry("StandingOvation", "TID_SCORE_DESC_06", "UIAtlases/InGameMessages/ingameMessageStandingOvation")}), new ScoreTiersEntry(SCORETIERS_ID_2, SCORETIERS_SCORELIMIT_9000, new System.Collections.Generic.List<ScoreTiersItemEntry>(){new ScoreTiersItemEntry("Super", "TID_SCORE_DESC_08", "UIAtlases/InGameMessages/ingameMessageSuper"), new ScoreTiersItemEntry("RightOn", "TID_SCORE_DESC_09", "UIAtlases/InGameMessages/ingameMessageRightOn"), new ScoreTiersItemEntry("RockOn", "TID_SCORE_DESC_10", "UIAtlases/InGameMessages/ingameMessageRockOn")})};
				this.ScoreTiersManager = new ScoreTiersManager( columnMajor );
			}
			
			// Specific implementation for: "_____ IAP _____ Workbook ___ IAP Tab"
			{
				// Each store product id maps to one internal bundle name. The 570, 1400, 5000 and
				// 7500 gold packs map to bundle_4 down to bundle_1. Each _plus10 or _plus15
				// product maps to the bundle name with the same suffix. Product ids must stay
				// unique so that a product resolves to one bundle.
				System.Collections.Generic.List<IAPEntry> columnMajor = new System.Collections.Generic.List<IAPEntry>(){new IAPEntry("p", "bundle_5"), new IAPEntry("iap_570_gold_pack", "bundle_4"), new IAPEntry("iap_1400_gold_pack", "bundle_3"), new IAPEntry("iap_5000_gold_pack", "bundle_2"), new IAPEntry("iap_7500_gold_pack", "bundle_1"), new IAPEntry("iap_100_gold_pack_plus10", "bundle_5_plus10"), new IAPEntry("iap_570_gold_pack_plus10", "bundle_4_plus10"), new IAPEntry("iap_1400_gold_pack_plus10", "bundle_3_plus10"), new IAPEntry("iap_5000_gold_pack_plus10", "bundle_2_plus10"), new IAPEntry("iap_7500_gold_pack_plus10", "bundle_1_plus10"), new IAPEntry("iap_100_gold_pack_plus15", "bundle_5_plus15"), new IAPEntry("iap_570_gold_pack_plus15", "bundle_4_plus15"), new IAPEntry("iap_1400_gold_pack_plus15", "bundle_3_plus15"), new IAPEntry("iap_5000_gold_pack_plus15", "bundle_2_plus15"), new IAPEntry("iap_7500_gold_pack_plus15", "bundle_1_plus15"), new IAPEntry("iap_extra_heart", "heart_1"), new IAPEntry("iap_starter_pack", "starterPack"), new IAPEntry("iap_help_pack", "helppack")};
				this.IAPManager = new IAPManager( columnMajor );
			}
			
			// Specific implementation for: "_____ SoftCurrency _____ Workbook ___ SoftCurrency Tab"
			{
				// There are three soft currency packs. The second value per unit of the first
				// rises with pack size: 400 / 40 = 10, 1500 / 140 ≈ 10.7, 9400 / 800 = 11.75. The
				// 40 comes from ROADBLOCKS_LEVELID_40.
				System.Collections.Generic.List<SoftCurrencyEntry> columnMajor = new System.Collections.Generic.List<SoftCurrencyEntry>(){new SoftCurrencyEntry(SOFTCURRENCY_ID_0, ROADBLOCKS_LEVELID_40, 400, "soft_currency1", "TID_SOFT_CURRENCY_1", "TID_SOFT_CURRENCY_1_DESC"), new SoftCurrencyEntry(SOFTCURRENCY_ID_1, 140, 1500, "soft_currency2", "TID_SOFT_CURRENCY_2", "TID_SOFT_CURRENCY_2_DESC"), new SoftCurrencyEntry(SOFTCURRENCY_ID_2, 800, 9400, "soft_currency3", "TID_SOFT_CURRENCY_3", "TID_SOFT_CURRENCY_3_DESC")};
				this.SoftCurrencyManager = new SoftCurrencyManager( columnMajor );
			}
			
			// Specific implementation for: "_____ Achievements _____ Workbook ___ achievements Tab"
			{
				// Threshold and reward lists are comma strings paired position by position.
				// levelWon, for example, pairs 5,15,35,55,85 with 10,20,30,40,50. Most rows have
				// five of each, bossDefeat has four and fbConnect one, so both lists of a row must
				// keep the same length. The stashCoins rewards put a space after each comma while
				// its thresholds do not. COLLECT rows name a TileColors id and USE_CONSUMABLE rows
				// name a consumable id, so both have to follow any rename there. consu4 to consu7
				// and booster4 have literal ids with no ACHIEVEMENTS_ID_* constant. The ninth
				// column is null in every row.
				System.Collections.Generic.List<AchievementsEntry> columnMajor = new System.Collections.Generic.List<AchievementsEntry>(){new AchievementsEntry(ACHIEVEMENTS_ID_LEVELWON, "LEVEL_PROGRESS", null, "5,15,35,55,85", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_LEVEL_BEAT", "TID_ACHIEVEMENTS_LEVEL_BEAT", null, "melody"), new AchievementsEntry(ACHIEVEMENTS_ID_YELLOWS, "COLLECT", TILECOLORS_ID_YELLOW, "50,200,500,1000,2000", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_COLLECTED", "TID_ACHIEVEMENTS_ICON_COLLECTED", null, "yellow"), new AchievementsEntry(ACHIEVEMENTS_ID_REDS, "COLLECT", TILECOLORS_ID_RED, "50,200,500,1000,2000", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_COLLECTED", "TID_ACHIEVEMENTS_ICON_COLLECTED", null, "red"), new AchievementsEntry(ACHIEVEMENTS_ID_BLUES, "COLLECT", TILECOLORS_ID_BLUE, "50,200,500,1000,2000", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_COLLECTED", "TID_ACHIEVEMENTS_ICON_COLLECTED", null, "blue"), new AchievementsEntry(ACHIEVEMENTS_ID_GREENS, "COLLECT", TILECOLORS_ID_GREEN, "50,200,500,1000,2000", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_COLLECTED", "TID_ACHIEVEMENTS_ICON_COLLECTED", null, "green"), new AchievementsEntry(ACHIEVEMENTS_ID_PURPLES, "COLLECT", TILECOLORS_ID_PURPLE, "50,200,500,1000,2000", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_COLLECTED", "TID_ACHIEVEMENTS_ICON_COLLECTED", null, "purple"), new AchievementsEntry(ACHIEVEMENTS_ID_CHORUSES, "DO_CHORUS", null, "20,60,180,540,1620", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_CHORUS_CREATED", "TID_ACHIEVEMENTS_CHORUS_CREATED", null, "melody"), new AchievementsEntry(ACHIEVEMENTS_ID_HEARTRELOAD, "GAIN_HEARTS", null, "5,25,50,100,200", "10,20,30,40,50", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_HEARTS_GAINED", "TID_ACHIEVEMENTS_HEARTS_GAINED", null, "life"), new AchievementsEntry(ACHIEVEMENTS_ID_BOSSDEFEAT, "DEFEAT_BOSS", null, "1,3,6,10", "10,20,30,40", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_BOSS_DEFEATED", "TID_ACHIEVEMENTS_BOSS_DEFEATED_PLURAL", null, "bosshidden"), new AchievementsEntry(ACHIEVEMENTS_ID_STASHCOINS, "STASH_COINS", null, "400,800,1500,4000,9000", "50, 100, 200, 500, 1000", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_STACK_", "TID_ACHIEVEMENTS_STACK_", null, "goldpack"), new AchievementsEntry(ACHIEVEMENTS_ID_CONSU1, "USE_CONSUMABLE", CONSUMABLES_ID_DRUMS, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", "TID_ACHIEVEMENTS_ICON_USED_PLURAL", null, CONSUMABLES_ID_DRUMS), new AchievementsEntry(ACHIEVEMENTS_ID_CONSU2, "USE_CONSUMABLE", CONSUMABLES_ID_HARP, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", "TID_ACHIEVEMENTS_ICON_USED_PLURAL", null, CONSUMABLES_ID_HARP), new AchievementsEntry(ACHIEVEMENTS_ID_CONSU3, "USE_CONSUMABLE", CONSUMABLES_ID_MARACA, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", "TID_ACHIEVEMENTS_ICON_USED_PLURAL", null, CONSUMABLES_ID_MARACA), new AchievementsEntry("consu4", "USE_CONSUMABLE", CONSUMABLES_ID_MAGICDUSTTRIANGLE, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", "TID_ACHIEVEMENTS_ICON_USED_PLURAL", null, CONSUMABLES_ID_MAGICDUSTTRIANGLE), new AchievementsEntry("consu5", "USE_CONSUMABLE", CONSUMABLES_ID_TRUMPETCLEANSER, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", "TID_ACHIEVEMENTS_ICON_USED_PLURAL", null, CONSUMABLES_ID_TRUMPETCLEANSER), new AchievementsEntry("consu6", "USE_CONSUMABLE", "soundwave", "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", "TID_ACHIEVEMENTS_ICON_USED_PLURAL", null, "soundwave"), new AchievementsEntry("consu7", "USE_CONSUMABLE", CONSUMABLES_ID_TOTEMRATTLE, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", "TID_ACHIEVEMENTS_ICON_USED_PLURAL", null, CONSUMABLES_ID_TOTEMRATTLE), new AchievementsEntry(ACHIEVEMENTS_ID_BOOSTER1, "USE_CONSUMABLE", CONSUMABLES_ID_HAPPEES, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", "TID_ACHIEVEMENTS_ICON_USED_PLURAL", null, "doremi"), new AchievementsEntry(ACHIEVEMENTS_ID_BOOSTER2, "USE_CONSUMABLE", CONSUMABLES_ID_GROW, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", "TID_ACHIEVEMENTS_ICON_USED_PLURAL", null, "x2"), new AchievementsEntry(ACHIEVEMENTS_ID_BOOSTER3, "USE_CONSUMABLE", CONSUMABLES_ID_EXPANDCHORUS, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", "TID_ACHIEVEMENTS_ICON_USED_PLURAL", null, "melody"), new AchievementsEntry("booster4", "USE_CONSUMABLE", CONSUMABLES_ID_EXTRAMOVES, "1,5,10,20,40", "25,50,100,200,400", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_ICON_USED", "TID_ACHIEVEMENTS_ICON_USED_PLURAL", null, "plus5"), new AchievementsEntry(ACHIEVEMENTS_ID_FBCONNECT, "CONNECT_FB", null, "1", "150", "TID_ACHIVEMENTS_PLACEHOLDER", "TID_ACHIEVEMENTS_SOCIAL_BUTTERFLY", "TID_ACHIEVEMENTS_SOCIAL_BUTTERFLY", null, "melody")};
				this.AchievementsManager = new AchievementsManager( columnMajor );
			}
			
			// Specific implementation for: "_____ SuperSpawn _____ Workbook ___ superSpawn Tab"
			{
				// Chain lengths 0 to 10 each get one row. Lengths 0 to 5 give (0, 0), 6 to 9 give
				// (100, 0), and 10 gives (0, 100). Longer chains have no row. The 100 comes from
				// ROADBLOCKS_LEVELID_100, so moving road block "Fifth" changes these values as
				// well.
				System.Collections.Generic.List<SuperSpawnEntry> columnMajor = new System.Collections.Generic.List<SuperSpawnEntry>(){new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_0, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_1, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_2, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_3, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_4, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_5, ROADBLOCKS_ORDER_0, ROADBLOCKS_ORDER_0), new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_6, ROADBLOCKS_LEVELID_100, ROADBLOCKS_ORDER_0), new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_7, ROADBLOCKS_LEVELID_100, ROADBLOCKS_ORDER_0), new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_8, ROADBLOCKS_LEVELID_100, ROADBLOCKS_ORDER_0), new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_9, ROADBLOCKS_LEVELID_100, ROADBLOCKS_ORDER_0), new SuperSpawnEntry(SUPERSPAWN_CHAINLENGTH_10, ROADBLOCKS_ORDER_0, ROADBLOCKS_LEVELID_100)};
				this.SuperSpawnManager = new SuperSpawnManager( columnMajor );
			}
		}
		
		/// <summary>Gets the RoadBlocksManager.</summary>
		public RoadBlocksManager RoadBlocksManager
		{
			get;
			// The setter is public, so any caller can replace this manager on the shared instance.
			// Every later reader of Instance then gets the replacement.
			set;
		}
		
		/// <summary>Gets the TuningManager.</summary>
		public TuningManager TuningManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the DailyRewardsManager.</summary>
		public DailyRewardsManager DailyRewardsManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the StarterPackManager.</summary>
		public StarterPackManager StarterPackManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the ProgressRewardsManager.</summary>
		public ProgressRewardsManager ProgressRewardsManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the ScoreTunerManager.</summary>
		public ScoreTunerManager ScoreTunerManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the WorldsManager.</summary>
		public WorldsManager WorldsManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the SalesManager.</summary>
		public SalesManager SalesManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the ConsumablesManager.</summary>
		public ConsumablesManager ConsumablesManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the DropRatesManager.</summary>
		public DropRatesManager DropRatesManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the MapViewsManager.</summary>
		public MapViewsManager MapViewsManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the BossManager.</summary>
		public BossManager BossManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the GrumpyBattleManager.</summary>
		public GrumpyBattleManager GrumpyBattleManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the BossAbilitiesManager.</summary>
		public BossAbilitiesManager BossAbilitiesManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the BossAbilityTypesManager.</summary>
		public BossAbilityTypesManager BossAbilityTypesManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the TileColorsManager.</summary>
		public TileColorsManager TileColorsManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the ScoreManager.</summary>
		public ScoreManager ScoreManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the ScoreTiersManager.</summary>
		public ScoreTiersManager ScoreTiersManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the IAPManager.</summary>
		public IAPManager IAPManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the SoftCurrencyManager.</summary>
		public SoftCurrencyManager SoftCurrencyManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the AchievementsManager.</summary>
		public AchievementsManager AchievementsManager
		{
			get;
			set;
		}
		
		/// <summary>Gets the SuperSpawnManager.</summary>
		public SuperSpawnManager SuperSpawnManager
		{
			get;
			set;
		}

		/// <summary>
  		/// Gets the Config singleton instance or creates it if needed.
  		/// </summary>
    	public static Config Instance
    	{
       		get
        	{
            	 // The first read of Instance runs the private constructor, which builds every
            	 // table at once, so that first read pays the whole cost. Nothing ever clears
            	 // instance afterwards, so the same tables serve the rest of the process.
            	 if ( instance == null )
            	 {
                	instance = new Config ();
            	 }

            	 return instance; 
        	 }
   		}
	}
}
