/*
 * When closed, plays the out-of-fish close animation if Life.instance.life is exactly zero,
 * otherwise the buy-life one, through PlayAll messages.
 */
using UnityEngine;

public class FishLifeClose : MonoBehaviour {
	public GameObject buyLifeAnimationClose;
	public GameObject OutFishAnimationClose;

	void Close() {
		if (Life.instance.life == 0) {
			OutFishAnimationClose.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		} else {
			buyLifeAnimationClose.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
	}
}
