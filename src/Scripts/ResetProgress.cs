/*
 * Logs out and wipes all saved data except Music and SoundFX, which are read before DeleteAll and
 * written back afterwards.
 */
using UnityEngine;

public class ResetProgress : MonoBehaviour
{
	void PlayAll ()
	{
		FBLoginController.instance.Logout ();
		
		int music = PlayerPrefs.GetInt ("Music", 1);
		int soundFX = PlayerPrefs.GetInt ("SoundFX", 1);
		
		PlayerPrefs.DeleteAll ();
		
		PlayerPrefs.SetInt ("Music", music);
		PlayerPrefs.SetInt ("SoundFX", soundFX);
	}
}
