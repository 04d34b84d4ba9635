/*
 * A hidden tap counter swaps the sprite and sets a static flag that other scripts read.
 */
using UnityEngine;

public class HundredTap : MonoBehaviour {
	public static bool	active = false;
	int tapTime = 0;
	float	lastTap = 0;
	tk2dSprite	sprite;

	void Start () {
		sprite = GetComponent<tk2dSprite>();
		if (active) {
			sprite.SetSprite("GameFail_Fish");
			sprite.scale = new Vector3(400, 400, 1);
		}
		else {
			sprite.SetSprite("BG_1-2");
			sprite.scale = new Vector3(300, 300, 1);
		}
	}

	void OnClick () {
		// Any tap more than half a second after the last one resets the count to 0, so it takes
		// 101 quick taps in a row to reach 100.
		if (lastTap > Time.time - 0.5f) {
			tapTime++;
		}
		else {
			tapTime = 0;
		}
		
		if (!active && tapTime >= 100) {
			sprite.SetSprite("GameFail_Fish");
			sprite.scale = new Vector3(400, 400, 1);
			SendMessage("Play", SendMessageOptions.DontRequireReceiver);
			// Because active is static, it outlives this object, so Start shows the swapped sprite
			// on later loads.
			active = true;
		}
		lastTap = Time.time;
	}
}
