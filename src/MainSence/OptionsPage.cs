/*
 * Binds the music and sound sliders to SoundManager volumes and handles the back, tutorial and
 * restore buttons. Start registers the slider callbacks, then applies any saved MusicVolume and
 * SoundVolume from PlayerPrefs. A missing key leaves its slider at its scene value.
 */
using UnityEngine;

namespace MainSence {
public class OptionsPage : BasePage {
	protected const string kBackButton = "OptionsBack";
	protected const string kOptionsTutorial = "OptionsTutorial";
	protected const string kOptionsRestore = "OptionsRestore";

	protected UISlider m_MusicSlider;
	protected UISlider m_SoundSlider;

	private void Start () {
		m_MusicSlider = GameObject.Find("MusicSlider").GetComponent<UISlider>();
		m_SoundSlider = GameObject.Find("SoundSlider").GetComponent<UISlider>();
		
		// The callbacks are added before the saved values are assigned, so any onChange raised by
		// those assignments already reaches SoundManager.
		EventDelegate.Add(m_MusicSlider.onChange, new EventDelegate.Callback(MusicChange));
		EventDelegate.Add(m_SoundSlider.onChange, new EventDelegate.Callback(SoundChange));
		if (PlayerPrefs.HasKey("MusicVolume")) {
			m_MusicSlider.value = PlayerPrefs.GetFloat("MusicVolume");
		}
		if (PlayerPrefs.HasKey("SoundVolume")) {
			m_SoundSlider.value = PlayerPrefs.GetFloat("SoundVolume");
		}
	}

	private void Update () {
	}

	public void OnButtonClick (GameObject btn) {
		int nSound = 55;
		switch (btn.name) {
		case kBackButton:
			nSound = 56;
			RootSence.instance.SwitchPage(RootSence.PageKey.Character);
			break;
		case kOptionsTutorial:
			Application.LoadLevel(Common.Globe.s_TutorialSence);
			break;
		case kOptionsRestore:
			Common.PlatformInterface.Restore();
			break;
		}
		if (SoundManager.Instance != null) {
			SoundManager.Instance.PlaySound("s" + nSound);
		}
	}

	protected void MusicChange () {
		// Without a SoundManager, moving a slider changes nothing.
		if (SoundManager.Instance != null) {
			SoundManager.Instance.SetMusicVolume(m_MusicSlider.value);
		}
	}

	protected void SoundChange () {
		if (SoundManager.Instance != null) {
			SoundManager.Instance.SetSoundVolume(m_SoundSlider.value);
		}
	}
}
}
