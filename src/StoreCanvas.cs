using UnityEngine;

/// <summary>
/// The coin store. It sits on the always active "StorePage" object, and its "StoreContent" child
/// is active only while the store is open.
/// </summary>
public class StoreCanvas : MonoBehaviour {
	public delegate void IntDelegate(int nResult);
	public delegate void VoidDelegate();

	protected const string kStoreContent = "StoreContent";
	protected const string kStoreCoin = "StoreCoin";
	protected const string kStoreBuy = "StoreBuy";
	protected const string kStoreClose = "StoreClose";

	public IntDelegate m_PayCompleted;
	public VoidDelegate m_HideEvent;

	protected GameObject m_Content = null;
	protected UILabel m_StoreCoin = null;
	protected int m_nCoin = 0;

	private void Start () {
		m_Content = transform.Find(kStoreContent).gameObject;
		m_StoreCoin = m_Content.transform.Find(kStoreCoin).GetComponent<UILabel>();
		UIEventListener.Get(m_Content.transform.Find(kStoreBuy).gameObject).onClick = new UIEventListener.VoidDelegate(OnButtonClick);
		UIEventListener.Get(m_Content.transform.Find(kStoreClose).gameObject).onClick = new UIEventListener.VoidDelegate(OnButtonClick);
	}

	/// <summary>
	/// Opens the store, asking for nCoin coins.
	/// </summary>
	public void Show (int nCoin) {
		m_nCoin = nCoin;
		m_StoreCoin.text = "" + nCoin;
		m_Content.SetActive(true);
	}

	public void TryHide () {
		if (!isShow) {
			return;
		}
		m_Content.SetActive(false);
		if (m_HideEvent != null) {
			m_HideEvent();
		}
	}

	/// <summary>
	/// Buy pays for the coins asked; when paid they are added to the player's coins and saved.
	/// Either way the payer is told the result and the store closes.
	/// </summary>
	protected void OnButtonClick (GameObject btn) {
		if (btn.name == kStoreBuy) {
			int nResult = Common.PlatformInterface.Pay(m_nCoin);
			if (nResult == 0) {
				PlayerData.instance.coin += m_nCoin;
				PlayerData.instance.SaveData();
			}
			if (m_PayCompleted != null) {
				m_PayCompleted(nResult);
			}
		}
		TryHide();
	}

	public bool isShow {
		get {return m_Content.activeSelf;}
	}
}
