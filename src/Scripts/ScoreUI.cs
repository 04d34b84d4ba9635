/*
 * Redraws a progress bar and a three-line text (level, saved target score, current score) each
 * time Score reports a new total, using star thresholds read from Star.
 */
using UnityEngine;

public class ScoreUI : MonoBehaviour
{
	private int starOneScore;
	private int starTwoScore;
	private int starThreeScore;
	private int starFourScore;
	
	public UIFilledSprite sprite;
	
	public tk2dTextMesh textMesh;
	
	private string levelInfo;
	
	// Use this for initialization
	void Start ()
	{
		Score.instance.scoreDelegate += SetScore;
		
		starOneScore = Star.instance.firstStarRequireScore;
		starTwoScore = Star.instance.twoStarRequireScore;
		starThreeScore = Star.instance.threeStarRequireScore;
		starFourScore = Star.instance.fourStarRequireScore;
		
		// The level number comes from the Star parent's name, e.g. "Level 3" gives "3", followed
		// by this scene's saved target score.
		levelInfo = Star.instance.transform.parent.name.Replace("Level ", string.Empty) + "\n"
				  + PlayerPrefs.GetInt(Application.loadedLevelName + " Target Score", 0) + "\n";
		
		textMesh.text = levelInfo + "0";
		
		textMesh.Commit();
	}
	
	void SetScore (int score)
	{
		// Each band fills up to its share of the bar, e.g. with a first-star score of 100 a score
		// of 50 fills 0.125. Against a second-star score of 200, a score of 150 fills 0.375. Above
		// the third star the fill is score over the fourth-star score.
		if (score <= starOneScore) {
			sprite.fillAmount = (float)score / (float)starOneScore * 0.25f;
		} else if (score <= starTwoScore) {
			sprite.fillAmount = (float)score / (float)starTwoScore * 0.5f;
		} else if (score <= starThreeScore) {
			sprite.fillAmount = (float)score / (float)starThreeScore * 0.75f;
		} else {
			sprite.fillAmount = (float)score / (float)starFourScore;
		}
		
		textMesh.text = levelInfo + score.ToString();
		textMesh.Commit();
	}
}
