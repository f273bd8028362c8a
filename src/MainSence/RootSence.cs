using UnityEngine;
using System.Collections;

namespace MainSence {
/// <summary>
/// Root of the main scene. It switches the pages, shows the coins and tips, and hands on store
/// and payment requests.
/// </summary>
public class RootSence : MonoBehaviour {
	public enum PageKey {
		Character,
		Upgrade,
		AchievementPage,
		Email,
		Aura,
		Shop,
		Options
	}

	protected const string kCoinLabel = "CoinLabel";
	protected const string kTipsLabel = "TipsLabel";

	public static RootSence instance = null;

	public BasePage[] m_Pages;
	public AchievementTips m_AchievementTips;

	protected PageKey m_CurrentPage = PageKey.Character;
	protected UILabel m_CoinLabel = null;
	protected UILabel m_TipsLabel = null;
	protected StoreCanvas m_StoreCanvas = null;
	protected int m_nPayAuraCount = 0;
	protected int m_nPayItemCount = 0;

	private void Awake () {
		instance = this;
	}

	/// <summary>
	/// Once the character page has loaded, it shows the hero of the last run.
	/// </summary>
	private IEnumerator Start () {
		m_CoinLabel = GameObject.Find(kCoinLabel).GetComponent<UILabel>();
		m_TipsLabel = GameObject.Find(kTipsLabel).GetComponent<UILabel>();
		m_StoreCanvas = GameObject.Find(Common.Globe.s_StorePage).GetComponent<StoreCanvas>();
		m_StoreCanvas.m_PayCompleted = new StoreCanvas.IntDelegate(PayCompleted);

		CharacterPage characterPage = m_Pages[(int)PageKey.Character] as CharacterPage;
		while (characterPage.isLoading) {
			yield return 0;
		}
		characterPage.SelectCharacter(PlayerData.instance.m_SelectIndex);
		characterPage.Show();
		ShowCoin();
		m_AchievementTips.isRunning = true;
	}

	public void SwitchPage (PageKey key) {
		m_Pages[(int)m_CurrentPage].Hide();
		m_CurrentPage = key;
		m_Pages[(int)key].Show();
	}

	public void PayCompleted (int nResult) {
		ShowCoin();
		if (nResult == 0 && SoundManager.Instance != null) {
			SoundManager.Instance.PlaySound("s63");
		}
	}

	public void PayCoin (int nCoin) {
		PlayerData.instance.coin -= nCoin;
		PlayerData.instance.SaveData();
		ShowCoin();
	}

	public void ShowStorePage (int nCoin) {
		m_StoreCanvas.Show(nCoin);
	}

	/// <summary>
	/// Counts the auras below level 4 whose next level the coins pay, and the shop items the coins
	/// pay.
	/// </summary>
	public void RequestPayInfo () {
		PlayerData playerData = PlayerData.instance;
		m_nPayAuraCount = 0;
		for (int i = 0; i < playerData.auraData.Count; i++) {
			int nLevel = playerData.auraData[i].level;
			if (nLevel < 4 && Common.Globe.g_AuraData[i * (int)CommonRescource.Context.TotalStat + nLevel + 1][1] <= playerData.coin) {
				m_nPayAuraCount++;
			}
		}
		m_nPayItemCount = 0;
		foreach (int[] item in Common.Globe.g_ItemData.Values) {
			if (item[0] <= playerData.coin) {
				m_nPayItemCount++;
			}
		}
	}

	public void UnconnectGameCenter () {
		m_TipsLabel.text = Common.Globe.g_GlobeInformation[13][0];
		TweenAlpha ta = m_TipsLabel.GetComponent<TweenAlpha>();
		ta.tweenFactor = 0;
		ta.PlayForward();
	}

	protected void ShowCoin () {
		m_CoinLabel.text = "" + PlayerData.instance.coin;
	}

	public int payAuraCount {
		get {return m_nPayAuraCount;}
	}

	public int payItemCount {
		get {return m_nPayItemCount;}
	}
}
}
