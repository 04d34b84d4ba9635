/*
 * Shows an achievement name as popup text, tells the popup to PlayAll and passes the name to
 * Synchronize.SetAchievement.
 */
using UnityEngine;

public class AchievementUI : MonoBehaviour
{
	public static AchievementUI instance;
	public tk2dTextMesh text;
	public GameObject popup;

	void Awake ()
	{
		instance = this;
	}

	public void GetAchievement (string achievement)
	{
		text.text = achievement;
		text.Commit();
		popup.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);

		Synchronize.SetAchievement(achievement);
	}
}
