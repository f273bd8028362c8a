using UnityEngine;

/// <summary>
/// Plays the sounds and keeps the music and sound volumes. It sits on the scene's "SoundManager"
/// object, whose AudioSource plays the music.
/// </summary>
public class SoundManager : MonoBehaviour {
	protected const string kMusicVolume = "MusicVolume";
	protected const string kSoundVolume = "SoundVolume";

	public static SoundManager Instance = null;

	protected AudioSource m_Music = null;
	protected float m_fSoundVolume = 1f;

	private void Awake () {
		Instance = this;
		m_Music = GetComponent<AudioSource>();
		m_Music.volume = PlayerPrefs.GetFloat(kMusicVolume, 1f);
		m_fSoundVolume = PlayerPrefs.GetFloat(kSoundVolume, 1f);
	}

	public void PlaySound (string szName) {
		AudioClip clip = Common.RezManager.instance.LoadResource("Z-Sound/" + szName, typeof(AudioClip)) as AudioClip;
		m_Music.PlayOneShot(clip, m_fSoundVolume);
	}

	public void SetMusicVolume (float fVolume) {
		m_Music.volume = fVolume;
		PlayerPrefs.SetFloat(kMusicVolume, fVolume);
	}

	public void SetSoundVolume (float fVolume) {
		m_fSoundVolume = fVolume;
		PlayerPrefs.SetFloat(kSoundVolume, fVolume);
	}
}
