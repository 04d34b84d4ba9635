/*
 * Rates a level in stars. Each score from Score is checked against the four score thresholds, and
 * setStarDelegate is called only when the count of thresholds met changes. When Life reports the
 * end of a won game, four stars with at least fiveStarRequireLife lives make five; the best star
 * and score are saved under the parent object's name, sent to Synchronize, and one-time
 * achievements are shown.
 */
using UnityEngine;

public class Star : MonoBehaviour
{
	public delegate void SetStarDelegate(int star);

	public static Star instance;
	public int firstStarRequireScore;
	public int twoStarRequireScore;
	public int threeStarRequireScore;
	public int fourStarRequireScore;
	public int fiveStarRequireLife;
	public SetStarDelegate setStarDelegate;
	private int star;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		Score.instance.scoreDelegate += SetScore;
		Life.instance.finishGameDelegate += FinishGame;
	}

	void SetScore (int score)
	{
		// Thresholds count separately: with 100, 200, 300 and 400, a score of 250 gives 2.
		int count = 0;
		if (score >= firstStarRequireScore) {
			count++;
		}
		if (score >= twoStarRequireScore) {
			count++;
		}
		if (score >= threeStarRequireScore) {
			count++;
		}
		if (score >= fourStarRequireScore) {
			count++;
		}
		SetStar(count);
	}

	void SetStar (int count)
	{
		if (count != star) {
			star = count;
			if (setStarDelegate != null) {
				setStarDelegate(star);
			}
		}
	}

	void FinishGame (int life)
	{
		if (GameManager.gameState != BubbleFishDefinition.eGameState.Win) {
			return;
		}

		if (star == 4 && life >= fiveStarRequireLife) {
			SetStar(5);
		}

		// A parent named "Level 3" gives the keys "Level 3 Star" and "Level 3 Score" and syncs as
		// level "3".
		string level = transform.parent.name;
		int score = Score.instance.totalScore;
		// Only improvements are saved, and the saved bests, not this run's values, are synced.
		if (star > PlayerPrefs.GetInt(level + " Star", 0)) {
			PlayerPrefs.SetInt(level + " Star", star);
		}
		if (score > PlayerPrefs.GetInt(level + " Score", 0)) {
			PlayerPrefs.SetInt(level + " Score", score);
		}
		Synchronize.SetScore(level.Replace("Level ", string.Empty), PlayerPrefs.GetInt(level + " Star", 0), PlayerPrefs.GetInt(level + " Score", 0));

		if (PlayerPrefs.GetInt("UseItemInGame", 0) == 1) {
			GetAchievement("use_item");
		}
		if (Life.instance.NeverDead()) {
			GetAchievement("fish_all");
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
