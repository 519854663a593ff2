/*
 * Central store of game-wide values: prefab folders, level milestones, cube and item type numbers,
 * gold prices, cooldowns, data-list file names and per-build service settings. Most are
 * compile-time constants, but a few are static fields or properties. The cooldowns and the server
 * address depend on Debug.isDebugBuild, so development builds get shorter waits and the test
 * server.
 */
using UnityEngine;

public class GameConstants {

	/// <summary>
	/// Static rather than const, so it can be reassigned at runtime.
	/// </summary>
	public static string GAME_TOKEN = "YOUR_GAME_TOKEN";

	//Gamewide used prefab directory
	public const string GACH_PREFAB_DIR = "Prefabs/Gachapon/";
	public const string CUTSCENES_PREFAB_DIR = "Prefabs/Cutscenes/";

	//MAP PIECE STUFF
	public const int MAP_PIECE_GOLD_PRICE = 8;
	
	//LEVEL STUFF
	public const int LEVEL_GACHAPON_INVENTORY_UNLOCK = 0;
	public const int LAST_TUTORIAL_LEVEL = 2;
	public const int FIRST_TREASURE_CHEST = 6;
	public const int FIRST_STRUCTURE_UNLOCKED = 7;
	/// <summary>
	/// Level number of the first gate versus the id that gate carries; gate ids start at 10001, one
	/// above MIN_GATE_ID.
	/// </summary>
	public const int FIRST_CHAPTER_GATE = 21;
	public const int FIRST_CHAPTER_GATE_ID = 10001;
	public const int FIRST_PUB_TUTO_LEVEL = 8;
	public const int FILL_MANA_METER_LVL = 9;
	//DATA RELATED
	public const string FIRST_PUB_ID = "PUFFER_FISH";
	public const string FIRST_STRUCTURE_ID = "SHIPWRECK_AREA";

	//CHEATS STUFF	
	public const int CHEATS_PLUS_GOLD = 100;

	public const bool FACEBOOK_ENABLED = true;
	
	public const int MIN_GATE_ID = 10000;
	
	//FILE NAMES
	public const string GACHAPON_LIST_FILE_NAME = "GachaponList";
	public const string STRUCTURE_LIST_FILENAME = "StructureList";
	public const string MYSTERYBOX_LIST_FILENAME = "MysteryBoxList";
	public const string MAINQUEST_LIST_FILENAME = "MainQuestList";
	public const string DAILYQUEST_LIST_FILENAME = "DailyQuestList";
	
	//TUTORIAL LISTS 
	public const string MAP_TUTORIAL_LIST = "MapTutorialList";
	public const string EVT_TUTORIAL_LIST = "EventTutorialList";
	public const string LVL_TUTORIAL_LIST = "LevelTutorialList";
	

	public const string FB_APP_PAGE_LINK = "https://www.facebook.com/pages/Example-Page/0000000000000000"; 
	
	public const string KEY_SINGLE_MAP_PIECE ="SINGLEMAP_";
	public const string KEY_SINGLE_SEND_HEART = "SINGLEHEART_";

	/// <summary>
	/// Chooses one of two keys by the flag, and any caller passing false gets the iOS key.
	/// </summary>
	public static string GetFlurryApiKey(bool isAndroid){
		if(isAndroid)return "YOUR_FLURRY_ANDROID_API_KEY";
		return "YOUR_FLURRY_IOS_API_KEY";
	}

	public const int VIDEO_AD_HEART_REWARD = 1;

	/// <summary>
	/// 60 seconds in debug builds, otherwise 720 seconds, which is 12 minutes.
	/// </summary>
	public static int VIDEO_AD_COOLDOWN_SECONDS {
		get	{
			if (Debug.isDebugBuild)	return 60;
			return 720;
		}
	}

	public static int STRUCTURE_COOLDOWN_SECONDS {
		get{
			// Debug builds reuse COST_SUPER_EGG, so the cooldown is 30 seconds; otherwise it is
			// 3600 seconds, one hour.
			if (Debug.isDebugBuild)	return COST_SUPER_EGG;
			return 3600;
		}
	}

	public static string GetServerUrl(){
		if(Debug.isDebugBuild){
			return "https://bubblecubes-test.example";
		}
		return "https://bubblecubes-prod.example";
	}

	/// <summary>
	/// Static arrays whose contents can change at runtime; the 3 slot prices match MAX_EXTRA_SLOT,
	/// and the 4 mana prices match MAX_MANA minus MIN_MANA_COUNT.
	/// </summary>
	public static int[] COST_PER_SLOT = {2,40,100};
	public static int[] COST_PER_MANA = {2,40,100,200};

	public const int MIN_SLOT_COUNT = 2;
	public const int MIN_MANA_COUNT = 4;
	public const int MIN_HEARTS_COUNT = 3;

	public const int COST_HEART_CAP_INCREASE_4 = 25;
	public const int COST_PER_HEART_REFILL = 2;
	public const int COST_FULLHEARTS_REFILL = 16;
	public const int COST_MOVES_PLUS_5 = 12;
	public const int COST_COMMON_EGG = 10;
	public const int COST_ROULETTE = 2;
	public const int COST_SUPER_EGG = 30;
	public const int COST_FILL_MANA = 5;

	public const float DEBUG_CHAP_GATE_WAIT_TIME = .05f;
	public const float CHAPTER_GATE_WAIT_TIME = 5;

	public const int MOVES_ADDED_PER_BOARD = 2;

	public const int FEW_MOVES_MARK = 5;

	public const int TYPE_OF_EEL = 6;
   
	public const int ITEM_CUBE_BOOTS = 7;
    public const int ITEM_CUBE_BUOY = 8;
    public const int ITEM_CUBE_FLIPFLOP = 9;
	
	public const int RESOURCE_CUBE_CORAL_REEF = 11;
	public const int RESOURCE_CUBE_PEARL = 12;

	/// <summary>
	/// CUBE_KEY has the same value as NUMBER_OF_CUBE_TYPES, 13, and the type numbers above skip 10.
	/// </summary>
	public const int CUBE_KEY = 13;

	public const int RESOURCE_COLLECTION_INCREMENT = 1;

	public const int NUMBER_OF_CUBE_TYPES = 13;
	public const int CUBES_PER_MANA = 10;
	public const string MANA = "MANA";
	
	/// <summary>
	/// Multiply world units by this to get canvas pixels; for example, 2 units become about 106.66
	/// pixels.
	/// </summary>
	public const float WORLD_UNIT_TO_UI_CANVAS_PIXEL_RATIO = 53.32798f;

	public const int MAX_EXTRA_SLOT = 3;
	public const int MAX_MANA = 8;

	public const string LABEL_DATA_PEARLS = "PEARLS";
	public const string LABEL_DATA_GOLD = "gold";

	public const int COMBO_PEARL_REWARD = 1;

	public const int MAX_CONVERSION_BEFORE_DETONATION = 5; 
}
