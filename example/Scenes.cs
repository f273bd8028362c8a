/*
 * Builds each scene's objects in code when the host loads it. Register maps the scene names in
 * Common.Globe to builder methods. Each builder makes named GameObjects through the small helpers
 * at the end, adds the NGUI widgets and game scripts, and sets the fields and click handlers those
 * scripts read. Both working builders start with BuildCommon and pass its AchievementTips to their
 * root script. Widgets made with Fade start at alpha 0, so the host's Show skips them until
 * something raises their alpha.
 */
using System;
using MainSence;
using SenceSystem;
using UnityEngine;

/// <summary>
/// Makes the scenes as the editor would: every object the scripts look up by name, with the
/// components they read, children in the order the code indexes them, and the wiring of the
/// editor's inspector.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Register must run before the first load. The snake and tutorial scenes share
	/// BuildMissingSence, which creates nothing and only prints a notice, so loading either leaves
	/// an empty scene.
	/// </summary>
	public static void Register () {
		Application.RegisterScene(Common.Globe.s_MainSence, BuildMainSence);
		Application.RegisterScene(Common.Globe.s_PrepareSence, BuildPrepareSence);
		Application.RegisterScene(Common.Globe.s_SnakeSence, BuildMissingSence);
		Application.RegisterScene(Common.Globe.s_TutorialSence, BuildMissingSence);
	}

	private static void BuildMissingSence () {
		Console.WriteLine(Application.loadedLevelName + " is not part of this source: the scene is empty");
	}

	/// <summary>
	/// BuildCommon runs first because RootSence.Start finds the StorePage, CoinLabel and TipsLabel
	/// objects by name.
	/// </summary>
	private static void BuildMainSence () {
		AchievementTips achievementTips = BuildCommon();
		Add<UILabel>("CoinLabel", null);
		Fade(Add<UILabel>("TipsLabel", null));

		CharacterPage character = Page<CharacterPage>("Character");
		GameObject goCharacter = character.gameObject;
		// All twelve buttons share one delegate, and the handler gets the clicked GameObject to
		// tell them apart.
		UIEventListener.VoidDelegate onClick = new UIEventListener.VoidDelegate(character.OnButtonClick);
		foreach (string szButton in new string[] {"PlayButton", "IntroductionButton", "IOS_GameCenterButton", "OpenXLiveButton", "GooglePlayButton"
			, "AchievementButton", "EmailButton", "AuraButton", "ShopButton", "OptionsButton", "UnlcokCharacterBtn", "UpgradeCharacterBtn"}) {
			Button(szButton, goCharacter, onClick);
		}
		foreach (string szLabel in new string[] {"character_name", "character_lock_msg", "GetCoinsLabel", "AuraPayLabel", "ItemPayLabel"}) {
			Add<UILabel>(szLabel, goCharacter);
		}
		Add<UISprite>("Character_BG", goCharacter);
		Add<UISprite>("ExpBox", goCharacter);
		character.m_CharacterLevel = Add<UISprite>("CharacterLevel", goCharacter);
		character.m_MaxLevel = Add<UISprite>("MaxLevel", goCharacter);
		// With this sprite name set, Show prints "sprite MAX" for the object.
		character.m_MaxLevel.spriteName = "MAX";
		character.m_CharacterExp = Add<UISprite>("CharacterExp", goCharacter);
		// Transform.Find searches only direct children, so UnlcokCharacterBtn must already exist
		// under the page when this line runs; the loop above creates it.
		character.m_PayCharacterCoins = Add<UILabel>("PayCharacterCoins", character.transform.Find("UnlcokCharacterBtn").gameObject);
		// Row gives the object child sprites: 5 here, 5 for DefState and 6 for KillsState, named
		// AttState_0 to AttState_4 and so on.
		character.m_AttState = Row("AttState", goCharacter, 5);
		character.m_DefState = Row("DefState", goCharacter, 5);
		character.m_KillsState = Row("KillsState", goCharacter, 6);
		UILabel expLabel = Add<UILabel>("ExpLabel", goCharacter);
		// When the fade ends, the page's OnTweenEvent receives the label's object.
		EventDelegate.Add(Fade(expLabel).onFinished, delegate {character.OnTweenEvent(expLabel.gameObject);});
		// The same label also gets a TweenPosition, so it can rise by 50 while it fades.
		Move(expLabel, 50);
		GameObject goHeroGrid = Make("HeroGrid", goCharacter);
		for (int i = 0; i < Common.Globe.g_HunterIdentity.Length; i++) {
			// Each delegate needs its own copy of the index. The for variable is shared across
			// iterations, so delegates that captured i would all see its final value. With three
			// roster entries, Hero0 to Hero2 call SelectCharacter with 0, 1 and 2.
			int nIndex = i;
			Button("Hero" + i, goHeroGrid, delegate {character.SelectCharacter(nIndex);});
		}

		EmailPage email = Page<EmailPage>("Email");
		Add<UITexture>("EmailLogo", email.gameObject);
		Button("EmailBack", email.gameObject, new UIEventListener.VoidDelegate(email.OnButtonClick));
		OptionsPage options = Page<OptionsPage>("Options");
		Add<UISlider>("MusicSlider", options.gameObject);
		Add<UISlider>("SoundSlider", options.gameObject);
		foreach (string szButton in new string[] {"OptionsBack", "OptionsTutorial", "OptionsRestore"}) {
			Button(szButton, options.gameObject, new UIEventListener.VoidDelegate(options.OnButtonClick));
		}
		// RootSence is made after the pages so the array below can hold them.
		RootSence root = Add<RootSence>("RootSence", null);
		root.m_AchievementTips = achievementTips;
		// The order must match RootSence.PageKey, Character = 0 through Options = 6, because
		// SwitchPage indexes this array by the key.
		root.m_Pages = new BasePage[] {character, Page<BasePage>("Upgrade"), Page<BasePage>("Achievement"), email
			, Page<BasePage>("Aura"), Page<BasePage>("Shop"), options};
		// Starting at index 1 leaves only the character page active. This matches
		// RootSence.m_CurrentPage, which starts at Character and is the page SwitchPage hides
		// first.
		for (int i = 1; i < root.m_Pages.Length; i++) {
			root.m_Pages[i].gameObject.SetActive(false);
		}
	}

	private static void BuildPrepareSence () {
		AchievementTips achievementTips = BuildCommon();
		GameObject goRoot = Make("PrepareSence", null);
		// A panel alpha of 0 makes Player.Alpha return 0 for every widget under PrepareSence, so
		// Show lists none of them until the panel's alpha is raised.
		goRoot.AddComponent<UIPanel>().alpha = 0;
		goRoot.AddComponent<PrepareSenceControl>().m_AchievementTips = achievementTips;
		Button("Button_AddHunter", goRoot, null);
		Button("Button_Play", goRoot, null);
		Button("Button_Mission", goRoot, null);
		GameObject goBuff = Make("BuffButton", goRoot);
		foreach (string szButton in new string[] {"Button_Att", "Button_Attspe", "Button_Def", "Button_Hp", "Button_Spe"}) {
			GameObject goButton = Button(szButton, goBuff, null);
			// The names "overload" and "Label" repeat under the five buttons, so Show prints them
			// with the parent's name first, as in "Button_Att/overload".
			Add<UISprite>("overload", goButton).spriteName = "overload";
			Add<UILabel>("Label", goButton);
		}
		GameObject goBuffCoin = Make("State_BuffCoin", goRoot);
		foreach (string szLabel in new string[] {"Mission_Coin", "Buff_Coin_Attack", "Buff_Coin_AttackSpeed", "Buff_Coin_Defense", "Buff_Coin_Cure", "Buff_Coin_Speed"}) {
			Add<UILabel>(szLabel, goBuffCoin);
		}
		foreach (string szLabel in new string[] {"Buff_Tips_Attack", "Buff_Tips_AttackSpeed", "Buff_Tips_Defense", "Buff_Tips_Cure", "Buff_Tips_Move"}) {
			Move(Add<UILabel>(szLabel, goRoot), 40);
		}
		// Only this tip gets text here. Show lists a label only when its text is not empty.
		GameObject.Find("Buff_Tips_Move").GetComponent<UILabel>().text = "Speed up";
		Fade(Add<UILabel>("PrepareSenceQuit", goRoot));
		Make("Canvas_hunter", goRoot);
		Add<UITexture>("Background", Make("canvas_bg", goRoot));
		Add<UILabel>("State_Coin", goRoot);
		Add<UILabel>("State_Characters", goRoot);
		// Besides its three digit children, the row object itself carries a sprite.
		Row("State_Mission", goRoot, 3).AddComponent<UISprite>();
		Row("State_Top_Mission", goRoot, 3);
		Row("State_Killeds", goRoot, 6);
		Add<UILabel>("AddHeroCoin", goRoot);
		GameObject goState = Make("State_Buff", goRoot);
		// Makes Aura1 to Aura4. Each has three row sprites, its own "auraN" sprite, a "level3"
		// sprite and a faded "Flash", which Show names like "Aura2/Flash".
		for (int i = 1; i <= 4; i++) {
			GameObject goAura = Row("Aura" + i, goState, 3);
			goAura.AddComponent<UISprite>().spriteName = "aura" + i;
			Add<UISprite>("Level3", goAura).spriteName = "level3";
			UISprite flash = Add<UISprite>("Flash", goAura);
			flash.spriteName = "flash";
			Fade(flash);
		}
	}

	/// <summary>
	/// The objects both scenes have: the sound manager, the store and the achievement tips.
	/// </summary>
	private static AchievementTips BuildCommon () {
		GameObject goSound = Make("SoundManager", null);
		// The AudioSource is added first because SoundManager's Awake fetches it with
		// GetComponent.
		goSound.AddComponent<AudioSource>();
		goSound.AddComponent<SoundManager>();
		GameObject goStore = Make(Common.Globe.s_StorePage, null);
		goStore.AddComponent<StoreCanvas>();
		GameObject goContent = Make("StoreContent", goStore);
		Add<UILabel>("StoreCoin", goContent);
		Button("StoreBuy", goContent, null);
		Button("StoreClose", goContent, null);
		// The store starts closed. StoreCanvas.isShow reads this object's activeSelf, and its
		// Start still finds the inactive child through Transform.Find.
		goContent.SetActive(false);
		// AchievementTips.Update starts a new tip only while this tween is disabled. Fade leaves
		// it disabled, so the first queued achievement can play once isRunning is set.
		return Fade(Add<UILabel>("AchievementTips", null)).gameObject.AddComponent<AchievementTips>();
	}

	/// <summary>
	/// With a null parent, the object stays at the scene root.
	/// </summary>
	private static GameObject Make (string szName, GameObject parent) {
		GameObject go = new GameObject(szName);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		return go;
	}

	private static T Add<T> (string szName, GameObject parent) where T : Component, new() {
		return Make(szName, parent).AddComponent<T>();
	}

	/// <summary>
	/// A page object with its title.
	/// </summary>
	private static T Page<T> (string szTitle) where T : BasePage, new() {
		// The page object is named after the title plus "Page", for example "EmailPage" with text
		// "Email". The page script sits on the title label, so hiding the page also hides the
		// title and everything under it.
		UILabel title = Add<UILabel>(szTitle + "Page", null);
		title.text = szTitle;
		return title.gameObject.AddComponent<T>();
	}

	/// <summary>
	/// The sprite gives Show something to list even with an empty sprite name, since the text is
	/// then "" rather than null. The UIButton lets Show mark the button "disabled". A null onClick
	/// attaches no listener.
	/// </summary>
	private static GameObject Button (string szName, GameObject parent, UIEventListener.VoidDelegate onClick) {
		GameObject go = Make(szName, parent);
		go.AddComponent<UISprite>();
		go.AddComponent<UIButton>();
		if (onClick != null) {
			UIEventListener.Get(go).onClick = onClick;
		}
		return go;
	}

	/// <summary>
	/// A row of digit or star sprites.
	/// </summary>
	private static GameObject Row (string szName, GameObject parent, int nCount) {
		GameObject go = Make(szName, parent);
		for (int i = 0; i < nCount; i++) {
			// Children are named from the row's name, for example KillsState_0 to KillsState_5.
			Add<UISprite>(szName + "_" + i, go);
		}
		return go;
	}

	/// <summary>
	/// A move up by fHeight that has not started.
	/// </summary>
	private static void Move (UIWidget widget, float fHeight) {
		// The tween is left disabled, so it moves nothing until a script plays it. Its target is
		// fHeight up on y.
		TweenPosition tp = widget.gameObject.AddComponent<TweenPosition>();
		tp.to = new Vector3(0, fHeight, 0);
		tp.enabled = false;
	}

	/// <summary>
	/// A hidden widget with a fade from 1 to 0 that has not started.
	/// </summary>
	private static TweenAlpha Fade (UIWidget widget) {
		// Starting at alpha 0 hides the widget from Show. Because the tween's end value is also 0,
		// the widget is hidden again after each play. Callers check ta.enabled to tell whether a
		// fade is running.
		widget.alpha = 0;
		TweenAlpha ta = widget.gameObject.AddComponent<TweenAlpha>();
		ta.to = 0;
		ta.enabled = false;
		return ta;
	}
}
