/*
 * Turns off the MotionBlur component unless HundredTap.active is set.
 */
using UnityEngine;

public class HundredTapBlur : MonoBehaviour {
	void Start () {
		if (!HundredTap.active) {
			GetComponent<MotionBlur>().enabled = false;
		}
	}
}
