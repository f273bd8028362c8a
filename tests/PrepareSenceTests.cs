/*
 * Tests of the prepare scene, where a run's party, buffs and mission skips are bought before the
 * game scene. Each test sets player.missionData, loads the scene through StartRun, or through
 * LoadRun for a run under way, and drives it with Do steps. A price comes off the shown State_Coin
 * at once while player.coin stays unchanged, and Play pays the queued total and saves it. A price
 * above the coins shown opens the store asking for the shortfall.
 */
using System.Collections.Generic;
using Common;
using PlatformServices;
using UnityEngine;
using Xunit;

public class PrepareSenceTests : SenceTest {
	/// <summary>
	/// Loads the prepare scene on a run that the game scene handed back, with this party.
	/// </summary>
	private static void LoadRun (int nMinCharacters, params int[] party) {
		PlayerData.MissionData missionData = player.missionData;
		missionData.missionNums = 2;
		missionData.minCharacters = nMinCharacters;
		missionData.reviveCoin = 500;
		missionData.characterList.AddRange(party);
		missionData.buffEffect = new int[] {5, 4, 5, 3};
		missionData.ReCalculate();
		Player.Load(Globe.s_PrepareSence);
		Do("frames 1");
	}

	/// <summary>
	/// The level pips shown for each aura.
	/// </summary>
	private static int[] AuraLevels () {
		int[] levels = new int[4];
		foreach (string szLine in Screen()) {
			// Counts lines of the form AuraN_..., whose sixth character is '_', and N picks the
			// slot: a line starting Aura3_ adds one to levels[2]. Lines such as Aura1/Level3 or
			// AuraPayLabel fail the '_' test.
			if (szLine.StartsWith("Aura") && szLine[5] == '_') {
				levels[szLine[4] - '1']++;
			}
		}
		return levels;
	}

	[Fact]
	public void Load_ShowsTheRunAndChecksResurrections () {
		// numResurrection 1 earns achievement 4 at load, but its tip appears only after two more
		// frames.
		player.maxMissionComplete = 11;
		player.numResurrection = 1;
		StartRun(2345, 2);

		Shown("State_Coin \"2345\"", "State_Characters \"1 / 2\"", "State_Mission_0 sprite 1", "State_Top_Mission_0 sprite 165"
			, "State_Top_Mission_1 sprite 166", "State_Killeds_0 sprite 18", "Mission_Coin \"250\"", "AddHeroCoin \"100\""
			, "Buff_Coin_Attack \"500\"", "Debut1 at x 0 alpha 1");
		Assert.Equal(new int[4], AuraLevels());
		Assert.Contains(4, player.achievementData.Keys);
		Do("frames 2");
		Assert.Contains(Screen(), szLine => szLine.StartsWith("AchievementTips \"Back from the dead\""));
	}

	[Fact]
	public void PartyRunsGiveAuraLevels () {
		LoadRun(1, 201, 202, 203, 101, 101, 202, 203);
		Assert.Equal(new int[] {1, 2, 0, 0}, AuraLevels());
	}

	[Fact]
	public void PartyIsLaidOutAndFadedPastMinCharacters () {
		// Three heroes with a minimum of 2 are spaced 0.6 apart from x 0.9. The third, past
		// minCharacters, is faded to alpha 0.6.
		LoadRun(2, 101, 201, 301);
		Shown("Debut1 at x 0.9 alpha 1", "Debut2 at x 0.3 alpha 1", "Debut3 at x -0.3 alpha 0.6");
	}

	[Fact]
	public void MissionZero_LoadsWithTheFirstBackgroundAndNoDefenseBuff () {
		// Only a party is set and missionNums stays 0, which gives the first background and no
		// Button_Def.
		player.missionData.characterList.Add(101);
		Player.Load(Globe.s_PrepareSence);
		Do("frames 1");

		Shown("Background texture Z-Texture/BG_PIC1", "State_Mission_0 sprite 0");
		Assert.DoesNotContain(Screen(), szLine => szLine.StartsWith("Button_Def"));
	}

