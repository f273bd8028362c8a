/*
 * Drives the character selection page. It shows the selected hunter's level, experience, attribute
 * stars, kill digits and lock state, and sends its buttons to other pages, platform services,
 * unlocking, upgrading or a new mission. Start caches scene controls by name. When
 * missionData.totalExp is nonzero, Start also begins ProcessExp, which waits until SelectCharacter
 * picks the hunter matching PlayerData.m_SelectIndex and then feeds that experience in one frame
 * at a time. RefreshInfo redraws everything from PlayerData after a selection, on Show and on each
 * experience step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MainSence {

public class CharacterPage : BasePage {
	public UISprite m_CharacterLevel;
	public UISprite m_MaxLevel;
	public UISprite m_CharacterExp;
	public UILabel m_PayCharacterCoins;
	public GameObject m_AttState;
	public GameObject m_DefState;
	public GameObject m_KillsState;

	protected struct Button {
		public const string kPlay = "PlayButton";
		public const string kIntroduction = "IntroductionButton";
		public const string kIOSGameCenter = "IOS_GameCenterButton";
		public const string kOpenXLive = "OpenXLiveButton";
		public const string kGooglePlayButton = "GooglePlayButton";
		public const string kAchievement = "AchievementButton";
		public const string kEmail = "EmailButton";
		public const string kAura = "AuraButton";
		public const string kShop = "ShopButton";
		public const string kOptions = "OptionsButton";
		public const string kUnlockCharacter = "UnlcokCharacterBtn";
		public const string kUpgradeCharacter = "UpgradeCharacterBtn";
	}

	protected const string kExpBox = "ExpBox";
	protected const string kGetCoinsLabel = "GetCoinsLabel";
	protected const string kAuraPayLabel = "AuraPayLabel";
	protected const string kItemPayLabel = "ItemPayLabel";
	protected const string kExpLabel = "ExpLabel";

	protected struct CharacterCtrls {
		public const string kName = "character_name";
		public const string kLockMsg = "character_lock_msg";
	}

	protected const string kBackground = "Character_BG";
	protected const string kUpgradeCharacterEffect = "Z-Prefabs/item/UPTipsEffect";

	protected const int kMaxKillsCount = 1000000;
	protected const int kExpYieldCount = 25;
	
	/// <summary>
	/// -1 means no hunter is chosen yet. While it holds, RefreshInfo does nothing and ProcessExp
	/// keeps waiting until SelectCharacter sets a real index.
	/// </summary>
	protected int m_nSelectCharacter = -1;
	/// <summary>
	/// Set by ActiveExpLabel and cleared by OnTweenEvent. While it is true, RefreshInfo keeps the
	/// upgrade button hidden and ProcessExp holds back its final refresh and save.
	/// </summary>
	protected bool m_bActiveExp = false;
	protected Transform m_Background = null;
	protected GameObject m_ExpBoxSprite = null;
	protected UILabel m_CharacterName = null;
	protected UILabel m_CharacterLockMsg = null;
	protected UILabel m_GetCoinsLabel = null;
	protected UILabel m_AuraPayLabel = null;
	protected UILabel m_ItemPayLabel = null;
	protected UILabel m_ExpLabel = null;
	protected UIButton m_PlayButton = null;
	protected UIButton m_IntroductionButton = null;
	protected UIButton m_UpgradeCharacterBtn = null;
	protected UIButton m_UnlockCharacterBtn = null;
	
	private void Start () {
		m_nSelectCharacter = -1;

		// GameObject.Find returns only active objects, so each named control must exist and be
		// active at this point, or the chained GetComponent call throws.
		m_Background = GameObject.Find(kBackground).transform;
		m_ExpBoxSprite = GameObject.Find(kExpBox);
		m_CharacterName = GameObject.Find(CharacterCtrls.kName).GetComponent<UILabel>();
		m_CharacterLockMsg = GameObject.Find(CharacterCtrls.kLockMsg).GetComponent<UILabel>();
		m_GetCoinsLabel = GameObject.Find(kGetCoinsLabel).GetComponent<UILabel>();
		m_AuraPayLabel = GameObject.Find(kAuraPayLabel).GetComponent<UILabel>();
		m_ItemPayLabel = GameObject.Find(kItemPayLabel).GetComponent<UILabel>();
		m_ExpLabel = GameObject.Find(kExpLabel).GetComponent<UILabel>();
		m_PlayButton = GameObject.Find(Button.kPlay).GetComponent<UIButton>();
		m_IntroductionButton = GameObject.Find(Button.kIntroduction).GetComponent<UIButton>();
		m_UpgradeCharacterBtn = GameObject.Find(Button.kUpgradeCharacter).GetComponent<UIButton>();
		m_UnlockCharacterBtn = GameObject.Find(Button.kUnlockCharacter).GetComponent<UIButton>();

		// The effect is parented to the upgrade button, so it shows and hides together with that
		// button.
		Object oEffect = Common.RezManager.instance.LoadResource(kUpgradeCharacterEffect, typeof(GameObject));
		GameObject goEffect = Instantiate(oEffect) as GameObject;
		goEffect.transform.parent = m_UpgradeCharacterBtn.transform;
		goEffect.transform.localPosition = Vector3.zero;
		goEffect.transform.localScale = new Vector3(100, 100, 100);

		// A nonzero totalExp means earned experience is still waiting to be applied. In that case
		// the background stays up until ProcessExp finishes; otherwise it is hidden at once.
		if (PlayerData.instance.missionData.totalExp != 0) {
			StartCoroutine(ProcessExp());
		} else {
			m_Background.gameObject.SetActive(false);
		}
		// Platform buttons are hidden by alpha only, so their objects stay in place. Android, IOS
		// and OpenXLive each keep only their own service button. Unknown hides all three,
		// WindowsPhone also hides the achievement button, and unlisted platforms hide nothing.
		switch (Common.Globe.s_CurrentPlatform) {
		case Common.Globe.Platform.Unknown:
			GameObject.Find(Button.kOpenXLive).GetComponent<UISprite>().alpha = 0;
			GameObject.Find(Button.kIOSGameCenter).GetComponent<UISprite>().alpha = 0;
			GameObject.Find(Button.kGooglePlayButton).GetComponent<UISprite>().alpha = 0;
			break;
		case Common.Globe.Platform.WindowsPhone:
			GameObject.Find(Button.kOpenXLive).GetComponent<UISprite>().alpha = 0;
			GameObject.Find(Button.kIOSGameCenter).GetComponent<UISprite>().alpha = 0;
			GameObject.Find(Button.kGooglePlayButton).GetComponent<UISprite>().alpha = 0;
			GameObject.Find(Button.kAchievement).GetComponent<UISprite>().alpha = 0;
			break;
		case Common.Globe.Platform.OpenXLive:
			GameObject.Find(Button.kIOSGameCenter).GetComponent<UISprite>().alpha = 0;
			GameObject.Find(Button.kGooglePlayButton).GetComponent<UISprite>().alpha = 0;
			break;
		case Common.Globe.Platform.Android:
			GameObject.Find(Button.kOpenXLive).GetComponent<UISprite>().alpha = 0;
			GameObject.Find(Button.kIOSGameCenter).GetComponent<UISprite>().alpha = 0;
			break;
		case Common.Globe.Platform.IOS:
			GameObject.Find(Button.kOpenXLive).GetComponent<UISprite>().alpha = 0;
			GameObject.Find(Button.kGooglePlayButton).GetComponent<UISprite>().alpha = 0;
			break;
		}

		m_bLoading = false;
	}

	public override void Show () {
		base.Show();
		DoPayInfo();
		RefreshInfo();
		// Coins held in s_nUnfulfilledCoin are credited here and the global is then zeroed, so
		// each amount is added only once, on the first Show after it is set.
		if (Common.Globe.s_nUnfulfilledCoin != 0) {
			PlayerData.instance.coin += Common.Globe.s_nUnfulfilledCoin;
			RootSence.instance.PayCompleted(0);
			Common.Globe.s_nUnfulfilledCoin = 0;
		}
	}

	public void SwitchDescription () {
		RootSence.instance.SwitchPage(RootSence.PageKey.Upgrade);
	}
	
    public void SelectCharacter (int nIndex) {
		m_nSelectCharacter = nIndex;
		RefreshInfo();
    }
	
	/// <summary>
	/// Only the ExpLabel event matters. Clearing m_bActiveExp lets RefreshInfo show the upgrade
	/// button again and lets ProcessExp finish.
	/// </summary>
	public void OnTweenEvent (GameObject obj) {
		switch (obj.name) {
		case kExpLabel:
			m_bActiveExp = false;
			break;
		}
	}

	public void OnButtonClick (GameObject btn) {
		// This is the sound used when a case picks no other. The locked Play case returns before
		// any sound plays.
		int nSound = 54;
		switch (btn.name) {
		case Button.kPlay:
			// This check reads PlayerData.m_SelectIndex, which ResetPlayerState then overwrites
			// with this page's selection.
			if (PlayerData.instance.hunterData[PlayerData.instance.m_SelectIndex].block == 1) { // locked to end
				return;
			}
			nSound = 55;
			ResetPlayerState();
			Application.LoadLevel(Common.Globe.s_PrepareSence);
			break;
		case Button.kIntroduction:
			nSound = 55;
			RootSence.instance.SwitchPage(RootSence.PageKey.Upgrade);
			break;
		case Button.kIOSGameCenter:
			if (!Common.PlatformInterface.ShowGameCenter()) {
				RootSence.instance.UnconnectGameCenter();
			}
			break;
		case Button.kGooglePlayButton:
			if (!Common.PlatformInterface.ShowGameCenter()) {
				RootSence.instance.UnconnectGameCenter();
			}
			break;
		case Button.kOpenXLive:
			nSound = 55;
			if (!Common.PlatformInterface.ShowGameCenter()) {
				RootSence.instance.UnconnectGameCenter();
			} else {
				// get uncollected achievement
				List<int> key = new List<int>(PlayerData.instance.achievementData.Keys);
				// The keys are copied into a list before the loop. An achievement becomes
				// Collected only when ReportAchievement returns true, so a failed report stays
				// Completed and is sent again on the next click.
				for (int i = 0; i < key.Count; i++) {
					if (PlayerData.instance.achievementData[key[i]].state == (int)PlayerData.AchievementData.State.Completed 
					    && Common.PlatformInterface.ReportAchievement(PlayerData.instance.achievementData[key[i]].code)) {
						PlayerData.instance.achievementData[key[i]].state = (int)PlayerData.AchievementData.State.Collected;
					}
				}
			}
			break;
		case Button.kAchievement:
			RootSence.instance.SwitchPage(RootSence.PageKey.AchievementPage);
			break;
		case Button.kEmail:
			nSound = 55;
			RootSence.instance.SwitchPage(RootSence.PageKey.Email);
			break;
		case Button.kAura:
			nSound = 55;
			RootSence.instance.SwitchPage(RootSence.PageKey.Aura);
			break;
		case Button.kShop:
			nSound = 55;
			RootSence.instance.SwitchPage(RootSence.PageKey.Shop);
			break;
		case Button.kOptions:
			nSound = 55;
			RootSence.instance.SwitchPage(RootSence.PageKey.Options);
			break;
		case Button.kUpgradeCharacter:
			nSound = 55;
			UpgradeCharacter();
			break;
		case Button.kUnlockCharacter:
			UnlockCharacter();
			break;
		}
		if (SoundManager.Instance != null) {
			SoundManager.Instance.PlaySound("s" + nSound);
		}
	}

	protected void DoPayInfo () {
		// Counts are requested before they are read. A zero count hides its badge instead of
		// showing 0.
		RootSence.instance.RequestPayInfo();
		// aura
		if (RootSence.instance.payAuraCount == 0) {
			m_AuraPayLabel.alpha = 0;
		} else {
			m_AuraPayLabel.alpha = 1;
			m_AuraPayLabel.text = "" + RootSence.instance.payAuraCount;
		}
		// item
		if (RootSence.instance.payItemCount == 0) {
			m_ItemPayLabel.alpha = 0;
		} else {
			m_ItemPayLabel.alpha = 1;
			m_ItemPayLabel.text = "" + RootSence.instance.payItemCount;
		}
	}

	/// <summary>
	/// The Play and Unlock buttons are never shown together: unlocked hunters get Play and locked
	/// ones get Unlock.
	/// </summary>
	protected void ActiveCharacter (bool bActive) {
		m_PlayButton.gameObject.SetActive(bActive);
		m_UnlockCharacterBtn.gameObject.SetActive(!bActive);
	}

	/// <summary>
	/// A locked hunter shows the lock message and the unlock price from entry 17 of its base
	/// identity. An unlocked hunter follows the entry-12 chain once per level to reach its current
	/// identity. That identity's entry 16 is the experience target, and its attributes feed the
	/// star rows. A zero in entry 12 marks the last identity, which is max level.
	/// </summary>
	protected void RefreshInfo () {
		if (m_nSelectCharacter == -1) {
			return;
		}
		PlayerData.HunterData hunterData = PlayerData.instance.hunterData[m_nSelectCharacter];
		int nIdentity = hunterData.identity;
		int[] avatarAttribute = Common.Globe.g_AvatarAttributes[nIdentity];

		m_CharacterName.text = Common.Globe.g_CharacterInformation[nIdentity][0];
		if (hunterData.block != 0) { // locked and to End
			m_MaxLevel.alpha = 0;
			m_CharacterLevel.gameObject.SetActive(false);
			m_ExpBoxSprite.SetActive(false);
			m_CharacterExp.gameObject.SetActive(false);
			m_UpgradeCharacterBtn.gameObject.SetActive(false);
			m_CharacterLockMsg.alpha = 1;
			m_CharacterLockMsg.text = Common.Globe.g_CharacterInformation[nIdentity][3];
			// unlock character
			m_PayCharacterCoins.text = "" + avatarAttribute[17];
			m_IntroductionButton.isEnabled = true;
			// With too few coins, the Unlock button is enabled only when paying is allowed,
			// because UnlockCharacter then opens the store for the price.
			if (PlayerData.instance.coin < avatarAttribute[17]) {
				m_UnlockCharacterBtn.isEnabled = Common.Globe.s_bPayEnabled;
			} else {
				m_UnlockCharacterBtn.isEnabled = true;
			}
			ActiveCharacter(false);
		} else {
			m_CharacterLockMsg.alpha = 0;
			m_CharacterLevel.gameObject.SetActive(true);
			m_ExpBoxSprite.SetActive(true);
			m_CharacterExp.gameObject.SetActive(true);
			// find max identity
			for (int i = 0; i < hunterData.level; i++) {
				if (avatarAttribute[12] == 0) {
					break;
				}
				nIdentity = avatarAttribute[12];
				avatarAttribute = Common.Globe.g_AvatarAttributes[nIdentity];
			}
			
			if (avatarAttribute[12] != 0) { // not max level
				int nNextExp = avatarAttribute[16];
				m_MaxLevel.alpha = 0;
				m_CharacterLevel.alpha = 1;
				m_CharacterLevel.spriteName = "" + (164 + hunterData.level + 1);
				// Example: exp 30 against a target of 120 gives a fill of 0.25. The 1f factor
				// keeps the division in floating point.
				m_CharacterExp.fillAmount = 1f * hunterData.exp / nNextExp;
				if (m_bActiveExp) {
					m_UpgradeCharacterBtn.gameObject.SetActive(false);
				} else {
					m_UpgradeCharacterBtn.gameObject.SetActive(true);
				}
				m_IntroductionButton.isEnabled = false;
			} else {
				m_MaxLevel.alpha = 1;
				m_CharacterLevel.alpha = 0;
				m_CharacterExp.fillAmount = 1;
				m_UpgradeCharacterBtn.gameObject.SetActive(false);
				m_IntroductionButton.isEnabled = true;
				// Reaching max level reports the UpgradeCharacter achievement with the final
				// identity. This call runs on every refresh of a max-level hunter.
				PlayerData.instance.CheckAchievement((int)PlayerData.AchievementData.Identity.UpgradeCharacter, nIdentity
				                           , new PlayerData.IntDelegate(RootSence.instance.m_AchievementTips.AddNewAchievement), true);
			}
			ActiveCharacter(true);
		}
		// Each child is one star slot. Slots fully covered by the value get sprite "32", the one
		// slot holding a fractional remainder gets "32_0", and the rest are hidden. Example: entry
		// 3 = 25 gives 2.5, so slots 0 and 1 are full, slot 2 is partial and slots 3 onward are
		// hidden.
		float fAtt = 0.1f * avatarAttribute[3];
		for (int i = 0; i < m_AttState.transform.childCount; i++) {
			Transform trans = m_AttState.transform.GetChild(i);
			UISprite sprt = trans.GetComponent<UISprite>();
			if (fAtt >= i + 1) {
				sprt.alpha = 1;
				sprt.spriteName = "32";
			} else if ((i + 1 - (int)fAtt == 1) && 1f * (i + 1) - fAtt < 1) {
				sprt.alpha = 1;
				sprt.spriteName = "32_0";
			} else {
				sprt.alpha = 0;
			}
		}
		// The same star rule applies, but entry 2 is divided by 50. Example: 125 gives 2.5. Empty
		// slots in this row also switch to "32_1".
		fAtt = 1f*avatarAttribute[2] / 50;
		for (int i = 0; i < m_DefState.transform.childCount; i++) {
			Transform trans = m_DefState.transform.GetChild(i);
			UISprite sprt = trans.GetComponent<UISprite>();
			if (fAtt >= i + 1) {
				sprt.alpha = 1;
				sprt.spriteName = "32";
			} else if (i + 1 - (int)fAtt == 1 && 1f * (i + 1) - fAtt < 1) {
				sprt.alpha = 1;
				sprt.spriteName = "32_0";
			} else {
				sprt.alpha = 0;
				sprt.spriteName = "32_1";
			}
		}
		// Kills are capped at six digits, and each digit picks a child sprite named 18 plus that
		// digit. Example: 305 sets "21", "18" and "23" on the first three children and hides the
		// rest.
		int nKills = hunterData.killed >= kMaxKillsCount ? 999999 : hunterData.killed;
		string szKills = "" + nKills;
		for (int i =0; i < m_KillsState.transform.childCount; i++) {
			Transform trans = m_KillsState.transform.GetChild(i);
			if (i < szKills.Length) {
				trans.gameObject.SetActive(true);
				UISprite sprt = trans.GetComponent<UISprite>();
				sprt.spriteName = "" + (18 + int.Parse(szKills.Substring(i,1)));
			} else {
				trans.gameObject.SetActive(false);
			}
		}

		// coin achievement
		int nCoinAchievementCount = 0;
		// Counts the achievements whose isGet is false. The label shows that count and is hidden
		// at zero.
		Dictionary<int, PlayerData.AchievementData> achievementData = PlayerData.instance.achievementData;
		List<int> coinKey = new List<int>(achievementData.Keys);
		for (int i =0; i < coinKey.Count; i++) {
			if (achievementData[coinKey[i]].isGet == false) {
				nCoinAchievementCount++;
			}
		}
		if (nCoinAchievementCount != 0) {
			m_GetCoinsLabel.text = "" + nCoinAchievementCount;
			m_GetCoinsLabel.alpha = 1;
		} else {
			m_GetCoinsLabel.alpha = 0;

		}
	}
	
	/// <summary>
	/// Prepares missionData for a new run that starts after the highest completed mission, with
	/// only the selected hunter in characterList. ReCalculate runs last, after the lists are
	/// filled.
	/// </summary>
	protected void ResetPlayerState () {
		PlayerData playerData = PlayerData.instance;
		playerData.m_SelectIndex = m_nSelectCharacter;
		playerData.missionData.missionNums = 1;
		playerData.missionData.topStage = playerData.maxMissionComplete + 1;
		playerData.missionData.totalScore = 0;
		playerData.missionData.totalExp = 0;
		playerData.missionData.totalCoin = 0;
		playerData.missionData.minCharacters = 1;
		playerData.missionData.kills = 0;
		playerData.missionData.reviveCoin = 1000;
		playerData.missionData.isOneCharacter = true;
		playerData.missionData.isSecurityTeam = true;
		
		for (int i = 0; i < playerData.missionData.payBuff.Length; i++) {
			playerData.missionData.payBuff[i] = false;
		}
		
		for (int i = 0; i < playerData.auraData.Count; i++) {
			// Example: aura 2 at level 0 reads row 2 × TotalStat + 1 of g_AuraData, so each aura
			// owns a block of TotalStat rows.
			int nIndex = i * (int)CommonRescource.Context.TotalStat + playerData.auraData[i].level + 1;
			int []data = Common.Globe.g_AuraData[nIndex];
			playerData.missionData.buffEffect[i] = data[0];
		}
		
		playerData.missionData.characterList.Clear();
		playerData.missionData.characterList.Add(playerData.hunterData[PlayerData.instance.m_SelectIndex].identity);
		
		playerData.missionData.appearList.Clear();
		// appearList receives every hunter whose block is not 1, except the selected one, which is
		// already in characterList.
		for (int i = 0; i < playerData.hunterData.Count; i++) {
			if (playerData.hunterData[i].block == 1 || i == m_nSelectCharacter) {
				continue;
			}
			playerData.missionData.appearList.Add(playerData.hunterData[i].identity);
		}
		playerData.missionData.ReCalculate();
	}
	
	/// <summary>
	/// One coin is charged per missing experience point, and that amount becomes totalExp. Example:
	/// a target of 120 with exp 30 costs 90, and ProcessExp then fills exactly to the next level.
	/// Setting m_SelectIndex lets ProcessExp start at once.
	/// </summary>
	protected void UpgradeCharacter () {
		PlayerData.HunterData hunterData = PlayerData.instance.hunterData[m_nSelectCharacter];
		if (hunterData.block == 1) { // locked to end
			return;
		}
		int nIdentity = hunterData.identity;

		int[] avatarAttribute = Common.Globe.g_AvatarAttributes[nIdentity];
		for (int i = 0; i < hunterData.level; i++) {
			int nextIdentity = avatarAttribute[12];
			if (nextIdentity == 0) {
				break;
			}
			avatarAttribute = Common.Globe.g_AvatarAttributes[nextIdentity];
		}
		int nRequireExp = avatarAttribute[16] - hunterData.exp;
		RootSence.instance.PayCoin(nRequireExp);
		DoPayInfo();
		
		PlayerData.instance.missionData.totalExp = nRequireExp;
		PlayerData.instance.m_SelectIndex = m_nSelectCharacter;
		m_Background.gameObject.SetActive(true);
		StartCoroutine(ProcessExp());
	}
	
	/// <summary>
	/// Without enough coins, the store opens for the price. Otherwise the hunter is unblocked, then
	/// the achievement check, payment and HeroGrid notice follow. The notice uses
	/// DontRequireReceiver, so a missing handler raises no error.
	/// </summary>
	protected void UnlockCharacter () {
		PlayerData.HunterData hunterData = PlayerData.instance.hunterData[m_nSelectCharacter];
		int nIdentity = hunterData.identity;

		int[] avatarAttribute = Common.Globe.g_AvatarAttributes[nIdentity];
		if (PlayerData.instance.coin < avatarAttribute[17]) {
			RootSence.instance.ShowStorePage(avatarAttribute[17]);
		} else {
			int nCoin = avatarAttribute[17];
			PlayerData.instance.hunterData[m_nSelectCharacter].block = 0;
			PlayerData.instance.CheckAchievement((int)PlayerData.AchievementData.Identity.UpgradeCharacter, PlayerData.instance.hunterData[m_nSelectCharacter].identity
			                           , new PlayerData.IntDelegate(RootSence.instance.m_AchievementTips.AddNewAchievement), true);
			RootSence.instance.PayCoin(nCoin);
			DoPayInfo();
			GameObject.Find("HeroGrid").SendMessage("OnUnlockHero", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Resetting tweenFactor to 0 restarts both tweens from their start on every call. m_bActiveExp
	/// stays true until OnTweenEvent clears it.
	/// </summary>
	protected void ActiveExpLabel () {
		m_ExpLabel.text = "" + PlayerData.instance.missionData.totalExp;
		TweenAlpha ta = m_ExpLabel.gameObject.GetComponent<TweenAlpha>();
		ta.tweenFactor = 0;
		ta.PlayForward();
		TweenPosition tp = m_ExpLabel.gameObject.GetComponent<TweenPosition>();
		tp.tweenFactor = 0;
		tp.PlayForward();
		m_bActiveExp = true;
	}

	/// <summary>
	/// Experience is fed in steps of totalExp / kExpYieldCount + 1 per frame; for example, 50 gives
	/// steps of 3. Each step is clamped so exp never passes the level target. When exp reaches the
	/// target, level rises, exp drops by the target, and the inner loop ends so the outer loop
	/// finds the next identity and target. At max level, the remainder is added at once.
	/// </summary>
	protected IEnumerator ProcessExp () {
		while (PlayerData.instance.m_SelectIndex != m_nSelectCharacter) {
			yield return 0;
		}
		PlayerData.HunterData hunterData = PlayerData.instance.hunterData[m_nSelectCharacter];
		PlayerData.MissionData missionData = PlayerData.instance.missionData;
		int nAverageExp = (int)(1f * missionData.totalExp / kExpYieldCount) + 1;
		ActiveExpLabel();

		do {
			int nIdentity = hunterData.identity;
			int[] avatarAttribute = Common.Globe.g_AvatarAttributes[nIdentity];
			int nLevel = hunterData.level;
			for (int i = 0; i < hunterData.level; i++) {
				int nextIdentity = avatarAttribute[12];
				if (nextIdentity == 0) {
					break;
				}
				avatarAttribute = Common.Globe.g_AvatarAttributes[nextIdentity];
			}
			if (avatarAttribute[12] == 0) { // max level
				hunterData.exp += missionData.totalExp;
				missionData.totalExp = 0;
			} else {
				int nNextExp = avatarAttribute[16];
				while (nLevel == hunterData.level && missionData.totalExp != 0) {
					int nExp = nAverageExp > missionData.totalExp ? missionData.totalExp : nAverageExp;
					if (hunterData.exp + nExp > nNextExp) {
						nExp = nNextExp - hunterData.exp;
					}
					missionData.totalExp -= nExp;
					hunterData.exp += nExp;
					if (hunterData.exp >= nNextExp) {
						hunterData.level ++;
						hunterData.exp -= nNextExp;
						GameObject.Find("HeroGrid").SendMessage("PlayEffect", SendMessageOptions.DontRequireReceiver);
						if (SoundManager.Instance != null) {
							SoundManager.Instance.PlaySound("s63");
						}
					}
					RefreshInfo();
					yield return 0;
				}
			}
		} while (missionData.totalExp != 0);
		// Waiting for the label tween keeps the background up until the animation ends. Only then
		// is the page redrawn and PlayerData saved.
		while (m_bActiveExp) {
			yield return 0;
		}
		m_Background.gameObject.SetActive(false);
		RefreshInfo();
		PlayerData.instance.SaveData();
	}

	/// <summary>
	/// Returns -1 until SelectCharacter has run.
	/// </summary>
	public int selectCharacter {
		get {return m_nSelectCharacter;}
	}
}
}
