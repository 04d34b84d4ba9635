/*
 * Tracks a stage index from 0 to 4, shared by all instances, and shows lockWindow with a SetStage
 * broadcast while the "Stage N Unlock" pref for N = index + 2 is unset; index 4 never shows it.
 */
using UnityEngine;

public class StageSelect : MonoBehaviour
{
	public static int stage;
	public GameObject lockWindow;

	void Start ()
	{
		CheckLockStage();
	}

	void UnlockStage ()
	{
		// At index 1 this sets "Stage 3 Unlock" and shows unlock_3-1 only the first time.
		PlayerPrefs.SetInt("Stage " + (stage + 2) + " Unlock", 1);

		string key = "http://www.score-server.example/StaticHtml/bfish_shop/unlock_" + (stage + 2) + "-1.html";
		if (PlayerPrefs.GetInt(key, 0) == 0) {
			PlayerPrefs.SetInt(key, 1);
			AchievementUI.instance.GetAchievement("unlock_" + (stage + 2) + "-1");
		}

		CheckLockStage();
	}

	void NextStage ()
	{
		if (stage < 4) {
			stage++;
		}
		CheckLockStage();
	}

	void PreviousStage ()
	{
		if (stage > 0) {
			stage--;
		}
		CheckLockStage();
	}

	void CheckLockStage ()
	{
		if (stage < 4 && PlayerPrefs.GetInt("Stage " + (stage + 2) + " Unlock", 0) == 0) {
			lockWindow.SetActive(true);
			lockWindow.BroadcastMessage("SetStage", SendMessageOptions.DontRequireReceiver);
		} else {
			lockWindow.SetActive(false);
		}
	}
}