	[Fact]
	public void CheckAchievement_EqualOrAtLeastTarget_AwardsOnce () {
		List<int> awarded = new List<int>();
		// Ids come in order of award. The first 10/12 check (at least) awards 4 and 5, and the
		// repeat awards nothing because each id is awarded once. The exact check on 201 awards 1,
		// while 202 matches no target.
		player.CheckAchievement(1, 202, awarded.Add, true);
		player.CheckAchievement(10, 12, awarded.Add, false);
		player.CheckAchievement(10, 12, awarded.Add, false);
		player.CheckAchievement(1, 201, awarded.Add, true);
		Assert.Equal(new int[] {4, 5, 1}, awarded.ToArray());
	}

	[Fact]
	public void AddHunter_PaysAndFillsTheParty () {
		// StartRun(300, 3) shows 1 / 3. The first added hero costs 100 and the next 200, so two
		// clicks bring the shown coins to 0 and fill the party with 101, 201 and 301. player.coin
		// stays 300 until Play.
		StartRun(300, 3);
		Do("click Button_AddHunter");
		Shown("State_Coin \"200\"", "State_Characters \"2 / 3\"", "AddHeroCoin \"200\"");
		Assert.Equal(new string[] {"s56"}, Sounds().ToArray());
		Do("click Button_AddHunter");

		Assert.Equal(new HashSet<int> {101, 201, 301}, new HashSet<int>(player.missionData.characterList));
		Assert.Contains("Button_AddHunter disabled", Screen());
		Assert.Equal(300, player.coin);
	}

	[Fact]
	public void AddHunterWithTooFewCoins_AsksForTheShortfall () {
		// 250 coins: the first hero's 100 leaves 150, and the second costs 200. The store asks for
		// the 50 short and the party stays at 2.
		StartRun(250, 3);
		Do("click Button_AddHunter", "click Button_AddHunter");

		Assert.Contains("StoreCoin \"50\"", Screen());
		Assert.Equal(2, player.missionData.characterList.Count);
	}

	[Fact]
	public void Buffs_BuyRaiseThePriceAndRefundTheLastPrice () {
		// The buffs share one rising price. 3000 - 500 (attack) = 2500, then - 1000 (speed) =
		// 1500, and the next price becomes 1500. Undoing attack refunds the last price paid, 1000,
		// giving 2500 and dropping the price back to 1000.
		StartRun(3000, 1);
		Do("click Button_Att");
		Assert.Equal(new string[] {"s56"}, Sounds().ToArray());
		Shown("Button_Att/overload sprite overload", "Buff_Coin_Cure \"1000\"", "Buff_Tips_Attack \"15%\"", "Aura1/Level3 sprite level3");
		Assert.Equal(new int[] {3, 0, 0, 0}, AuraLevels());
		Do("click Button_Spe");
		Shown("sudu at x 0 alpha 1", "Buff_Coin_Cure \"1500\"", "State_Coin \"1500\"");
		Do("click Button_Att");

		Shown("State_Coin \"2500\"", "Buff_Coin_Cure \"1000\"");
		Assert.Equal(new int[4], AuraLevels());
		Assert.Equal(new bool[] {false, false, false, false, true}, player.missionData.payBuff);
	}

	[Fact]
	public void BuffWithTooFewCoins_AsksForTheShortfall () {
		// 1200 - 500 for attack leaves 700, and the next buff costs 1000. The store asks for 300,
		// no sound plays and Def stays unbought.
		StartRun(1200, 1);
		Do("click Button_Att");
		Sounds();
		Do("click Button_Def");

		Assert.Contains("StoreCoin \"300\"", Screen());
		Assert.Empty(Sounds());
		Assert.False(player.missionData.payBuff[2]);
	}

