/*
 * A Go button switches the game to the HideScene state, pauses iTween and speeds the body up along
 * x until Back restores the Start state.
 */
using UnityEngine;
using System.Collections;

public class HideScene : MonoBehaviour {
	Vector3	position = new Vector3(94109.21f, 7271.963f, -10);

	void OnGUI() {
		// The state check stops a second press from starting another Run while one is active.
		if (GUI.Button(new Rect(100, 100, 100, 100), "Go!!!") && GameManager.gameState != BubbleFishDefinition.eGameState.HideScene) {
			StartCoroutine(ChangeHide());
			iTween.Pause();
			GameManager.gameState = BubbleFishDefinition.eGameState.HideScene;
			StartCoroutine(Run());
		}
	}

	void Back() {
		GameManager.gameState = BubbleFishDefinition.eGameState.Start;
		iTween.Resume();
	}

	IEnumerator ChangeHide() {
		Debug.Log("wait");
		yield return new WaitForSeconds(2);
		Debug.Log("2 sec");
	}

	IEnumerator Run() {
		float timeNow = Time.realtimeSinceStartup;

		while(GameManager.gameState == BubbleFishDefinition.eGameState.HideScene) {
			// Real-time deltas keep the speed-up going when the time scale is zero; velocity rises
			// by 1 unit per second for each real second.
			float deltaTime = Time.realtimeSinceStartup - timeNow;
			timeNow = Time.realtimeSinceStartup;
			Debug.Log(timeNow);
			rigidbody.velocity += new Vector3(1, 0, 0) * deltaTime;
			yield return null;
		}
	}
}
