/*
 * Gathers the game's fixed data into one static class: scene names, stage unlock chains, rewards,
 * shop and in-app prices, upgrade cost ladders, weather and battle values, colours, display text,
 * and one helper that draws a mystery chest tier. Most members are consts or static readonly
 * tables. The tables are keyed by the nested enums (STAGES, CHEST, WEATHER, REGION) or by plain
 * ints that reuse those enums' numbers or the UNIT_ID and SKILL_ID numbers. Static readonly fields
 * are set once, in textual order, when the class is first used, so a field that reads another
 * static field must be declared after it. readonly fixes only the reference: the contents of each
 * Dictionary, List and array can still change, and every reader shares them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZenvonixConstants
{
	public const int VERSION = 2;
	/// <summary>
	/// Ends with a slash, so a relative file name can be appended with no separator.
	/// </summary>
	public const string SERVER_ROOT = "https://dl.dropboxusercontent.com/u/000000000/";
	public const string VERSION_NAME = "v. 1.5";
	public const string STORE_LINK = "http://play.google.com/store/apps/details?id=co.id.fendazomedia.vimaladefensewarlord";
	public const string BUNDLE_EXTENSION = ".unity3d";

	public static readonly string FILE_PATH = Application.platform == RuntimePlatform.Android ? string.Empty : "file://";

	public const int VIDEO_REWARD = 3;

	public const string SCENE_SPLASH = "SplashSetup";
	public const string SCENE_MAINMENU = "MainMenu";
	public const string SCENE_WORLD = "WorldMap1";
	public const string SCENE_BATTLE = "BattleSimulator";

	public static readonly float STAGE_MIN_ORTHO = 240f;
	public static readonly float[] STAGE_MAP_SCALE  = {1f, 1f, 1f, 1f, 1f};
	/// <summary>
	/// Only STAGE1 to STAGE4 have entries, all 0. Reading any other stage with the indexer throws
	/// KeyNotFoundException, so use TryGetValue or ContainsKey for the others.
	/// </summary>
	public static readonly Dictionary<STAGES, int> MAP_UNLOCK_COST = new Dictionary<STAGES, int>
	{
		{STAGES.STAGE1, 0},
		{STAGES.STAGE2, 0},
		{STAGES.STAGE3, 0},
		{STAGES.STAGE4, 0},
	};
	/// <summary>
	/// Keys 5 to 8 reuse the names of keys 1 to 4, and keys 11 and 12 reuse those of 9 and 10. This
	/// matches the "(Hard)" entries that MAP_NAMES gives under the same STAGES numbers. For
	/// example, STAGE5 is "Isle of The Heretic (Hard)", and key 5 gives "1" just as key 1 does.
	/// </summary>
	public static readonly Dictionary<int, string> MAP_FILE_NAME  = new Dictionary<int, string>
	{
		{1, "1"},
		{2, "2"},
		{3, "3"},
		{4, "4"},
		{5, "1"},
		{6, "2"},
		{7, "3"},
		{8, "4"},
		{9, "5"},
		{10, "6"},
		{11, "5"},
		{12, "6"},
		{13, "7"},
	};
	/// <summary>
	/// DUNGEON has no entry, unlike MAP_UNLOCK_REQUIREMENT and DATA_STAGE_COUNT.
	/// </summary>
	public static readonly Dictionary<STAGES, string> MAP_NAMES  = new Dictionary<STAGES, string>
	{
		{STAGES.TUTORIAL, "Tutorial"},
		{STAGES.STAGE1, "Isle of The Heretic"},
		{STAGES.STAGE2, "Forsaken Plateau"},
		{STAGES.STAGE3, "Forbidden Battleground"},
		{STAGES.STAGE4, "Valley of The Apostles"},
		{STAGES.STAGE5, "Isle of The Heretic (Hard)"},
		{STAGES.STAGE6, "Forsaken Plateau (Hard)"},
		{STAGES.STAGE7, "Forbidden Battleground (Hard)"},
		{STAGES.STAGE8, "Valley of The Apostles (Hard)"},
		{STAGES.STAGE9, "Cape of Baron"},
		{STAGES.STAGE10, "Archaic Fields"},
		{STAGES.STAGE11, "Cape of Baron (Hard)"},
		{STAGES.STAGE12, "Archaic Fields (Hard)"},
		{STAGES.BOSS1, "Land of Elysion"},
	};
	/// <summary>
	/// Forms a single chain: each stage names the one before it with a victory count of 1, so
	/// STAGE3 needs one win on STAGE2, which needs one on STAGE1, and so on back to TUTORIAL.
	/// TUTORIAL points at itself with a count of 0. DUNGEON branches off the chain at STAGE4. Every
	/// STAGES value has an entry.
	/// </summary>
	public static readonly Dictionary<STAGES, MapRequirement> MAP_UNLOCK_REQUIREMENT = new Dictionary<STAGES, MapRequirement>
	{
		{STAGES.TUTORIAL, new MapRequirement(STAGES.TUTORIAL, 0)},
		{STAGES.STAGE1, new MapRequirement(STAGES.TUTORIAL, 1)},
		{STAGES.STAGE2, new MapRequirement(STAGES.STAGE1, 1)},
		{STAGES.STAGE3, new MapRequirement(STAGES.STAGE2, 1)},
		{STAGES.STAGE4, new MapRequirement(STAGES.STAGE3, 1)},
		{STAGES.STAGE5, new MapRequirement(STAGES.STAGE4, 1)},
		{STAGES.STAGE6, new MapRequirement(STAGES.STAGE5, 1)},
		{STAGES.STAGE7, new MapRequirement(STAGES.STAGE6, 1)},
		{STAGES.STAGE8, new MapRequirement(STAGES.STAGE7, 1)},
		{STAGES.STAGE9, new MapRequirement(STAGES.STAGE8, 1)},
		{STAGES.STAGE10, new MapRequirement(STAGES.STAGE9, 1)},
		{STAGES.STAGE11, new MapRequirement(STAGES.STAGE10, 1)},
		{STAGES.STAGE12, new MapRequirement(STAGES.STAGE11, 1)},
		{STAGES.BOSS1, new MapRequirement(STAGES.STAGE12, 1)},
		{STAGES.DUNGEON, new MapRequirement(STAGES.STAGE4, 1)},
	};
	/// <summary>
	/// Keys are UNIT_ID numbers 5 to 8 (BRAWLER, HARPOON, SPELLBLADE, ASSASSIN). They are the same
	/// keys used by DATA_UNLOCKED_UNIT and UNLOCK_CROWN_REQUIREMENT. HARPOON and SPELLBLADE share
	/// the STAGE3 requirement.
	/// </summary>
	public static readonly Dictionary<int, MapRequirement> UNIT_UNLOCK_REQUIREMENT = new Dictionary<int, MapRequirement>
	{
		{5, new MapRequirement(STAGES.STAGE2, 1)},
		{6, new MapRequirement(STAGES.STAGE3, 1)},
		{7, new MapRequirement(STAGES.STAGE3, 1)},
		{8, new MapRequirement(STAGES.STAGE4, 1)},
	};

	/// <summary>
	/// A value type, so each dictionary entry is a copy. Changing a field on a value read from a
	/// table does not change the stored entry.
	/// </summary>
	public struct MapRequirement
	{
		public STAGES stage;
		public int victoryCount;

		public MapRequirement(STAGES stage, int count)
		{
			this.stage = stage;
			victoryCount = count;
		}
	}

	/// <summary>
	/// Both are UNIT_ID numbers: 26 is AMDIER and 25 is ANTHARA, and each also has a key in
	/// DATA_HERO.
	/// </summary>
	public static readonly int HERO_REWARD_DUNGEON = 26;
	public static readonly int HERO_REWARD_PVP = 25;

	/// <summary>
	/// Numbering starts at 1, so there is no item with value 0, which is also default(ITEM_ID).
	/// </summary>
	public enum ITEM_ID
	{
		HP_POT_1		= 1,
		HP_POT_2		= 2,
		HP_POT_3		= 3,
		SERPENT_POT		= 4,
		AP_POT_1		= 5,
		AP_POT_2		= 6,
		AP_POT_3		= 7,
		HONEY			= 8,
		DJAMU			= 9,
		GINSENG			= 10,
		RED_FRUIT_OIL	= 11,
	}

	// MAX USAGE PER ITEM
	public const int ITEM_USAGE_MAX_SKIRMISH	= 5;
	public const int ITEM_USAGE_MAX_DUNGEON		= 5;
	/// <summary>
	/// Set to 0 for PvP, against 5 for the other two modes.
	/// </summary>
	public const int ITEM_USAGE_MAX_PVP			= 0;

	public const int	BUFF_LIMIT				= 4;

	public const int	EP_LIMIT				= 7;
	/// <summary>
	/// One UPGRADE_EP_VALUE added to EP_DEFAULT gives 5 + 2 = 7, which equals EP_LIMIT.
	/// </summary>
	public const int	EP_DEFAULT				= 5;
	public const int	UPGRADE_EP_VALUE		= 2;

	public const int	DEFAULT_EQ_1			= 23;
	public const int	DEFAULT_EQ_2			= 4;

	public const int	MAX_CROWN 				= 50;
	public const int	MAX_UNIT_FORMATION 		= 6;

	public const float 	PURCHASE_CONFIRM_DURATION = 2f;

	/// <summary>
	/// Resource arguments read as (gold, stone): the GOLD rows of FORTRESS_INCOME fill only the
	/// first value and the STONE rows only the second.
	/// </summary>
	public static readonly Resource CAMPAIGN_STARTING_RESOURCES = new Resource(250, 250);
	public const int		CAMPAIGN_STARTING_CROWN	= 5;
	public const int 		FORTRESS_CAPACITY 		= 12;

	/// <summary>
	/// These chances use the same 0 to 100 scale as RIOT_CHANCE, whose top entry is 100.
	/// </summary>
	public const float 	DUELIST_CHANCE			= 15f;
	public const float	LEPRECHAUN_MOVE_CHANCE	= 70f;
	public const int	LEPRECHAUN_STAY_DURATION	= 2;
	public const float 	LEPRECHAUN_EVENT_RATE		= 65f;
	/// <summary>
	/// The tactic actions here (quest, scout, riot, assassinate) each have a DATA_TACTICS_ key
	/// further down.
	/// </summary>
	public const int	ACTION_ATTACK_COST		= 3;
	public const int	ACTION_QUEST_COST		= 1;
	public const int	ACTION_SCOUT_COST		= 1;
	public const int	ACTION_RIOT_COST		= 2;
	public const int	ACTION_ASSASSINATE_COST	= 3;
	public const float 	ASSASSINATE_CHANCE		= 65f;
	/// <summary>
	/// Keyed 0 to 6, with chances falling from 100 to 20.
	/// </summary>
	public static readonly Dictionary<int, float> RIOT_CHANCE = new Dictionary<int, float>
	{
		{0, 100},
		{1, 70},
		{2, 60},
		{3, 50},
		{4, 40},
		{5, 30},
		{6, 20}
	};


	public const int 	DUNGEON_HP_RECOVER			= 75;
	public const int 	DUNGEON_AP_RECOVER			= 3;
	
	/// <summary>
	/// Two int states, not an enum, so any int compares against them without a cast.
	/// </summary>
	public const int 	STATE_WORLD		= 0;
	public const int 	STATE_BATTLE 	= 1;

	/// <summary>
	/// Values are explicit, so reordering members does not renumber them. DUNGEON is 99, so a loop
	/// from TUTORIAL to BOSS1 (0 to 13) does not reach it. Plain-int tables such as MAP_FILE_NAME
	/// and HANDICAPS use the 1 to 13 part of this numbering.
	/// </summary>
	public enum STAGES
	{
		TUTORIAL = 0,
		STAGE1 = 1,
		STAGE2 = 2,
		STAGE3 = 3,
		STAGE4 = 4,
		STAGE5 = 5,
		STAGE6 = 6,
		STAGE7 = 7,
		STAGE8 = 8,
		STAGE9 = 9,
		STAGE10 = 10,
		STAGE11 = 11,
		STAGE12 = 12,
		BOSS1 = 13,
		DUNGEON = 99,
	}

	/// <summary>
	/// All DATA_ strings in this class, including the values inside the DATA_ tables, are distinct
	/// from one another. A new one must not reuse existing text.
	/// </summary>
	public static readonly Dictionary<UpgradeBonus.STATS, string> DATA_UPGRADE_BONUS = new Dictionary<UpgradeBonus.STATS, string> 
	{
		{UpgradeBonus.STATS.HP, "amksd"},
		{UpgradeBonus.STATS.DMG, "amksdasd"},
		{UpgradeBonus.STATS.EVA, "amksdgwhe"},
		{UpgradeBonus.STATS.ACC, "amksdqwue"},
	};

	/// <summary>
	/// These four keys pair with the ACTION_QUEST, ACTION_SCOUT, ACTION_RIOT and ACTION_ASSASSINATE
	/// costs above.
	/// </summary>
	public const string	DATA_TACTICS_QUEST		= "nasnd";
	public const string	DATA_TACTICS_SCOUT		= "nsjnd";
	public const string	DATA_TACTICS_RIOT		= "nfuad";
	public const string	DATA_TACTICS_ASSASSIN	= "kanxy";

	public const string	DATA_NEW_FUSION = "newjnal";
	public const string	DATA_LEVELUP_BONUS	= "kamdbon";
	public const string	DATA_FB_LIKE		= "fbiklue";
	public const string	DATA_RATE_US		= "ratus";
	public const string	DATA_NO_ADS			= "sdani";

	public const string DATA_PROMO_1		= "somdf";
	public const string DATA_PROMO_2		= "somd2";
	public const string DATA_PROMO_3		= "somd3";

	public const string	DATA_SOUND			= "shabe";
	public const string DATA_EQUIPMENTS		= "are";
	public const string DATA_EMERALD		= "hello";
	public const string DATA_SAPPHIRE		= "yo";
	public const string DATA_EXP			= "pug";
	public const string DATA_MEDAL			= "vvv";
	public const string DATA_AP				= "what";

	/// <summary>
	/// Keys are UNIT_ID hero numbers. ELVANT (24) has no entry, so an indexer lookup for it throws.
	/// </summary>
	public static readonly Dictionary<int, string> DATA_HERO = new Dictionary<int, string> {
		{9, 	"xenta"},	//levanti
		{10, 	"nottie"},	//noistra
		{11, 	"pom"},		//vauglin
		{12, 	"golden"},  //remiellz
		{13, 	"labrador"},//erazul
		{14,	"shihtzu"},	//andvarie
		{15,	"papillon"}, //talenandt
		{16,	"butterfly"},//azkam
		{22,	"nyancat"}, //eluneth
		{26,	"india"},	//amdier
		{25,	"samsam"},	//anthara
	};

	/// <summary>
	/// Same four keys, 5 to 8, as UNIT_UNLOCK_REQUIREMENT and UNLOCK_CROWN_REQUIREMENT. Adding an
	/// unlockable unit means adding it to all three tables.
	/// </summary>
	public static readonly Dictionary<int, string> DATA_UNLOCKED_UNIT = new Dictionary<int, string> {
		{5, "rawr"},
		{7, "sbd"},
		{6, "poonie"},
		{8, "shio"},
	};
	
	public const string	DATA_CAMPAIGN			= "boxer";
	public const string	DATA_CAMPAIGN_REWARD	= "coolie";

	public const string DATA_BATTLE_REWARD_ATTACKER	= "herder";
	public const string DATA_BATTLE_REWARD_DEFENDER	= "shibainu";

	public const string DATA_LAST_STAGE		= "tampering";	

	public const string	DATA_WEATHER		= "better";
	public const string	DATA_BATTLE_RESULT	= "do";
	public const string	DATA_LAST_SCENE		= "to";

	public const string	DATA_HERO1			= "you";
	public const string	DATA_HERO2			= "trying";

	public const string	DATA_EQUIP1			= "cheating";
	public const string	DATA_EQUIP2			= "cracking";

	public const string	DATA_SECRET			= "here";
	public const string	DATA_COMMUNICATOR	= "jailbroken";

	public const string	DATA_DUNGEON_BEST	= "dubes";	

	/// <summary>
	/// Covers all 15 STAGES values, DUNGEON included, so the indexer is safe for any STAGES member.
	/// </summary>
	public static readonly Dictionary<STAGES, string> DATA_STAGE_COUNT = new Dictionary<STAGES, string>
	{
		{STAGES.TUTORIAL, 	"tutudo"},
		{STAGES.STAGE1, 	"siberian"},
		{STAGES.STAGE2, 	"dutch"},
		{STAGES.STAGE3, 	"shiba"},
		{STAGES.STAGE4, 	"poodle"},
		{STAGES.STAGE5, 	"plaew"},
		{STAGES.STAGE6, 	"wealt"},
		{STAGES.STAGE7, 	"tungi"},
		{STAGES.STAGE8, 	"qwen"},
		{STAGES.STAGE9, 	"newa"},
		{STAGES.STAGE10, 	"opoas"},
		{STAGES.STAGE11, 	"pasofoak"},
		{STAGES.STAGE12, 	"kafofo"},
		{STAGES.BOSS1, 		"najsnf"},
		{STAGES.DUNGEON, 	"udun"},
	};

	public const string DATA_PVP_UNLOCK			= "AKOan";
	public const string DATA_LAST_UNLOCKED_MAP	= "lemap";	

	public const string DATA_TUTORIAL 			= "tutu";
	public const string DATA_TUTORIAL_FINISHED	= "tutuf";
	public const string DATA_LEPRECHAUN			= "luer";
	public const string DATA_LEPRECHAUN_INFO	= "luein";
	public const string DATA_TUTORIAL_LEVELUP	= "luplup";
	public const string DATA_DUNGEON_INFO		= "dundund";
	public const string DATA_DUNGEON_UNLOCKED_INFO		= "dloloca";
	public const string DATA_STRONGHOLD			= "diablooo";
	public const string DATA_DUELIST			= "ddkamska";

	/// <summary>
	/// Only STAGE1 to STAGE5 and BOSS1 have entries. Use TryGetValue for other stages.
	/// </summary>
	public static readonly Dictionary<STAGES, string> DATA_POPUP_STAGE = new Dictionary<STAGES, string>
	{
		{STAGES.STAGE1, 	"pppp1"},
		{STAGES.STAGE2, 	"pppp2"},
		{STAGES.STAGE3, 	"pppp3"},
		{STAGES.STAGE4, 	"pppp4"},
		{STAGES.STAGE5, 	"pppp5"},
		{STAGES.BOSS1, 		"pppp13"},
	};

	public const string DATA_REWARD_DUNGEON 	= "nbvcf9";
	public const string DATA_REWARD_PVP			= "astudn";

	public const string DATA_REFRESH_TICKET		= "nnajjj";
	public const string DATA_TIME				= "timas";

	public const string DATA_RIVAL_POWER		= "aoajfk";
	public const string DATA_PVP_RESULT			= "apajgj";
	public const string DATA_PVP_TEAM			= "mkmkmk";

	/// <summary>
	/// Keyed by shop action. For the five SAPPHIRE_TO_EMERALD actions, the number equals the Value
	/// of the same action's pair in ConvertTable.
	/// </summary>
	public static readonly Dictionary<ShopJewelButton.ACTION, int> IAPJewel = new Dictionary<ShopJewelButton.ACTION, int>
	{
		{ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD1, 25},
		{ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD2, 105},
		{ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD3, 550},
		{ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD4, 2875},
		{ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD5, 6250},
		{ShopJewelButton.ACTION.SAPPHIRE1, 60},
		{ShopJewelButton.ACTION.SAPPHIRE2, 165},
		{ShopJewelButton.ACTION.SAPPHIRE3, 330},
		{ShopJewelButton.ACTION.SAPPHIRE4, 690},
		{ShopJewelButton.ACTION.SAPPHIRE5, 1500},
		{ShopJewelButton.ACTION.SAPPHIRE6, 4050},
	};

	/// <summary>
	/// Refers to the IAP_SAPPHIRE consts declared below. This is legal because consts are
	/// compile-time values, not fields run in textual order. Only the six SAPPHIRE actions have an
	/// id; a conversion action is not found here.
	/// </summary>
	public static readonly Dictionary<ShopJewelButton.ACTION, string> IAPJewelID = new Dictionary<ShopJewelButton.ACTION, string>
	{
		{ShopJewelButton.ACTION.SAPPHIRE1, 	IAP_SAPPHIRE_1},
		{ShopJewelButton.ACTION.SAPPHIRE2, 	IAP_SAPPHIRE_2},
		{ShopJewelButton.ACTION.SAPPHIRE3, 	IAP_SAPPHIRE_3},
		{ShopJewelButton.ACTION.SAPPHIRE4, 	IAP_SAPPHIRE_4},
		{ShopJewelButton.ACTION.SAPPHIRE5, 	IAP_SAPPHIRE_5},
		{ShopJewelButton.ACTION.SAPPHIRE6, 	IAP_SAPPHIRE_6},		
	};	

	public const string IAP_SAPPHIRE_1	= "sapphire1";
	public const string IAP_SAPPHIRE_2	= "sapphire2";
	public const string IAP_SAPPHIRE_3	= "sapphire3";
	public const string IAP_SAPPHIRE_4	= "sapphire4";
	public const string IAP_SAPPHIRE_5	= "sapphire5";
	public const string IAP_SAPPHIRE_6	= "sapphire6";
	public const string IAP_EMERALD_5		= "emerald1";
	/// <summary>
	/// Also used as the Key of SAPPHIRE_TO_EMERALD4 in ConvertTable, so changing it changes that
	/// conversion too.
	/// </summary>
	public const int IAP_EMERALD_5_VALUE	= 500;

	/// <summary>
	/// Each pair is (Key, Value), and the Value rises faster than the Key. Per unit of Key: 25 / 5
	/// = 5, 105 / 20 = 5.25, 550 / 100 = 5.5, 2875 / 500 = 5.75, 6250 / 1000 = 6.25.
	/// </summary>
	public static readonly Dictionary<ShopJewelButton.ACTION, KeyValuePair<int,int>> ConvertTable = new Dictionary<ShopJewelButton.ACTION, KeyValuePair<int,int>>
	{
		{ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD1, new KeyValuePair<int, int>(5, 25)},
		{ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD2, new KeyValuePair<int, int>(20, 105)},
		{ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD3, new KeyValuePair<int, int>(100, 550)},
		{ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD4, new KeyValuePair<int, int>(IAP_EMERALD_5_VALUE, 2875)},
		{ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD5, new KeyValuePair<int, int>(1000, 6250)},
	};

	/// <summary>
	/// CHEST_EPIC2 (60) and CHEST_RANDOM_LEGEND (30) cost less than CHEST_EPIC (300). Prices are
	/// not in the order the keys are listed.
	/// </summary>
	public static readonly Dictionary<ShopChestButton.ACTION, int> SHOP_PRICE = new Dictionary<ShopChestButton.ACTION, int>
	{
		{ShopChestButton.ACTION.CHEST_COMMON, 15},
		{ShopChestButton.ACTION.CHEST_UNCOMMON, 50},
		{ShopChestButton.ACTION.CHEST_RARE, 125},
		{ShopChestButton.ACTION.CHEST_EPIC, 300},
		{ShopChestButton.ACTION.CHEST_EPIC2, 60},
		{ShopChestButton.ACTION.CHEST_RANDOM_LEGEND, 30},
		{ShopChestButton.ACTION.CHEST_CHARACTER, 250},
		{ShopChestButton.ACTION.CHEST_STARTER, 685},
	};

	/// <summary>
	/// Values run 0 to 6 by position, except CHARACTER, which is set to 99. Adding a member before
	/// MYSTERY would renumber the ones after it.
	/// </summary>
	public enum CHEST
	{
		COMMON, UNCOMMON, RARE, EPIC, LEGEND, GODLIKE, MYSTERY, CHARACTER = 99
	}

	public const float RARE_CHANCE 	= 10f;
	public const float EPIC_CHANCE 	= 75f;
	public const float LEGEND_CHANCE 	= 15f;

	/// <summary>
	/// Holds the chests as ints (2, 3, 4), not CHEST values, so callers get an int back from
	/// GetMystery.
	/// </summary>
	public static readonly List<int> MysteryBoxItems = new List<int>{(int)CHEST.RARE, (int)CHEST.EPIC, (int)CHEST.LEGEND};
	/// <summary>
	/// The weights are RARE_CHANCE, EPIC_CHANCE and LEGEND_CHANCE (10 + 75 + 15 = 100).
	/// </summary>
	public static readonly AzureRRList MysteryRRList = AzureRNG.MakeRRList(new List<float>{RARE_CHANCE, EPIC_CHANCE, LEGEND_CHANCE});
	/// <summary>
	/// The index drawn from MysteryRRList is used to pick from MysteryBoxItems. Both lists must
	/// keep the same length and order, so RARE_CHANCE goes with CHEST.RARE, EPIC_CHANCE with
	/// CHEST.EPIC and LEGEND_CHANCE with CHEST.LEGEND.
	/// </summary>
	public static int GetMystery()
	{
		return MysteryBoxItems[AzureRNG.GetWithChance(MysteryRRList)];
	}

	public const int DUNGEON_UNLOCK_COST	= 135;
	/// <summary>
	/// static readonly rather than const, because joining a string with an int is not a constant
	/// expression. The text is fixed when the class loads, from DUNGEON_UNLOCK_COST (135).
	/// </summary>
	public static readonly string DUNGEON_UNLOCK_TEXT = "Are you sure want to unlock Dungeon Mode for " + DUNGEON_UNLOCK_COST + "      ?";

	/// <summary>
	/// Keyed by stage, with two ints per CampaignReward. DUNGEON has no entry.
	/// </summary>
	public static readonly Dictionary<STAGES, CampaignReward> CAMPAIGN_REWARD_WIN = new Dictionary<STAGES, CampaignReward>
	{
		{STAGES.TUTORIAL, new CampaignReward(0, 100)},
		{STAGES.STAGE1, new CampaignReward(20, 30)},
		{STAGES.STAGE2, new CampaignReward(50, 60)},
		{STAGES.STAGE3, new CampaignReward(80, 120)},
		{STAGES.STAGE4, new CampaignReward(140, 300)},
		{STAGES.STAGE5, new CampaignReward(50, 100)},
		{STAGES.STAGE6, new CampaignReward(130, 210)},
		{STAGES.STAGE7, new CampaignReward(190, 300)},
		{STAGES.STAGE8, new CampaignReward(270, 450)},
		{STAGES.STAGE9, new CampaignReward(160, 400)},
		{STAGES.STAGE10, new CampaignReward(200, 500)},
		{STAGES.STAGE11, new CampaignReward(310, 750)},
		{STAGES.STAGE12, new CampaignReward(390, 1050)},
		{STAGES.BOSS1, new CampaignReward(600, 1800)},
	};
	/// <summary>
	/// TUTORIAL gives the same reward as in CAMPAIGN_REWARD_WIN. For every other stage, both
	/// numbers are below the win values, for example STAGE1 gives (2, 10) against (20, 30).
	/// </summary>
	public static readonly Dictionary<STAGES, CampaignReward> CAMPAIGN_REWARD_LOSE = new Dictionary<STAGES, CampaignReward>
	{
		{STAGES.TUTORIAL, new CampaignReward(0, 100)},
		{STAGES.STAGE1, new CampaignReward(2, 10)},
		{STAGES.STAGE2, new CampaignReward(5, 20)},
		{STAGES.STAGE3, new CampaignReward(8, 40)},
		{STAGES.STAGE4, new CampaignReward(15, 100)},
		{STAGES.STAGE5, new CampaignReward(12, 35)},
		{STAGES.STAGE6, new CampaignReward(15, 70)},
		{STAGES.STAGE7, new CampaignReward(20, 100)},
		{STAGES.STAGE8, new CampaignReward(25, 150)},
		{STAGES.STAGE9, new CampaignReward(15, 130)},
		{STAGES.STAGE10, new CampaignReward(20, 165)},
		{STAGES.STAGE11, new CampaignReward(30, 130)},
		{STAGES.STAGE12, new CampaignReward(40, 165)},
		{STAGES.BOSS1, new CampaignReward(50, 180)},
	};

	/// <summary>
	/// Numbered 5 to 7, the same numbers as UNIT_ID BRAWLER, HARPOON and SPELLBLADE.
	/// </summary>
	public enum QUEST
	{
		DRAKE 	= 5,
		GOAT 	= 6,
		MANTIS 	= 7,
	}

	/// <summary>
	/// Splits unit ids 1 to 8 into two groups of four. The same split appears in UNIT_COST (melee
	/// pays gold, ranged pays stone) and in UNIT_UPGRADE_COST (MELEE against RANGED tables).
	/// </summary>
	public static readonly int[] MELEE_ID = {1, 4, 5, 8};
	public static readonly int[] RANGED_ID = {2, 3, 6, 7};

	/// <summary>
	/// Regions 1 to 4 carry the same numbers as WEATHER_ACID, WEATHER_METEOR, WEATHER_BLIZZARD and
	/// WEATHER_MIST. WEATHER_REGION_NAME relies on this, naming 1 "Grassland" and 4 "Darkland".
	/// DUNGEON is 99, like STAGES.DUNGEON.
	/// </summary>
	public enum REGION
	{
		GRASSLAND = 1,
		VOLCANO = 2,
		ARCTIC = 3,
		DARK = 4,
		DUNGEON = 99,
		PVP = 100,
	}
	/// <summary>
	/// Four entries, indices 0 to 3, with no entry for the DUNGEON or PVP regions.
	/// </summary>
	public static readonly int[] CAPITAL_POPULATION = {20, 15, 24, 42};

	/// <summary>
	/// Keys run 1 to 13, with no entry for 0 or 99. In every row the second argument and the last
	/// two are 1. The first argument goes from 0.7 at key 1 up to 1.08, and the third from 0.7 to
	/// 1.05.
	/// </summary>
	public static readonly Dictionary<int, IngameHandicap> HANDICAPS = new Dictionary<int, IngameHandicap>()
	{
	    {1,  new IngameHandicap(0.7f, 1,     0.7f,   0.7f,   0.7f, 1, 1)},
	    {2,  new IngameHandicap(0.75f, 1,    0.75f,  0.75f,  0.75f, 1, 1)},
	    {3,  new IngameHandicap(0.8f, 1,     0.8f,   0.8f,   0.8f, 1, 1)},
	    {4,  new IngameHandicap(0.85f, 1,    0.85f,  0.85f, 	0.85f, 1, 1)},
	    {5,  new IngameHandicap(1.03f, 1,    0.9f,  	0.9f,  	0.9f, 1, 1)},
	    {6,  new IngameHandicap(1.04f, 1,    0.925f,  	0.925f, 0.925f, 1, 1)},
	    {7,  new IngameHandicap(1.05f, 1,    0.95f,  	0.95f, 	0.95f, 1, 1)},
	    {8,  new IngameHandicap(1.06f, 1,    0.975f, 	0.975f,	0.975f, 1, 1)},
	    {9,  new IngameHandicap(1.07f, 1,    1f,     	1,   	1, 	1, 1)},
	    {10, new IngameHandicap(1.08f, 1,    1.01f,     1,   	1, 	1, 1)},
	    {11, new IngameHandicap(1.07f, 1,    1.02f,     1,   	1, 	1, 1)},
	    {12, new IngameHandicap(1.08f, 1,    1.03f,     1,   	1, 	1, 1)},
	    {13, new IngameHandicap(1.08f, 1,    1.05f,     1.05f,   1.05f, 1, 1)}
	};


	/// <summary>
	/// Each array has four slots, indices 0 to 3. Slot 0 is (0, 0) for every type. For example,
	/// GOLD index 2 gives (35, 0): gold only.
	/// </summary>
	public static readonly Dictionary<FORTRESS_TYPE, Resource[]> FORTRESS_INCOME = new Dictionary<FORTRESS_TYPE, Resource[]> 
	{
		{FORTRESS_TYPE.GOLD, 		new Resource[]{new Resource(0, 0), new Resource(25, 0), new Resource(35, 0), new Resource(50, 0)}},
	    {FORTRESS_TYPE.STONE, 		new Resource[]{new Resource(0, 0), new Resource(0, 25), new Resource(0, 35), new Resource(0, 50)}},
	    {FORTRESS_TYPE.CAPITAL, 	new Resource[]{new Resource(0, 0), new Resource(25, 25), new Resource(35, 35), new Resource(50, 50)}},
	    {FORTRESS_TYPE.SPECIAL, 	new Resource[]{new Resource(0, 0), new Resource(25, 25), new Resource(35, 35), new Resource(50, 50)}},
	    {FORTRESS_TYPE.STRONGHOLD, 	new Resource[]{new Resource(0, 0), new Resource(15, 15), new Resource(20, 20), new Resource(25, 25)}},
	};
	/// <summary>
	/// Only three slots, indices 0 to 2, against four in FORTRESS_INCOME. Index 3 is out of range
	/// here. Slot 0 holds (999, 999) for every type.
	/// </summary>
	public static readonly Dictionary<FORTRESS_TYPE, Resource[]> FORTRESS_UPGRADE_COST_FORTRESS = new Dictionary<FORTRESS_TYPE, Resource[]> 
	{
		{FORTRESS_TYPE.GOLD, 		new Resource[]{new Resource(999, 999), new Resource(70, 20), new Resource(120, 40)}},
	    {FORTRESS_TYPE.STONE, 		new Resource[]{new Resource(999, 999), new Resource(20, 70), new Resource(40, 120)}},
	    {FORTRESS_TYPE.SPECIAL, 	new Resource[]{new Resource(999, 999), new Resource(70, 70), new Resource(120, 120)}},
	    {FORTRESS_TYPE.CAPITAL, 	new Resource[]{new Resource(999, 999), new Resource(75, 75), new Resource(125, 125)}},
	    {FORTRESS_TYPE.STRONGHOLD, 	new Resource[]{new Resource(999, 999), new Resource(65, 65), new Resource(115, 115)}},
	};

	public static readonly Resource CAPITAL_CLAIM_REWARD = new Resource(150, 150);
	public static readonly Dictionary<FORTRESS_TYPE, Resource[]> KILL_FORTRESS_REWARD = new Dictionary<FORTRESS_TYPE, Resource[]> 
	{
		{FORTRESS_TYPE.GOLD, 		new Resource[]{new Resource(0, 0), new Resource(0, 0), new Resource(0, 0), new Resource(0, 0)}},
	    {FORTRESS_TYPE.STONE, 		new Resource[]{new Resource(0, 0), new Resource(0, 0), new Resource(0, 0), new Resource(0, 0)}},
	    {FORTRESS_TYPE.SPECIAL, 	new Resource[]{new Resource(0, 0), new Resource(0, 0), new Resource(0, 0), new Resource(0, 0)}},
	    {FORTRESS_TYPE.CAPITAL, 	new Resource[]{new Resource(0, 0), new Resource(0, 0), new Resource(0, 0), new Resource(0, 0)}},
	    {FORTRESS_TYPE.STRONGHOLD, 	new Resource[]{new Resource(0, 0), new Resource(0, 0), new Resource(0, 0), new Resource(0, 0)}},
	};

	/// <summary>
	/// Indices 0 and 1 both name the Lv1 sprite, so these arrays line up index for index with
	/// FORTRESS_INCOME and FORTRESS_DAMAGE_REDUCTION.
	/// </summary>
	public static readonly Dictionary<FORTRESS_TYPE, string[]> FORTRESS_SPRITE_NAMES = new Dictionary<FORTRESS_TYPE, string[]> 
	{
		{FORTRESS_TYPE.CAPITAL, 	new string[]{"Castle-Capital-Lv1", 	"Castle-Capital-Lv1", 	"Castle-Capital-Lv2", 	"Castle-Capital-Lv3"}},
	    {FORTRESS_TYPE.GOLD, 		new string[]{"Castle-Gold-Lv1", 	"Castle-Gold-Lv1", 		"Castle-Gold-Lv2", 		"Castle-Gold-Lv3"}},
	    {FORTRESS_TYPE.STONE, 		new string[]{"Castle-Stone-Lv1", 	"Castle-Stone-Lv1", 	"Castle-Stone-Lv2", 	"Castle-Stone-Lv3"}},
	    {FORTRESS_TYPE.SPECIAL, 	new string[]{"Castle-Special-Lv1", 	"Castle-Special-Lv1", 	"Castle-Special-Lv2", 	"Castle-Special-Lv3"}},
	    {FORTRESS_TYPE.STRONGHOLD, 	new string[]{"Castle-Stronghold-Lv1",  	"Castle-Stronghold-Lv1", 	"Castle-Stronghold-Lv2", 	"Castle-Stronghold-Lv3"}},
	};

	/// <summary>
	/// MYSTERY reuses LEGEND's sprite.
	/// </summary>
	public static readonly Dictionary<CHEST, string> CHEST_SPRITE_NAMES = new Dictionary<CHEST, string> 
	{
		{CHEST.COMMON, 	"chest1.psd"},
	    {CHEST.UNCOMMON,"chest2.psd"},
	    {CHEST.RARE, 	"chest3.psd"},
	    {CHEST.EPIC, 	"chest4.psd"},
	    {CHEST.LEGEND, 	"chest5.psd"},
	    {CHEST.MYSTERY, "chest5.psd"},
	    {CHEST.GODLIKE, "chest6.psd"},
	    {CHEST.CHARACTER, "chestchara.psd"},
	};

	/// <summary>
	/// Keys are UNIT_ID numbers. Units 1 to 8 follow the MELEE_ID / RANGED_ID split: KNIGHT (1)
	/// costs (40, 0), ARCHER (2) costs (0, 40), and units 5 to 8 cost double. DUELIST (23) costs 60
	/// of each.
	/// </summary>
	public static readonly Dictionary<int, Resource> UNIT_COST = new Dictionary<int, Resource>
	{
		{1, new Resource(40, 0)},		//norman
		{2, new Resource(0, 40)},		//rupes
		{3, new Resource(0, 40)},		//mark
		{4, new Resource(40, 0)},		//dracula

		{5, new Resource(80, 0)},		//stryen
		{6, new Resource(0, 80)},		//howl
		{7, new Resource(0, 80)}, 		//kate
		{8, new Resource(80, 0)},		//selvacross
		{17, new Resource(40, 0)},		//bosco
		{19, new Resource(0, 40)},		//boomerang
		{23, new Resource(60, 60)},		//duelist
	};

	/// <summary>
	/// Gold stays at 80 while stone rises by 20 per key: key 1 gives (80, 0) and key 5 gives (80,
	/// 80).
	/// </summary>
	public static readonly Dictionary<int, Resource> KILL_HERO_REWARD = new Dictionary<int, Resource>
	{
		{1, new Resource(80, 0)},		//levanti
		{2, new Resource(80, 20)},		//noistra
		{3, new Resource(80, 40)},		//vauglin
		{4, new Resource(80, 60)},		//remiellz
		{5, new Resource(80, 80)},		//erazul
	};

	public static readonly Resource HERO_REVIVE_COST_MAX = new Resource(250, 0);
	/// <summary>
	/// Ten entries, indices 0 to 9. From index 3 on, every entry equals HERO_REVIVE_COST_MAX (250,
	/// 0), so the cost stops rising after the fourth step. Index 10 or higher is out of range.
	/// </summary>
	public static readonly Resource[] HERO_REVIVE_COST = {new Resource(75, 0), new Resource(100, 0),new Resource(150, 0), new Resource(250, 0), new Resource(250, 0), new Resource(250, 0), new Resource(250, 0),new Resource(250, 0), new Resource(250, 0),new Resource(250, 0)};
	public const int HERO_MAX_LIFE = 3;
	/// <summary>
	/// Declared before UNIT_UPGRADE_COST on purpose. Static initializers run in textual order, and
	/// moving these arrays below the dictionary would store null references in it.
	/// </summary>
	private static readonly Resource[] HERO_UPGRADE_COST = {new Resource(999, 999), new Resource(150, 60), new Resource(300, 80), new Resource(700, 200), new Resource(1000, 300)};

	/// <summary>
	/// Each ladder has five slots, and slot 0 holds (999, 999). Every ranged ladder is its melee
	/// partner with gold and stone swapped: MELEE1 index 1 is (100, 40) and RANGED1 index 1 is (40,
	/// 100).
	/// </summary>
	private static readonly Resource[] UNIT_MELEE1_UPGRADE_COST = {new Resource(999, 999), new Resource(100, 40), new Resource(200, 60), new Resource(500, 150), new Resource(850, 300)};
	private static readonly Resource[] UNIT_MELEE2_UPGRADE_COST = {new Resource(999, 999), new Resource(150, 60), new Resource(300, 80), new Resource(600, 200), new Resource(950, 300)};
	private static readonly Resource[] UNIT_RANGED1_UPGRADE_COST = {new Resource(999, 999), new Resource(40, 100), new Resource(60, 200), new Resource(150, 500), new Resource(300, 850)  };
	private static readonly Resource[] UNIT_RANGED2_UPGRADE_COST = {new Resource(999, 999), new Resource(60, 150), new Resource(80, 300), new Resource(200, 600), new Resource(300, 950)  };
	/// <summary>
	/// Many keys point to the same array instance, such as every hero sharing HERO_UPGRADE_COST.
	/// Writing an element through one key changes it for all of them.
	/// </summary>
	public static readonly Dictionary<int, Resource[]> UNIT_UPGRADE_COST = new Dictionary<int, Resource[]> {
		{1, UNIT_MELEE1_UPGRADE_COST},  		//norman
		{2, UNIT_RANGED1_UPGRADE_COST},			//rupes
		{3, UNIT_RANGED1_UPGRADE_COST},		//mark
		{4, UNIT_MELEE1_UPGRADE_COST},			//dracula

		{5, UNIT_MELEE2_UPGRADE_COST},		   	//stryen
		{6, UNIT_RANGED2_UPGRADE_COST},		   	//howl
		{7, UNIT_RANGED2_UPGRADE_COST}, 		//kate
		{8, UNIT_MELEE2_UPGRADE_COST},			//selvacross
		{23, UNIT_MELEE2_UPGRADE_COST},			//duelist

		{9, HERO_UPGRADE_COST},					//levanti
		{10, HERO_UPGRADE_COST},				//noistra
		{12, HERO_UPGRADE_COST},				//remiellz
		{13, HERO_UPGRADE_COST},				//erazul
		{14, HERO_UPGRADE_COST},				//endvarie
		{11, HERO_UPGRADE_COST},				//vauglin
		{16, HERO_UPGRADE_COST},				//azkam
		{15, HERO_UPGRADE_COST},				//talenandt
		{22, HERO_UPGRADE_COST},				//eluneth
		{24, HERO_UPGRADE_COST},				//elvant
		{25, HERO_UPGRADE_COST},				//anthara
		{26, HERO_UPGRADE_COST},				//amdier
	};

	/// <summary>
	/// Stone-only ladders, with slot 0 at (0, 0). The BUFF ladder is cheaper from index 2: 150
	/// against 200, then 200 against 400, then 300 against 500.
	/// </summary>
	private static readonly Resource[] SKILL_UPGRADE_COST = {new Resource(0, 0), new Resource(0, 100), new Resource(0, 200), new Resource(0, 400), new Resource(0, 500)};
	private static readonly Resource[] SKILL_UPGRADE_COST_BUFF = {new Resource(0, 0), new Resource(0, 100), new Resource(0, 150), new Resource(0, 200), new Resource(0, 300)};
	/// <summary>
	/// Keys are SKILL_ID numbers. Several, such as 25 to 32, 41 and 42, have no entry, so use
	/// TryGetValue. For example, RESTORATION (15) uses the BUFF ladder and SWORD_RUSH (1) uses the
	/// regular one. As with UNIT_UPGRADE_COST, the ladders are shared instances and must be
	/// declared above this table.
	/// </summary>
	public static readonly Dictionary<int, Resource[]> UNIT_UPGRADE_SKILL_COST = new Dictionary<int, Resource[]> {
		{1, 	SKILL_UPGRADE_COST},		//swordrush
		{4,	 	SKILL_UPGRADE_COST},		//turbulence
		{5, 	SKILL_UPGRADE_COST},		//swordsmash
		{6, 	SKILL_UPGRADE_COST},		//heal
		{7, 	SKILL_UPGRADE_COST},		//arrowvulcan
		{8,	 	SKILL_UPGRADE_COST},		//arrowstorm
		{9,		SKILL_UPGRADE_COST},		//poisonarrow
		{10,	SKILL_UPGRADE_COST},		//blindingblow
		{12,	SKILL_UPGRADE_COST},		//fatalshot
		{13,	SKILL_UPGRADE_COST},		//thunderstorm
		{14,	SKILL_UPGRADE_COST},		//ouja
		{15,	SKILL_UPGRADE_COST_BUFF},	//restoration
		{17,	SKILL_UPGRADE_COST},		//deathblow
		{18,	SKILL_UPGRADE_COST},		//anchorram
		{22,	SKILL_UPGRADE_COST},		//impulse
		{23,	SKILL_UPGRADE_COST},		//bloodfang
		{20,	SKILL_UPGRADE_COST},		//shadowblade
		{19,	SKILL_UPGRADE_COST_BUFF},	//demonicvision
		{21,	SKILL_UPGRADE_COST_BUFF},	//moonwalk
		{11,	SKILL_UPGRADE_COST_BUFF},	//hawkspirit
		{2,		SKILL_UPGRADE_COST_BUFF},	//lethalfocus
		{3,		SKILL_UPGRADE_COST_BUFF},	//arcaneshield
		{16,	SKILL_UPGRADE_COST},		//cardinalbless
		{24,	SKILL_UPGRADE_COST_BUFF},	//forbidden
		{35,	SKILL_UPGRADE_COST},		//frostclaw
		{36,	SKILL_UPGRADE_COST_BUFF},	//dylanblessing
		{37,	SKILL_UPGRADE_COST},		//windfury
		{38,	SKILL_UPGRADE_COST_BUFF},	//cannibalism
		{40,	SKILL_UPGRADE_COST},		//feint
		{39,	SKILL_UPGRADE_COST},		//riposte
		{43,	SKILL_UPGRADE_COST},		//crushingblow
		{44,	SKILL_UPGRADE_COST_BUFF},	//darklotus
		{33,	SKILL_UPGRADE_COST},		//soulbreaker
		{34,	SKILL_UPGRADE_COST_BUFF},	//soulfeeding
	};

	/// <summary>
	/// Same unit keys as UNIT_UNLOCK_REQUIREMENT, each requiring 15, which is below MAX_CROWN (50).
	/// </summary>
	public static readonly Dictionary<int, int> UNLOCK_CROWN_REQUIREMENT = new Dictionary<int, int>{
		{5, 15},
		{6, 15},
		{7, 15},
		{8, 15},
	};

	//weather
	public enum WEATHER
	{
		/// <summary>
		/// The enum members carry the same numbers as the int constants below (RAIN and
		/// WEATHER_ACID are both 1), so casting between them keeps the meaning.
		/// </summary>
		RAIN 		= 1,
		METEOR 		= 2,
		BLIZZARD 	= 3,
		MIST 		= 4,
	}
	/// <summary>
	/// WEATHER_NONE (0) is not a key in any weather table, so a lookup for it with the indexer
	/// throws.
	/// </summary>
	public const int WEATHER_NONE		 	= 0;
    public const int WEATHER_ACID           = 1;
    public const int WEATHER_MIST           = 4;
    public const int WEATHER_METEOR         = 2;
    public const int WEATHER_BLIZZARD       = 3;
	/// <summary>
	/// Uses the same 0 to 100 scale as WEATHER_AILMENTS_CHANCE.
	/// </summary>
	public const float WEATHER_OCCURENCE	= 18f;
	public static readonly Dictionary<int, float> WEATHER_AILMENTS_CHANCE = new Dictionary<int, float>
	{
		{WEATHER_ACID, 65},
		{WEATHER_METEOR, 35},
		{WEATHER_BLIZZARD, 50},
		{WEATHER_MIST, 50},
	};

	public static readonly Dictionary<int, string> WEATHER_PHENOMENON_NAME = new Dictionary<int, string>
	{
		{WEATHER_ACID, 	 	"Acid Rain"},
		{WEATHER_METEOR, 	"Volcanic Rain"},
		{WEATHER_BLIZZARD,	"Snowstorm"},
		{WEATHER_MIST, 		"Miasma"},
	};

	public static readonly Dictionary<int, string> WEATHER_REGION_NAME = new Dictionary<int, string>
	{
		{WEATHER_ACID, 	 	"Grassland"},
		{WEATHER_METEOR, 	"Volcano"},
		{WEATHER_BLIZZARD,	"Arctic"},
		{WEATHER_MIST, 		"Darkland"},
	};
	/// <summary>
	/// An inclusive-looking range from 50 to 100. The shown code does not decide whether 100 itself
	/// can be rolled.
	/// </summary>
	public const int WEATHER_METEOR_DAMAGE_MIN = 50;
	public const int WEATHER_METEOR_DAMAGE_MAX = 100;

	public static readonly Dictionary<int, string> WEATHER_EFFECT = new Dictionary<int, string>
	{
		{WEATHER_ACID, 	 	"WeatherAcidRain"},
		{WEATHER_METEOR, 	"WeatherMeteor"},
		{WEATHER_BLIZZARD,	"WeatherBlizzard"},
		{WEATHER_MIST, 		"WeatherMist"},
	};


	/// <summary>
	/// Keyed by region: the weather ids 1 to 4 are also the map regions, then the dungeon and PvP.
	/// </summary>
	public static readonly Dictionary<int, KeyValuePair<string, string>> BACKGROUND_FILENAME = new Dictionary<int, KeyValuePair<string, string>>
	{
		{WEATHER_ACID, new KeyValuePair<string, string>("IBGForest", "IBGCastle") },
		{WEATHER_METEOR, new KeyValuePair<string, string>("IBGVolcano", "IBGCastle") },
		{WEATHER_BLIZZARD, new KeyValuePair<string, string>("IBGSnow", "IBGCastle") },
		{WEATHER_MIST, new KeyValuePair<string, string>("IBGDark", "IBGCastle") },

		{(int)REGION.DUNGEON, new KeyValuePair<string, string>("IBGDungeon1", "IBGDungeon2") },
		{(int)REGION.PVP, new KeyValuePair<string, string>("IBGPVP1", "IBGPVP2") },
	};

	/// <summary>
	/// Plain int codes from 0 to 4, so any stored int outside that range matches none of them.
	/// </summary>
	public const int UNIT_CATEGORY_COMMON 	= 0;
	public const int UNIT_CATEGORY_SPECIAL 	= 1;
	public const int UNIT_CATEGORY_HERO 	= 2;
	public const int UNIT_CATEGORY_OTHER 	= 3;
	public const int UNIT_CATEGORY_SECRET 	= 4;

	public const int UNIT_TYPE_MELEE 	= 0;
	public const int UNIT_TYPE_RANGED 	= 1;

	//unit
	public enum UNIT_ID
	{
		/// <summary>
		/// Values are explicit, so the declaration order (19 before 18) does not affect the
		/// numbers. All 27 values, 1 to 27, are keys in SPLASH_NAME.
		/// </summary>
		KNIGHT		= 1,
		ARCHER		= 2,
		MAGE		= 3,
		THIEF		= 4,
		BRAWLER		= 5,
		HARPOON		= 6,
		SPELLBLADE	= 7,
		ASSASSIN	= 8,
		LEVANTI		= 9,
		NOISTRA		= 10,
		VAUGLIN		= 11,
		REMIELLZ	= 12,
		ERAZUL		= 13,
		ANDVARIE	= 14,
		TALENANDT	= 15,
		AZKAM		= 16,
		THUG		= 17,
		BOOMERANGER	= 19,
		GIGA_GOAT	= 18,
		KING_MANTIS	= 20,
		FALLEN_DRAGON	= 21,
		ELUNETH		= 22,
		DUELIST		= 23,
		ELVANT		= 24,
		ANTHARA		= 25,
		AMDIER		= 26,
		DARK_VALKYRIE = 27,
	}

	//skill
	public enum SKILL_ID
	{
		/// <summary>
		/// Numbered 1 to 44 with no gaps. These numbers are the keys of UNIT_UPGRADE_SKILL_COST.
		/// </summary>
		SWORD_RUSH 		= 1,
		LETHAL_FOCUS 	= 2,
		ARCANE_SHIELD 	= 3,
		TURBULENCE 		= 4,
		SWORD_SMASH 	= 5,
		HEAL 			= 6,
		ARROW_VULCAN 	= 7,
		ARROW_STORM 	= 8,
		POISON_ARROW 	= 9,
		BLINDING_BLOW 	= 10,
		HAWK_SPIRITS 	= 11,
		FATAL_SHOT 		= 12,
		THUNDERSTORM 	= 13,
		OUJA_FIELD 		= 14,
		RESTORATION		= 15,
		CARDINAL_BLESSING = 16,
		DEATHBLOW 		= 17,
		ANCHOR_RAM		= 18,
		DEMONIC_VISION 	= 19,
		SHADOW_BLADE 	= 20,
		MOONLIGHT_WALK	= 21,
		IMPULSE		 	= 22,
		BLOOD_FANG	 	= 23,
		FORBIDDEN_ADRENALINE 		= 24,
		HAMMER_FALL		= 25,
		DEADLY_SWEEP	= 26,
		BOOMERANG_BASH	= 27,
		DRAGON_BREATH	= 28,
		BLINDFUL_RAM	= 29,
		KILLER_INSTINCT = 30,
		BATTLE_ROAR	= 31,
		SAVAGERY	= 32,
		SOUL_BREAKER	= 33,
		SOUL_FEEDING	= 34,
		FROST_CLAW		= 35,
		DYLAN_BLESSING		= 36,
		WIND_FURY		= 37,
		CANNIBALISM		= 38,
		RIPOSTE			= 39,
		FEINT			= 40,
		DARK_FLARE		= 41,
		MASSACRE		= 42,
		CRUSHING_BLOW	= 43,
		DARK_LOTUS		= 44,
	}

	public const string EQUIPMENT_UNKNOWN_NAME	= "UNKNOWN";
	public const string EQUIPMENT_UNKNOWN_DESC	= "Unknown Item";

	/// <summary>
	/// Rarities are 1-based, so RARITY_COUNT (7) equals the highest value, RARITY_STAR, and a
	/// 0-based array of size RARITY_COUNT would need index rarity - 1.
	/// </summary>
	public const int RARITY_COUNT 	= 7;
	public const int RARITY_COMMON 	= 1;
	public const int RARITY_UNCOMMON = 2;
	public const int RARITY_RARE 	= 3;
	public const int RARITY_EPIC 	= 4;
	public const int RARITY_LEGEND 	= 5;
	public const int RARITY_GODLIKE = 6;
	public const int RARITY_STAR 	= 7;

	//equipment
	public static readonly Dictionary<int, float> FUSION_SUCCESS_RATE = new Dictionary<int, float>
	{
		{RARITY_COMMON,		90},
		{RARITY_UNCOMMON,	75},
		{RARITY_RARE,		60},
		{RARITY_EPIC,		40},
		{RARITY_LEGEND,		20},
	};
	/// <summary>
	/// The fusion tables cover COMMON to LEGEND (1 to 5) only. GODLIKE and STAR have no rate or
	/// cost. Going up one rarity lowers the success rate and raises both costs: RARE is 60 with
	/// costs 25 and 10.
	/// </summary>
	public static readonly Dictionary<int, int> FUSION_COST_EMERALD = new Dictionary<int, int>
	{
		{RARITY_COMMON,		10},
		{RARITY_UNCOMMON,	15},
		{RARITY_RARE,		25},
		{RARITY_EPIC,		35},
		{RARITY_LEGEND,		50},
	};
	public static readonly Dictionary<int, int> FUSION_COST_SAPPHIRE = new Dictionary<int, int>
	{
		{RARITY_COMMON,		2},
		{RARITY_UNCOMMON,	5},
		{RARITY_RARE,		10},
		{RARITY_EPIC,		15},
		{RARITY_LEGEND,		25},
	};

	//BATTLE
	public const float 	STEP_FORWARD_RANGE 	= 30f;
	

	/// <summary>
	/// A negative z places the bar at a lower z than its owner.
	/// </summary>
	public static readonly Vector3 OFFSET_HEALTHBAR		= new Vector3(0f, -100f, -10f);

	/// <summary>
	/// An attack costs twice the per-turn recovery.
	/// </summary>
	public const int AP_COST_ATTACK			= 2;
	public const int AP_RECOVERY_PER_TURN	= 1;

	/// <summary>
	/// OD_BAR_LAP_LIMIT is an int count, while the bonuses are floats on different scales: 0.1 for
	/// damage, 10 for accuracy and crit rate.
	/// </summary>
	public const float OD_BASE_SPEED	= 600f;
	public const float OD_DAMAGE_BONUS	= 0.1f;
	public const float OD_ACC_BONUS		= 10f;
	public const float OD_CRITRATE_BONUS= 10f;
	public const int OD_BAR_LAP_LIMIT	= 3;

	public const float SWIPE_SENSITIVITY = 0.25f;

	/// <summary>
	/// Same four-slot layout as FORTRESS_INCOME, with slot 0 at 0 for every type. CAPITAL and
	/// STRONGHOLD share the highest row, 15 to 25.
	/// </summary>
	public static readonly Dictionary<FORTRESS_TYPE, float[]> FORTRESS_DAMAGE_REDUCTION = new Dictionary<FORTRESS_TYPE, float[]>
	    {
		    {FORTRESS_TYPE.CAPITAL, 	new float[]{0f, 15f, 20f, 25f}},
		    {FORTRESS_TYPE.GOLD, 		new float[]{0f, 5f, 10f, 15f}},
		    {FORTRESS_TYPE.SPECIAL, 	new float[]{0f, 10f, 15f, 20f}},
		    {FORTRESS_TYPE.STONE, 		new float[]{0f, 5f, 10f, 15f}},
		    {FORTRESS_TYPE.STRONGHOLD, 	new float[]{0f, 15f, 20f, 25f}},
	};

	public const string ANIMATION_IDLE		= "idle";
	public const string ANIMATION_ATTACK	= "attack";
	public const string ANIMATION_STAGGER	= "stagger";
	public const string ANIMATION_DASH		= "dash";
	public const string ANIMATION_CAST1		= "cast1";
	public const string ANIMATION_CAST2		= "cast2";
	public const string ANIMATION_CASTOFF		= "castoff";
	public const string ANIMATION_CHARGE		= "charge";
	/// <summary>
	/// ANIMATION_STUN and ANIMATION_AILMENTS_STUN hold the same text.
	/// </summary>
	public const string ANIMATION_STUN		= "stun";

	public const string ANIMATION_AILMENTS_POISON		= "poison";
	public const string ANIMATION_AILMENTS_SILENCE		= "silence";
	public const string ANIMATION_AILMENTS_STUN			= "stun";

	/// <summary>
	/// All durations are floats, in the same unit as HIGHLIGHT_DURATION and
	/// PURCHASE_CONFIRM_DURATION.
	/// </summary>
	public const float ANIMATION_DURATION_DEAD 			= 1f;
	public const float ANIMATION_DURATION_MOVE 			= 0.25f;
	public const float ANIMATION_DURATION_EVADE			= 0.1f;
	public const float ANIMATION_DURATION_STAGGER 		= 0.5f;
	public const float ANIMATION_DURATION_PROJECTILE	= 0.3f;
	public const float ANIMATION_DURATION_WAITDEAD		= 1.9f;
	public const float ANIMATION_DURATION_SHOWSPACE		= 0.5f;
	public const float ANIMATION_DURATION_AFTERATTACK	= 0.5f;
	public const float ANIMATION_DURATION_FADE_AILMENTS	= 0.5f;
	public const float ANIMATION_DURATION_CHANGE_HEALTHBAR	= 0.15f;

	public const string ANIMATION_EFFECT_CHARGE		= "Charge";
	public const string ANIMATION_EFFECT_CURED		= "Cured";
	public const string ANIMATION_EFFECT_POISON		= "Poison";
	public const string ANIMATION_EFFECT_CRITICAL	= "CriticalEffect";
	public const string ANIMATION_EFFECT_DUST		= "SPT_Dust";
	public const string ANIMATION_EFFECT_DUST_BACK	= "SPT_DustBack";

	/// <summary>
	/// Black at alpha 0.7, since Unity Color channels run from 0 to 1.
	/// </summary>
	public static readonly Color HIGHLIGHT_DARK = new Color(0f, 0f, 0f, 0.7f);
	public const float HIGHLIGHT_DURATION = 0.25f;

	/// <summary>
	/// Keyed by UNIT_ID, with every id from 1 to 27 present. For example, MAGE (3) gives "HitMagic"
	/// and ARCHER (2) gives "HitRanged".
	/// </summary>
	public static readonly Dictionary<int, string> SPLASH_NAME = new Dictionary<int, string>
	{
		{1, 	"HitMelee"},
		{2, 	"HitRanged"},
		{3,	 	"HitMagic"},
		{4, 	"HitMelee"},
		{5, 	"HitMelee"},
		{6, 	"HitRanged"},
		{7, 	"HitMagic"},
		{8,	 	"HitMelee"},
		{9,		"HitMelee"},
		{10,	"HitMelee"},
		{11,	"HitRanged"},
		{12,	"HitRanged"},
		{13,	"HitMelee"},
		{14,	"HitMelee"},
		{15,	"HitMagic"},
		{16,	"HitMagic"},
		{17,	"HitMelee"},
		{18,	"HitMelee"},
		{19,	"HitRanged"},
		{20,	"HitMelee"},
		{21,	"HitMelee"},
		{22,	"HitMelee"},
		{23,	"HitMelee"},
		{24,	"HitMelee"},
		{25,	"HitMelee"},
		{26,	"HitMagic"},
		{27,	"HitMelee"},
	};
	
	/// <summary>
	/// Row positions as ints 0 to 2.
	/// </summary>
	public const int RANGE_FRONT 	= 0;
	public const int RANGE_BACK 	= 1;
	public const int RANGE_RESERVE 	= 2;

	//skill
	public const int TARGET_NONE = 0;
	/// <summary>
	/// TARGET_ENEMYROW and TARGET_ENEMYCOLUMN are separate codes, 5 and 8. The numbering does not
	/// group targets by side.
	/// </summary>
	public const int TARGET_SELF = 1;
	public const int TARGET_ALLIES = 2;
	public const int TARGET_ENEMY = 3;
	public const int TARGET_ENEMIES = 4;
	public const int TARGET_ENEMYROW = 5;
	public const int TARGET_ALLY = 6;
	public const int TARGET_ENEMIES_RANDOM3 = 7;
	public const int TARGET_ENEMYCOLUMN = 8;

	/// <summary>
	/// Codes 0 to 18 with no gaps. A new effect appended after EFFECT_HEAL would take 19.
	/// </summary>
	public const int EFFECT_NONE	= 0;
	public const int EFFECT_HP 		= 1;
	public const int EFFECT_AP 		= 2;
	public const int EFFECT_CURE 	= 3;
	public const int EFFECT_STUN 	= 4;
	public const int EFFECT_DMG 	= 5;
	public const int EFFECT_ATKUP 	= 6;
	public const int EFFECT_REGEN_HP= 7;
	public const int EFFECT_COUNTER = 8;
	public const int EFFECT_POISON	= 9;
	public const int EFFECT_ACCUP	= 10;
	public const int EFFECT_SILENCE	= 11;
	public const int EFFECT_CRUP	= 12;
	public const int EFFECT_CDUP	= 13;
	public const int EFFECT_EVAUP	= 14;
	public const int EFFECT_DRAINHP = 15;
	public const int EFFECT_AILMENT = 16;
	public const int EFFECT_DEFENSE = 17;
	public const int EFFECT_HEAL	= 18;

	/// <summary>
	/// Starts at 1, so 0 is not a reward code.
	/// </summary>
	public const int REWARD_GOLD 	= 1;
	public const int REWARD_STONE 	= 2;
	public const int REWARD_JEWEL 	= 3;
	public const int REWARD_ITEM 	= 4;
	public const int REWARD_BOX 	= 5;

	/// <summary>
	/// AILMENTS_POISON, AILMENTS_SILENCE and AILMENTS_STUN (1 to 3) pair in order with the
	/// ANIMATION_AILMENTS strings above.
	/// </summary>
	public const int AILMENTS_POISON = 1;
	public const int AILMENTS_SILENCE = 2;
	public const int AILMENTS_STUN = 3;

	/// <summary>
	/// Poison damage lies between 15 and 30.
	/// </summary>
	public const int AILMENTS_POISON_DAMAGE_MIN = 15;
	public const int AILMENTS_POISON_DAMAGE_MAX = 30;


	//color effect
	public static readonly Color COLOR_POISONED			= new Color(0.488f, 1, 0.355f, 1);
	public static readonly Color COLOR_POISONED2 		= new Color(0.688f, 1f, 0.555f, 1);
	public static readonly Color COLOR_POISONED_DARK	= new Color(0.2f, 0.34f, 0.2f, 1);
		
	//healthbar
	public static readonly Color COLOR_HEALTHBAR_ALLY			= new Color(0.318f, 0.733f, 0f, 1);
	public static readonly Color COLOR_HEALTHBAR_ALLY_HALF		= new Color(0.318f, 0.733f, 0f, 0.5f);		//81, 187, 0
	/// <summary>
	/// Times 255, the enemy bar is about 219, 15, 15. The HALF variants keep the RGB values and
	/// change only alpha, to 0.5.
	/// </summary>
	public static readonly Color COLOR_HEALTHBAR_ENEMY			= new Color(0.86f, 0.06f, 0.06f, 1);
	public static readonly Color COLOR_HEALTHBAR_ENEMY_HALF		= new Color(0.86f, 0.06f, 0.06f, 0.5f);

	public static readonly Color COLOR_TRANSPARENT = new Color(1, 1, 1, 0);

	//color level
	public static readonly Color[] COLOR_LEVEL_ENABLED = {new Color(0.984f,0.953f,0.000f, 1),        new Color(1.000f,0.807f,0.000f, 1),    new Color(1.000f,0.647f,0.000f, 1),   new Color(1.000f,0.514f,0.000f, 1),    new Color(0.988f,0.000f,0.000f, 1)	};

	/// <summary>
	/// Six hex digits inside brackets, in RRGGBB order. TEXT_TINT_COLOR uses the same format.
	/// </summary>
	public const string COLOR_UPGRADE_TEXT = "[00FB10]";
	public const string COLOR_DOWNGRADE_TEXT = "[FB1000]";
	public const string COLOR_DEFAULT_TEXT = "[FFFFFF]";

	public const string COLOR_GREEN	= "^g6e6f5c3f";
	public const string COLOR_RED	= "^ge55fe22f";
	public const string COLOR_BLUE	= "^g5cff0aff";
	public const string COLOR_YELLOW	= "^gFeaffe6f";
	public const string COLOR_WHITE	= "^gffffcccf";

	public static readonly Color COLOR_EQUIP_LOCKED	= new Color(0.15f, 0.15f, 0.15f, 1);
	/// <summary>
	/// Begins with the same literal text as COLOR_WHITE, typed out again. Changing COLOR_WHITE will
	/// not change this string.
	/// </summary>
	public const string TEXT_MISS = "^gffffcccfMISS";

	/// <summary>
	/// FLAG_TINT_COLOR, TEXT_TINT_COLOR and PLAYER_NAME are parallel five-entry arrays, and one
	/// index picks the same side in all three. Index 0 (NEUTRAL) has a fully transparent flag and
	/// grey text, and index 2 (RED BRIGADE) has a pure red flag and text "[D42525]". Entries must
	/// be added or moved in all three together.
	/// </summary>
	public static readonly Color[] FLAG_TINT_COLOR = { new Color(0, 0, 0, 0),
		new Color(74/255f, 113/255f, 234/255f, 1),
		new Color(1, 0, 0, 1),
		new Color(0, 1, 0, 1),
		new Color(1, 1, 0, 1),};

	public static readonly string[] TEXT_TINT_COLOR = { "[9C9C9C]",
		"[0078CC]",
		"[D42525]",
		"[1CBC2A]",
		"[CCA800]",};

	public static readonly string[] PLAYER_NAME = { "NEUTRAL",
		"PLAYER",
		"RED BRIGADE",
		"GREEN BRIGADE",
		"YELLOW BRIGADE",};

	/// <summary>
	/// Keyed by UNIT_ID hero numbers, with \n starting a new line inside a profile. ELVANT (24) has
	/// no entry.
	/// </summary>
	public static readonly Dictionary<int, string> HERO_PROFILE = new Dictionary<int, string>
	{
		{9,		"A young human warrior who has a strong will and ambition to unite Aranya continents."},	//levanti
		{10,	"The Commander of the Elite Army of Aranya Kingdom.\nHer strong will and loyalty to the Aranya Kingdom are undoubtful."},	//noistra
		{12,	"A young noble elf from the North who has her own mission during the territory war."},	//remiellz
		{11,	"An elf prince from the West.\nHe is trying to find his way to claim his throne back."},//vauglin
		{13,	"A Reputable Mercenary who had a horrific childhood.\nHe led a Rebellion Army to bring down the Aranya Kingdom."},//erazul
		{14,	"Loyal servants of Erazul.\nHer ability to disguise herself makes her a good spy for the Rebellion Army."},	//andvarie
		{16,	"High ranked mage from Jeluca Clan.\nHe had a terrible past with the Human Kingdom and dying to seek revenge." },	//azkam
		{15,	"She is the princess of Jeluca Clan. She has a vision about the future and fight to save her races from extinction." },	//talenandt
		{22,	"A famous Bounty Hunter who is willing to do everything for the sake of golds and rewards." },//eluneth
		{26,	"A battlemage who was blessed with sixth sense.\nHis soul stealing techniques are beyond powerful." },				//amdier
		{25,	"Elvant's right hand who is willing to do everything for the sake of his master."},	//anthara
	};
}
