using UnityEngine;

namespace MainSence {
/// <summary>
/// A page of the main scene. Only the shown page is active.
/// </summary>
public class BasePage : MonoBehaviour {
	protected bool m_bLoading = true;

	public virtual void Show () {
		gameObject.SetActive(true);
	}

	public virtual void Hide () {
		gameObject.SetActive(false);
	}

	public bool isLoading {
		get {return m_bLoading;}
	}
}
}
