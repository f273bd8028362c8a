/*
 * Tests of the main scene. Each test sets the shared player's data, loads the scene with
 * Player.Load and drives it with Do steps (clicks, frames, slider moves). It then checks the
 * printed screen lines, the sounds played since the last Sounds call and the PlayerData that Saved
 * returns. Coins are checked both on player.coin and on the saved data, since unlocking and
 * upgrading save as they pay.
 */
using Common;
using PlatformServices;
using UnityEngine;
using Xunit;

public class MainSenceTests : SenceTest {
	[Fact]
	public void Start_ShowsTheSavedHero () {
		player.coin = 800;
		player.m_SelectIndex = 1;
		Unlock(2);
		player.hunterData[1].level = 1;
		player.hunterData[1].exp = 75;
		player.hunterData[1].killed = 1234;
		player.achievementData.Add(4, new PlayerData.AchievementData());
		// The platform picks the game-service button: on Android GooglePlayButton is shown and, as
		// asserted below, OpenXLiveButton is not.
		Globe.s_CurrentPlatform = Globe.Platform.Android;
		Player.Load(Globe.s_MainSence);

		Shown("CoinLabel \"800\"", "GooglePlayButton", "character_name \"Ranger\"", "GetCoinsLabel \"1\"", "AuraPayLabel \"4\""
			, "ItemPayLabel \"2\"", "CharacterLevel sprite 166", "CharacterExp fill 0.25", "AttState_3 sprite 32", "DefState_1 sprite 32_0"
			, "KillsState_3 sprite 22");
		Assert.DoesNotContain("OpenXLiveButton", Screen());
		// At level 1 the hero is below the maximum, so no MAX sprite shows; the experience-steps
		// test shows it at level 2.
		Assert.DoesNotContain("MaxLevel sprite MAX", Screen());
	}

	[Fact]
	public void StarsAreHalvedAndKillsCapped () {
		// A million kills still shows KillsState_5. Hero 0's attack row ends at AttState_3 and its
		// defense row at DefState_2, and the check below asserts that no further pip is drawn.
		player.hunterData[0].killed = 1000000;
		Player.Load(Globe.s_MainSence);

		Shown("AttState_2 sprite 32", "AttState_3 sprite 32_0", "DefState_1 sprite 32", "DefState_2 sprite 32_0", "KillsState_5 sprite 27");
		Assert.DoesNotContain(Screen(), szLine => szLine.StartsWith("AttState_4") || szLine.StartsWith("DefState_3"));
	}

	[Fact]
	public void PickLockedHero_ShowsLockAndPrice () {
		Player.Load(Globe.s_MainSence);
		// With no Unlock call Hero2 is still locked, so picking it shows the Mage's 2000-coin
		// price and the unlock button in place of PlayButton.
		Do("click Hero2");

		Assert.Contains("character_lock_msg \"Unlock the Mage with coins\"", Screen());
		Assert.Contains("PayCharacterCoins \"2000\"", Screen());
		Assert.Contains("UnlcokCharacterBtn", Screen());
		Assert.DoesNotContain("PlayButton", Screen());
	}

	[Fact]
	public void Unlock_PaysSavesAndShowsTheTip () {
		// The Ranger costs 1000, so 1500 coins leave 500. The unlock is saved with block 0 and the
		// ACH_RANGER achievement in slot 1.
		player.coin = 1500;
		Player.Load(Globe.s_MainSence);
		Do("click Hero1", "click UnlcokCharacterBtn", "frames 1");

		Assert.Contains("AchievementTips \"The Ranger joins\"", Screen());
		Assert.Contains("CoinLabel \"500\"", Screen());
		PlayerData saved = Saved();
		Assert.Equal(500, saved.coin);
		Assert.Equal(0, saved.hunterData[1].block);
		Assert.Equal("ACH_RANGER", saved.achievementData[1].code);
	}

	[Fact]
	public void UnlockWithTooFewCoins_OpensTheStore () {
		// 999 is one coin short of the 1000 price, yet this store asks for 1000, where the prepare
		// scene asks for the shortfall. Nothing is paid and block stays 1, still locked.
		player.coin = 999;
		Player.Load(Globe.s_MainSence);
		Do("click Hero1", "click UnlcokCharacterBtn");

		Assert.Contains("StoreCoin \"1000\"", Screen());
		Assert.Equal(1, player.hunterData[1].block);
		Assert.Equal(999, player.coin);
	}