	[Fact]
	public void MissionSkip_UpToTheOneAfterTheHighestCompleted () {
		// maxMissionComplete 2 caps skipping at mission 3, one past it, where the button is
		// disabled; s57 is the skip sound.
		player.maxMissionComplete = 2;
		StartRun(1000, 1);
		Do("click Button_Mission");
		Assert.Equal(new string[] {"s57"}, Sounds().ToArray());
		Do("click Button_Mission", "click Button_Mission");

		Assert.Equal(3, player.missionData.missionNums);
		Shown("State_Coin \"250\"", "Button_Mission disabled", "State_Mission_0 sprite 3");
	}

	[Fact]
	public void MissionSkipWithTooFewCoins_OpensTheStore () {
		player.maxMissionComplete = 2;
		// The first skip costs 250, so 100 coins are 150 short and missionNums stays 1.
		StartRun(100, 1);
		Do("click Button_Mission");

		Assert.Contains("StoreCoin \"150\"", Screen());
		Assert.Equal(1, player.missionData.missionNums);
	}

	[Fact]
	public void Play_PaysTheQueuedCostsAndLoadsTheGame () {
		// 3000 - 500 (attack) - 100 (first added hero) - 250 (one mission skip) = 2150, paid and
		// saved as Play loads the game scene.
		player.maxMissionComplete = 5;
		StartRun(3000, 2);
		Do("click Button_Att", "click Button_AddHunter", "click Button_Mission", "click Button_Play");

		Assert.Equal(Globe.s_SnakeSence, Application.loadedLevelName);
		PlayerData saved = Saved();
		Assert.Equal(2150, saved.coin);
		Assert.Equal(1, saved.numPayBuff);
		Assert.Equal(2, saved.missionData.missionNums);
		Assert.Equal(2, saved.missionData.characterList.Count);
	}

	[Fact]
	public void BackKey_ClosesTheStoreThenLeavesAFreshRun () {
		// With 0 coins the attack buff opens the store. The first back closes only the store, and
		// the second, on a fresh run, returns to the main scene.
		StartRun(0, 1);
		Do("click Button_Att", "key escape", "frames 1");
		Assert.DoesNotContain("StoreBuy", Screen());
		Assert.Equal(Globe.s_PrepareSence, Application.loadedLevelName);
		Do("key escape", "frames 1");
		Assert.Equal(Globe.s_MainSence, Application.loadedLevelName);
	}

	[Fact]
	public void BackKey_AsksTwiceOnAnOngoingRun () {
		// On a run under way (missionNums 2), back first asks. After 40 frames, 4/3 s at
		// Time.deltaTime's 1/30 s a frame, the prompt has lapsed and back only asks again. A
		// second back right after the prompt leaves.
		LoadRun(1, 101);
		Do("key escape", "frames 1");
		Assert.Contains(Screen(), szLine => szLine.StartsWith("PrepareSenceQuit \"Press back again to quit\""));
		Do("frames 40", "key escape", "frames 1");
		Assert.Equal(Globe.s_PrepareSence, Application.loadedLevelName);
		Do("key escape", "frames 1");
		Assert.Equal(Globe.s_MainSence, Application.loadedLevelName);
	}

	[Fact]
	public void StorePurchase_CreditsOnlyWhenPaid () {
		// 100 coins against the 500 attack price opens the store. Unpaid, the buy adds nothing.
		// Paid, 500 is saved: the 100 held plus the 400 short, with the s63 sound.
		StartRun(100, 1);
		Do("click Button_Att", "click StoreBuy");
		Assert.Equal(100, player.coin);
		Store.paid = true;
		Do("click Button_Att");
		Sounds();
		Do("click StoreBuy");

		Assert.Equal(500, Saved().coin);
		Assert.Contains("State_Coin \"500\"", Screen());
		Assert.Equal(new string[] {"s63"}, Sounds().ToArray());
	}
}
