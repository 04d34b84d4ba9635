/*
 * Timed buff that doubles the width of the BoxCollider for buffTime seconds, with 30 more when
 * PlayOffTime is 1. A newer Moray on the same object copies the older one's saved width and
 * destroys it, which restarts the timer without widening the box again. It broadcasts TimeUp 3
 * seconds before the end and Recover after restoring the width. Fail or BuffCover restores the
 * width early.
 */
using UnityEngine;
using System.Collections;

public class Moray : MonoBehaviour {
	public float oriSize;
	public float buffTime = 30f;
	
	BoxCollider box;
	
	IEnumerator Start() {
		Moray[] morays = GetComponents<Moray>();
		box = GetComponent<BoxCollider>();
		// Example: a width of 1 becomes 2, and a later Moray copies oriSize 1 and leaves the box
		// at 2, so the final restore returns it to 1.
		if(morays != null && morays.Length > 1) {
			foreach(Moray moray in morays) {
				if(moray != this) {
					// 已被海鰻影響
					oriSize = moray.oriSize;
					Destroy(moray);
				}
			}
		}
		else {
			// 被海鰻第一個影響
			oriSize = box.size.x;
			box.size = new Vector3(box.size.x * 2, box.size.y, box.size.z);
			SendMessage("CheckSideLimit", SendMessageOptions.DontRequireReceiver);
		}
		// 隱形數值判斷
		Crab crab = GetComponent<Crab>();
		if(crab)
			crab.BuffCover();
		
		BroadcastMessage("Moray", SendMessageOptions.DontRequireReceiver);
		// 冒險時間道具使用判斷
		if(PlayerPrefs.GetInt("PlayOffTime", 0) == 1)
			buffTime += 30f;
		yield return new WaitForSeconds(buffTime-3f);
		// 恢復倒數
		BroadcastMessage("TimeUp", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(3);
		// 數值恢復
		box.size = new Vector3(oriSize, box.size.y, box.size.z);
		SendMessage("CheckSideLimit", SendMessageOptions.DontRequireReceiver);
		BroadcastMessage("Recover", SendMessageOptions.DontRequireReceiver);
		// 程式銷毀
		Destroy(this);
	}
	
	void Fail() {
		// oriSize stays 0 until Start runs, so an early Fail leaves the box size unchanged.
		if(oriSize != 0f)
			box.size = new Vector3(oriSize, box.size.y, box.size.z);
		SendMessage("CheckSideLimit", SendMessageOptions.DontRequireReceiver);
		Destroy(this);
	}
	
	public void BuffCover() {
		Fail();
	}
}