	[Fact]
	public void Upgrade_BuysTheMissingExperience () {
		// Level 0 needs 100 experience, as the run-experience test shows, so 40 leaves 60 missing,
		// bought at one coin each: 500 - 60 = 440. s55 sounds at the click and s63 when the level
		// is reached after the counting frames.
		player.coin = 500;
		player.hunterData[0].exp = 40;
		Player.Load(Globe.s_MainSence);
		Do("click UpgradeCharacterBtn");
		Assert.Equal(new string[] {"s55"}, Sounds().ToArray());
		Assert.Equal(440, player.coin);
		Do("frames 60");

		Assert.Equal(new string[] {"s63"}, Sounds().ToArray());
		Assert.Contains("CharacterLevel sprite 166", Screen());
		PlayerData saved = Saved();
		Assert.Equal(1, saved.hunterData[0].level);
		Assert.Equal(0, saved.hunterData[0].exp);
		Assert.Equal(440, saved.coin);
	}

	[Fact]
	public void ExperienceFromARun_IsCountedOntoTheHero () {
		// 130 experience from a run: 100 reaches level 1 and 30 is kept. Once the experience is
		// counted, totalExp goes back to 0 and Character_BG is no longer on screen.
		player.missionData.totalExp = 130;
		Player.Load(Globe.s_MainSence);
		Do("frames 3");
		Assert.Contains("ExpLabel \"130\"", Screen());
		Assert.Contains("Character_BG", Screen());
		Do("frames 60");

		Assert.DoesNotContain("Character_BG", Screen());
		PlayerData saved = Saved();
		Assert.Equal(1, saved.hunterData[0].level);
		Assert.Equal(30, saved.hunterData[0].exp);
		Assert.Equal(0, saved.missionData.totalExp);
	}

	[Fact]
	public void ExperienceSteps_StopAtEachLevelAndPassTheMaxLevel () {
		// 1000 experience: 100 takes hero 0 to level 1, where the loop stops at the first s63 (30
		// frames at most). 200 more reach level 2, the maximum, which keeps the remaining 1000 -
		// 100 - 200 = 700. At that level the upgrade button is hidden and achievement 3 is
		// recorded.
		player.missionData.totalExp = 1000;
		Player.Load(Globe.s_MainSence);
		for (int i = 0; i < 30 && !Sounds().Contains("s63"); i++) {
			Do("frames 1");
		}
		Assert.Equal(1, player.hunterData[0].level);
		Assert.Equal(0, player.hunterData[0].exp);
		Do("frames 90");

		Assert.Equal(new string[] {"s63"}, Sounds().ToArray());
		PlayerData saved = Saved();
		Assert.Equal(2, saved.hunterData[0].level);
		Assert.Equal(700, saved.hunterData[0].exp);
		Assert.Contains("MaxLevel sprite MAX", Screen());
		Assert.DoesNotContain("UpgradeCharacterBtn", Screen());
		Assert.Contains(3, saved.achievementData.Keys);
	}

	[Fact]
	public void Play_StartsANewRun () {
		// With two heroes unlocked and the second selected, the run restarts at mission 1 with 201
		// in characterList, 101 in appearList and numCharacters 2. The bought payBuff flags are
		// cleared.
		Unlock(2);
		player.m_SelectIndex = 1;
		player.auraData[0].level = 1;
		player.auraData[2].level = 2;
		player.missionData.missionNums = 7;
		player.missionData.payBuff[4] = true;
		Player.Load(Globe.s_MainSence);
		Do("click PlayButton");

		Assert.Equal(Globe.s_PrepareSence, Application.loadedLevelName);
		PlayerData.MissionData missionData = player.missionData;
		Assert.Equal(1, missionData.missionNums);
		Assert.Equal(new int[] {201}, missionData.characterList.ToArray());
		Assert.Equal(new int[] {101}, missionData.appearList.ToArray());
		Assert.Equal(2, missionData.numCharacters);
		// auraData[0] at level 1 and auraData[2] at level 2 show up in the first and third
		// entries, 10 and 15.
		Assert.Equal(new int[] {10, 4, 15, 3}, missionData.buffEffect);
		Assert.DoesNotContain(true, missionData.payBuff);
	}

	[Fact]
	public void PageButtons_SwitchPagesWithTheirSounds () {
		player.hunterData[0].level = 2;
		// Each step is button, expected page, expected sound. A step whose button ends in "Button"
		// reloads the scene so it starts from the character page. EmailBack and OptionsBack are
		// clicked on the page the step before opened.
		string[][] steps = {
			new string[] {"EmailButton", "EmailPage", "s55"}, new string[] {"EmailBack", "CharacterPage", "s56"},
			new string[] {"OptionsButton", "OptionsPage", "s55"}, new string[] {"OptionsBack", "CharacterPage", "s56"},
			new string[] {"AuraButton", "AuraPage", "s55"}, new string[] {"ShopButton", "ShopPage", "s55"},
			new string[] {"AchievementButton", "AchievementPage", "s54"}, new string[] {"IntroductionButton", "UpgradePage", "s55"}};
		foreach (string[] step in steps) {
			if (step[0].EndsWith("Button")) {
				Player.Load(Globe.s_MainSence);
			}
			// Drains the sounds so far, so the check below sees only this click's sound.
			Sounds();
			Do("click " + step[0]);
			Assert.Contains(Screen(), szLine => szLine.StartsWith(step[1] + " "));
			Assert.Equal(step[1] == "CharacterPage", Screen().Contains("PlayButton"));
			Assert.Equal(new string[] {step[2]}, Sounds().ToArray());
		}
	}

