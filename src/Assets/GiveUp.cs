/*
 * Counts every give-up in the Fail preference and grants an achievement at counts 1, 3, 10 and 12.
 */
using UnityEngine;

public class GiveUp : MonoBehaviour {

	void PlayAll () {
		int fail = PlayerPrefs.GetInt("Fail", 0) + 1;
		PlayerPrefs.SetInt("Fail", fail);
		switch (fail) {
			case 1:
			case 3:
			case 10:
			case 12:
				// A separate flag for each count makes each achievement fire at most once, even if
				// the Fail counter passes that value again.
				if (PlayerPrefs.GetInt("http://www.score-server.example/StaticHtml/bfish_shop/out_fish-" + fail + ".html", 0) == 0) {
                    PlayerPrefs.SetInt("http://www.score-server.example/StaticHtml/bfish_shop/out_fish-" + fail + ".html", 1);
					AchievementUI.instance.GetAchievement("out_fish-" + fail);
				}
				break;
			default:
				break;
		}
	}
}
