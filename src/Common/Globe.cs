using System.Collections.Generic;

namespace Common {
/// <summary>
/// Game data and settings shared by every scene.
/// </summary>
public class Globe {
	public enum Platform {
		Unknown,
		WindowsPhone,
		OpenXLive,
		Android,
		IOS
	}

	/// <summary>
	/// Set by the build target; the host's --platform sets it here.
	/// </summary>
	public static Platform s_CurrentPlatform = Platform.Unknown;

	public static string s_MainSence = "MainSence";
	public static string s_PrepareSence = "PrepareSence";
	public static string s_SnakeSence = "SnakeSence";
	public static string s_TutorialSence = "TutorialSence";
	public static string s_StorePage = "StorePage";

	/// <summary>
	/// Coins bought or restored and not yet credited to the player.
	/// </summary>
	public static int s_nUnfulfilledCoin = 0;
	public static bool s_bPayEnabled = true;

	/// <summary>
	/// Identity to attributes: 2 defence, 3 attack, 9 debut prefab number, 11 aura type (1 to 4),
	/// 12 next identity one level up (0 at max level), 16 experience to leave the level, 17 coins
	/// to unlock.
	/// </summary>
	public static Dictionary<int, int[]> g_AvatarAttributes = new Dictionary<int, int[]> {
		{101, new int[] {0, 0, 120, 35, 0, 0, 0, 0, 0, 1, 0, 1, 102, 0, 0, 0, 100, 0}},
		{102, new int[] {0, 0, 150, 40, 0, 0, 0, 0, 0, 1, 0, 1, 103, 0, 0, 0, 200, 0}},
		{103, new int[] {0, 0, 200, 50, 0, 0, 0, 0, 0, 1, 0, 1, 0, 0, 0, 0, 0, 0}},
		{201, new int[] {0, 0, 60, 30, 0, 0, 0, 0, 0, 2, 0, 2, 202, 0, 0, 0, 150, 1000}},
		{202, new int[] {0, 0, 80, 40, 0, 0, 0, 0, 0, 2, 0, 2, 203, 0, 0, 0, 300, 1000}},
		{203, new int[] {0, 0, 100, 45, 0, 0, 0, 0, 0, 2, 0, 2, 0, 0, 0, 0, 0, 1000}},
		{301, new int[] {0, 0, 50, 25, 0, 0, 0, 0, 0, 3, 0, 3, 302, 0, 0, 0, 200, 2000}},
		{302, new int[] {0, 0, 75, 35, 0, 0, 0, 0, 0, 3, 0, 3, 303, 0, 0, 0, 400, 2000}},
		{303, new int[] {0, 0, 100, 50, 0, 0, 0, 0, 0, 3, 0, 3, 0, 0, 0, 0, 0, 2000}},
	};

	/// <summary>
	/// Identity to texts: 0 name, 3 lock message.
	/// </summary>
	public static Dictionary<int, string[]> g_CharacterInformation = new Dictionary<int, string[]> {
		{101, new string[] {"Knight", "", "", ""}},
		{201, new string[] {"Ranger", "", "", "Unlock the Ranger with coins"}},
		{301, new string[] {"Mage", "", "", "Unlock the Mage with coins"}},
	};

	/// <summary>
	/// The heroes' first identities, in roster order.
	/// </summary>
	public static int[] g_HunterIdentity = {101, 201, 301};

	/// <summary>
	/// Rows of {effect percent, coins to reach the next level}: aura i at level n is in row
	/// i * CommonRescource.Context.TotalStat + n + 1.
	/// </summary>
	public static int[][] g_AuraData = {
		new int[] {0, 0}, new int[] {5, 500}, new int[] {10, 1000}, new int[] {15, 2000}, new int[] {20, 4000}, new int[] {25, 0},
		new int[] {0, 0}, new int[] {4, 600}, new int[] {8, 1200}, new int[] {12, 2400}, new int[] {16, 4800}, new int[] {20, 0},
		new int[] {0, 0}, new int[] {5, 500}, new int[] {10, 1000}, new int[] {15, 2000}, new int[] {20, 4000}, new int[] {25, 0},
		new int[] {0, 0}, new int[] {3, 400}, new int[] {6, 800}, new int[] {9, 1600}, new int[] {12, 3200}, new int[] {15, 0},
	};

	/// <summary>
	/// 12 the back-again-to-quit hint, 13 the game service is not connected.
	/// </summary>
	public static Dictionary<int, string[]> g_GlobeInformation = new Dictionary<int, string[]> {
		{12, new string[] {"Press back again to quit"}},
		{13, new string[] {"The game service is not connected"}},
	};

	/// <summary>
	/// Achievement to {identity, target}. Identity 1 is an upgraded or unlocked hero, whose
	/// identity is the target; identity 10 counts resurrections.
	/// </summary>
	public static Dictionary<int, int[]> g_AchievementAttributes = new Dictionary<int, int[]> {
		{1, new int[] {1, 201}},
		{2, new int[] {1, 301}},
		{3, new int[] {1, 103}},
		{4, new int[] {10, 1}},
		{5, new int[] {10, 10}},
	};

	/// <summary>
	/// Achievement to {name, platform code}.
	/// </summary>
	public static Dictionary<int, string[]> g_AchievementInformation = new Dictionary<int, string[]> {
		{1, new string[] {"The Ranger joins", "ACH_RANGER"}},
		{2, new string[] {"The Mage joins", "ACH_MAGE"}},
		{3, new string[] {"Knight at full strength", "ACH_KNIGHT_MAX"}},
		{4, new string[] {"Back from the dead", "ACH_REVIVE_1"}},
		{5, new string[] {"Ten more lives", "ACH_REVIVE_10"}},
	};

	/// <summary>
	/// Shop item to {price}.
	/// </summary>
	public static Dictionary<int, int[]> g_ItemData = new Dictionary<int, int[]> {
		{1, new int[] {300}},
		{2, new int[] {800}},
		{3, new int[] {1500}},
	};
}
}
