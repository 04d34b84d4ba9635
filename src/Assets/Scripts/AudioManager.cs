/*
 * Keeps one sound manager alive across scene loads, mutes its music and effect sources from the
 * Music and SoundFX prefs (1, the default, means on), plays effect clips by name and toggles
 * either pref.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;
	public AudioSource music;
	public AudioSource soundFX;
	public AudioClip[] clips;

	void Awake ()
	{
		DontDestroyOnLoad(gameObject);
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			if (instance.gameObject.name == gameObject.name) {
				Destroy(gameObject);
			} else {
				Destroy(instance.gameObject);
				instance = this;
			}
		}

		music.mute = PlayerPrefs.GetInt("Music", 1) == 0;
		soundFX.mute = PlayerPrefs.GetInt("SoundFX", 1) == 0;
	}

	public void Play (string clipName)
	{
		if (PlayerPrefs.GetInt("SoundFX", 1) != 1) {
			return;
		}

		// A name that matches no clip plays nothing.
		foreach (AudioClip clip in clips) {
			if (clip.name == clipName) {
				soundFX.PlayOneShot(clip);
				return;
			}
		}
	}

	public int SetMusic ()
	{
		// Returns the new value: 1 becomes 0, anything else becomes 1.
		int value = PlayerPrefs.GetInt("Music", 1) == 1 ? 0 : 1;
		PlayerPrefs.SetInt("Music", value);
		music.mute = value == 0;
		return value;
	}

	public int SetSoundFX ()
	{
		int value = PlayerPrefs.GetInt("SoundFX", 1) == 1 ? 0 : 1;
		PlayerPrefs.SetInt("SoundFX", value);
		soundFX.mute = value == 0;
		return value;
	}
}
