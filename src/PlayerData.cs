/*
 * Keeps the player's progress in one lazily made instance. The instance getter creates it and
 * fills it from PlayerPrefs once. Callers then change its public fields and call SaveData, which
 * writes each field under its own key, either as an int or as comma-joined numbers, and then calls
 * PlayerPrefs.Save. LoadData reads the same keys and expects the values at the same positions,
 * with defaults for a new player, so a value added to one method must go at the same index in the
 * other. CheckAchievement records reached achievements in achievementData, and the next SaveData
 * persists them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved data. It is made and loaded from PlayerPrefs on first use.
/// </summary>
public class PlayerData {
	/// <summary>
	/// The callback CheckAchievement uses to report each newly reached achievement id.
	/// </summary>
	public delegate void IntDelegate(int nValue);

	/// <summary>
	/// identity is not saved. LoadData sets it from the roster by list position.
	/// </summary>
	public class HunterData {
		public int identity;
		public int level;
		public int exp;
		public int killed;
		/// <summary>
		/// 1 while the hero is locked.
		/// </summary>
		public int block;
	}

	public class AuraData {
		public int level;
	}

	/// <summary>
	/// state is stored as the int value of State.
	/// </summary>
	public class AchievementData {
		public enum State {
			Completed,
			Collected
		}

		/// <summary>
		/// These values match the first element of the rows in
		/// Common.Globe.g_AchievementAttributes.
		/// </summary>
		public enum Identity {
			UpgradeCharacter = 1,
			Resurrection = 10
		}

		public int state;
		public string code;
		/// <summary>
		/// True once the achievement's coin reward is taken.
		/// </summary>
		public bool isGet;
	}

	public class MissionData {
		public int missionNums;
		public int topStage;
		public int totalScore;
		public int totalExp;
		public int totalCoin;
		public int minCharacters;
		public int kills;
		public int reviveCoin;
		public bool isOneCharacter;
		public bool isSecurityTeam;
		public int numCharacters;
		public bool[] payBuff = new bool[5];
		public int[] buffEffect = new int[4];
		public List<int> characterList = new List<int>();
		public List<int> appearList = new List<int>();

		public void ReCalculate () {
			// Must be called after either list changes, since numCharacters is a stored count and
			// SaveData writes it as it stands.
			numCharacters = characterList.Count + appearList.Count;
		}
	}

	protected static PlayerData s_Instance = null;

	public int coin;
	public int maxMissionComplete;
	/// <summary>
	/// The hero of the last run.
	/// </summary>
	public int m_SelectIndex;
	public int numPayBuff;
	public int numResurrection;
	public List<HunterData> hunterData;
	public List<AuraData> auraData;
	/// <summary>
	/// The achievements reached, by id.
	/// </summary>
	public Dictionary<int, AchievementData> achievementData;
	public MissionData missionData;

	/// <summary>
	/// The first access creates and loads the data. Later accesses return the same object, so every
	/// caller shares one set of changes until SaveData writes them.
	/// </summary>
	public static PlayerData instance {
		get {
			if (s_Instance == null) {
				s_Instance = new PlayerData();
				s_Instance.LoadData();
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// Each achievement of nIdentity not reached yet whose target nValue meets (equals it when
	/// bEqual, else is at least it) is reached now, and onNew is told its id.
	/// </summary>
	public void CheckAchievement (int nIdentity, int nValue, IntDelegate onNew, bool bEqual) {
		// Example: CheckAchievement(1, 201, cb, true) reaches achievement 1, whose target is 201,
		// and skips 2 and 3, whose targets are 301 and 103. CheckAchievement(10, 10, cb, false)
		// reaches both 4 (10 is at least 1) and 5 (10 is at least 10).
		foreach (KeyValuePair<int, int[]> pair in Common.Globe.g_AchievementAttributes) {
			int nTarget = pair.Value[1];
			// ContainsKey makes each achievement reachable only once, because reached ones stay in
			// achievementData.
			if (pair.Value[0] != nIdentity || achievementData.ContainsKey(pair.Key) || (bEqual ? nValue != nTarget : nValue < nTarget)) {
				continue;
			}
			AchievementData achievement = new AchievementData();
			achievement.state = (int)AchievementData.State.Completed;
			achievement.code = Common.Globe.g_AchievementInformation[pair.Key][1];
			achievement.isGet = false;
			achievementData.Add(pair.Key, achievement);
			// onNew runs after the entry is added, so the callback already sees it recorded. onNew
			// must be non-null whenever an achievement matches.
			onNew(pair.Key);
		}
	}

	public void SaveData () {
		PlayerPrefs.SetInt("coin", coin);
		PlayerPrefs.SetInt("maxMissionComplete", maxMissionComplete);
		PlayerPrefs.SetInt("selectIndex", m_SelectIndex);
		PlayerPrefs.SetInt("numPayBuff", numPayBuff);
		PlayerPrefs.SetInt("numResurrection", numResurrection);
		for (int i = 0; i < hunterData.Count; i++) {
			HunterData hunter = hunterData[i];
			// Saved by roster position as "level,exp,killed,block", for example "2,150,30,0".
			PlayerPrefs.SetString("hunter" + i, Join(new int[] {hunter.level, hunter.exp, hunter.killed, hunter.block}));
		}
		for (int i = 0; i < auraData.Count; i++) {
			PlayerPrefs.SetInt("aura" + i, auraData[i].level);
		}
		// Only reached achievements have a key, written as "state,isGet" under "achievement" plus
		// the id.
		foreach (KeyValuePair<int, AchievementData> pair in achievementData) {
			PlayerPrefs.SetString("achievement" + pair.Key, Join(new int[] {pair.Value.state, pair.Value.isGet ? 1 : 0}));
		}
		MissionData data = missionData;
		// Eleven values in a fixed order. LoadData reads them back as data[0] to data[10].
		PlayerPrefs.SetString("mission", Join(new int[] {data.missionNums, data.topStage, data.totalScore, data.totalExp, data.totalCoin
			, data.minCharacters, data.kills, data.reviveCoin, data.isOneCharacter ? 1 : 0, data.isSecurityTeam ? 1 : 0, data.numCharacters}));
		PlayerPrefs.SetString("payBuff", Join(System.Array.ConvertAll(data.payBuff, bBuff => bBuff ? 1 : 0)));
		PlayerPrefs.SetString("buffEffect", Join(data.buffEffect));
		PlayerPrefs.SetString("characterList", Join(data.characterList));
		PlayerPrefs.SetString("appearList", Join(data.appearList));
		// Flushes every value set above to storage.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A new player gets the roster's heroes with the first one unlocked, four auras at level 0 and
	/// no coins.
	/// </summary>
	public void LoadData () {
		coin = PlayerPrefs.GetInt("coin");
		maxMissionComplete = PlayerPrefs.GetInt("maxMissionComplete");
		m_SelectIndex = PlayerPrefs.GetInt("selectIndex");
		numPayBuff = PlayerPrefs.GetInt("numPayBuff");
		numResurrection = PlayerPrefs.GetInt("numResurrection");
		hunterData = new List<HunterData>();
		for (int i = 0; i < Common.Globe.g_HunterIdentity.Length; i++) {
			// A missing key gives the first hero block 0 (unlocked) and every other hero block 1
			// (locked).
			int[] data = Split(PlayerPrefs.GetString("hunter" + i, i == 0 ? "0,0,0,0" : "0,0,0,1"));
			HunterData hunter = new HunterData();
			hunter.identity = Common.Globe.g_HunterIdentity[i];
			hunter.level = data[0];
			hunter.exp = data[1];
			hunter.killed = data[2];
			hunter.block = data[3];
			hunterData.Add(hunter);
		}
		auraData = new List<AuraData>();
		// Always four auras, matching the four six-row blocks of g_AuraData. A missing key reads
		// as level 0.
		for (int i = 0; i < 4; i++) {
			AuraData aura = new AuraData();
			aura.level = PlayerPrefs.GetInt("aura" + i);
			auraData.Add(aura);
		}
		achievementData = new Dictionary<int, AchievementData>();
		foreach (int nId in Common.Globe.g_AchievementAttributes.Keys) {
			// Unreached achievements stay absent, which CheckAchievement relies on to detect new
			// ones.
			if (PlayerPrefs.HasKey("achievement" + nId)) {
				int[] data = Split(PlayerPrefs.GetString("achievement" + nId));
				AchievementData achievement = new AchievementData();
				achievement.state = data[0];
				achievement.code = Common.Globe.g_AchievementInformation[nId][1];
				achievement.isGet = data[1] == 1;
				achievementData.Add(nId, achievement);
			}
		}
		missionData = new MissionData();
		// Without a saved mission, MissionData keeps its defaults: five false payBuff flags, four
		// zero buffEffect values and empty lists.
		if (PlayerPrefs.HasKey("mission")) {
			int[] data = Split(PlayerPrefs.GetString("mission"));
			missionData.missionNums = data[0];
			missionData.topStage = data[1];
			missionData.totalScore = data[2];
			missionData.totalExp = data[3];
			missionData.totalCoin = data[4];
			missionData.minCharacters = data[5];
			missionData.kills = data[6];
			missionData.reviveCoin = data[7];
			missionData.isOneCharacter = data[8] == 1;
			missionData.isSecurityTeam = data[9] == 1;
			missionData.numCharacters = data[10];
			// These keys are read only when "mission" exists, because SaveData writes all of them
			// together.
			missionData.payBuff = System.Array.ConvertAll(Split(PlayerPrefs.GetString("payBuff")), nBuff => nBuff == 1);
			missionData.buffEffect = Split(PlayerPrefs.GetString("buffEffect"));
			missionData.characterList.AddRange(Split(PlayerPrefs.GetString("characterList")));
			missionData.appearList.AddRange(Split(PlayerPrefs.GetString("appearList")));
		}
	}

	protected static string Join (IEnumerable<int> values) {
		return string.Join(",", values);
	}

	protected static int[] Split (string szValues) {
		// An empty string gives an empty array. This matters for empty lists saved as "", since
		// splitting "" yields one empty part that int.Parse would reject. For example, "3,0,12"
		// gives {3, 0, 12}.
		return szValues.Length == 0 ? new int[0] : System.Array.ConvertAll(szValues.Split(','), int.Parse);
	}
}