	[Fact]
	public void MailPage_LoadsItsLogo () {
		Player.Load(Globe.s_MainSence);
		Do("click EmailButton");

		// The logo is named by its full resource path because Resources.Load names an asset that
		// is not a GameObject after the path it was given.
		Assert.Contains("EmailLogo texture Z-Texture/EmailLogo", Screen());
	}

	[Fact]
	public void Sliders_SetAndKeepTheVolumes () {
		Player.Load(Globe.s_MainSence);
		// The music slider sets the SoundManager's AudioSource volume. After saving, a reload
		// keeps 0.3 and the options page shows the sound slider back at 0.6.
		Do("click OptionsButton", "slide MusicSlider 0.3", "slide SoundSlider 0.6");
		Assert.Equal(0.3f, SoundManager.Instance.GetComponent<AudioSource>().volume);
		PlayerPrefs.Save();

		Player.Load(Globe.s_MainSence);
		Assert.Equal(0.3f, SoundManager.Instance.GetComponent<AudioSource>().volume);
		Do("click OptionsButton");
		Assert.Contains("SoundSlider value 0.6", Screen());
	}

	[Fact]
	public void TutorialAndRestore () {
		// The restore gives 700 coins but credits them only when the options page closes. The
		// balance stays at 50 after OptionsRestore and becomes 750 on OptionsBack, with s63 before
		// the back sound s56.
		Store.restoredCoin = 700;
		player.coin = 50;
		Player.Load(Globe.s_MainSence);
		Do("click OptionsButton", "click OptionsRestore");
		Assert.Equal(50, player.coin);
		Sounds();
		Do("click OptionsBack");

		Assert.Equal(750, player.coin);
		Assert.Contains("CoinLabel \"750\"", Screen());
		Assert.Equal(new string[] {"s63", "s56"}, Sounds().ToArray());
		Do("click OptionsButton", "click OptionsTutorial");
		Assert.Equal(Globe.s_TutorialSence, Application.loadedLevelName);
	}

	[Fact]
	public void GameService_NotSignedInShowsTheTip () {
		Player.Load(Globe.s_MainSence);
		// GameService.signedIn is false unless a test sets it, so the game-service button shows
		// the not-connected tip.
		Do("click IOS_GameCenterButton");

		Assert.Contains(Screen(), szLine => szLine.StartsWith("TipsLabel \"The game service is not connected\""));
	}

	[Fact]
	public void OpenXLive_ReportsCompletedAchievements () {
		// The 10/1 check earns achievement 4 and the 1/201 check earns 1. Since 1 is marked
		// Collected here, the button reports only ACH_REVIVE_1, marks 4 Collected and, signed in,
		// shows no tip.
		Globe.s_CurrentPlatform = Globe.Platform.OpenXLive;
		GameService.signedIn = true;
		player.CheckAchievement(10, 1, delegate {}, false);
		player.CheckAchievement(1, 201, delegate {}, true);
		player.achievementData[1].state = (int)PlayerData.AchievementData.State.Collected;
		Player.Load(Globe.s_MainSence);
		Do("click OpenXLiveButton");

		Assert.Equal(new string[] {"ACH_REVIVE_1"}, GameService.reportedCodes.ToArray());
		Assert.Equal((int)PlayerData.AchievementData.State.Collected, player.achievementData[4].state);
		Assert.DoesNotContain(Screen(), szLine => szLine.StartsWith("TipsLabel"));
	}

	[Fact]
	public void Store_UnpaidBuyKeepsTheCoinsAndCloseShutsIt () {
		// 100 coins is below the Ranger's 1000, so unlocking opens the store. An unpaid buy adds
		// nothing, plays no sound and closes the store, as StoreClose does.
		player.coin = 100;
		Player.Load(Globe.s_MainSence);
		Do("click Hero1", "click UnlcokCharacterBtn");
		Sounds();
		Do("click StoreBuy");

		Assert.Equal(100, player.coin);
		Assert.Empty(Sounds());
		Assert.DoesNotContain("StoreBuy", Screen());
		Do("click UnlcokCharacterBtn", "click StoreClose");
		Assert.DoesNotContain("StoreBuy", Screen());
	}
}
