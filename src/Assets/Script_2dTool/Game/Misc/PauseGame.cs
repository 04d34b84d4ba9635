/*
 * Flips Time.timeScale between 1 and 0, either directly or when the attached ActiveAnimation
 * finishes; any other scale becomes 1.
 */
using UnityEngine;

public class PauseGame : MonoBehaviour {
	void SetDelegate() {
		ActiveAnimation anim = GetComponent<ActiveAnimation>();
		if(anim) {
			anim.onFinished = delegate(ActiveAnimation _anim) {
				Pause();
			};
		}
	}
	
	void Pause() {
		Time.timeScale = Time.timeScale == 1 ? 0 : 1;
	}
}
