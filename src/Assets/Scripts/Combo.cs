/*
 * Tracks a hit streak: each non-zero hit grows the combo and adds comboFactor points whatever its
 * size, a hit of 0 resets it, and some totals show a one-time achievement.
 */
using UnityEngine;

public class Combo : MonoBehaviour
{
	public static Combo instance;
	public int comboFactor = 5;
	private int combo;

	void Awake ()
	{
		instance = this;
	}

	public void OnCombo (int hit)
	{
		if (hit == 0) {
			combo = 0;
			return;
		}

		combo += hit;
		Score.instance.AddScore(comboFactor);

		// Only exact totals count: hits of 2 take the combo from 4 to 6 and skip combo_5.
		switch (combo) {
			case 5:
			case 10:
			case 15:
			case 20:
				GetAchievement("combo_" + combo);
				break;
			default:
				break;
		}
	}

	void GetAchievement (string achievement)
	{
		string key = "http://www.score-server.example/StaticHtml/bfish_shop/" + achievement + ".html";
		if (PlayerPrefs.GetInt(key, 0) == 0) {
			PlayerPrefs.SetInt(key, 1);
			AchievementUI.instance.GetAchievement(achievement);
		}
	}
}
