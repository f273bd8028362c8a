/*
 * Loads the EmailLogo texture from resources when the page starts. Clicking EmailBack returns to
 * the Character page with sound 56; any other button plays 55.
 */
using UnityEngine;

namespace MainSence {
public class EmailPage : BasePage {
	protected const string kBackButton = "EmailBack";
	protected const string kEmailLogo = "EmailLogo";
	
	private void Start () {
		UITexture textureLogo = GameObject.Find(kEmailLogo).GetComponent<UITexture>();
		if (textureLogo != null) {
			textureLogo.mainTexture = Common.RezManager.instance.LoadResource("Z-Texture/EmailLogo", typeof(Texture)) as Texture;
		}
	}
	
	public void OnButtonClick (GameObject btn) {
		int nSound = 55;
		switch (btn.name) {
		case kBackButton:
			nSound = 56;
			RootSence.instance.SwitchPage(RootSence.PageKey.Character);
			break;
		}
		if (SoundManager.Instance != null) {
			SoundManager.Instance.PlaySound("s" + nSound);
		}
	}
}

}
