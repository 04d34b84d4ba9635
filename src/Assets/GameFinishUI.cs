/*
 * Builds the end-of-level screen. Start subscribes to the life, star and score singletons so the
 * texts and stars stay current during play. FinishGame then shows a congratulation or fail word,
 * waits two real seconds and opens the win, lose or out-of-fish panel. QuitGame opens the lose
 * panel with the quit message instead.
 */
using UnityEngine;
using System.Collections;

public class GameFinishUI : MonoBehaviour {
	public Animation winObject;
	public tk2dTextMesh winScoreText;
	public tk2dTextMesh winScoreGradientText;
	public tk2dTextMesh winTitle;
	public GameObject[] winStars;
	public Animation loseObject;
	public tk2dTextMesh loseTitle;
	public tk2dTextMesh loseContentText;
	public tk2dTextMesh loseScoreText;
	public tk2dTextMesh loseScoreGradientText;
	public Animation outOfFishObject;
	public GameObject background;
	public GameObject	wordCongratulation, wordFail;

	public GameObject wordStart, menu;
	// Use this for initialization
	void Start () {
		Life.instance.finishGameDelegate += FinishGame;
		Star.instance.setStarDelegate += SetStar;
		Score.instance.scoreDelegate += SetScore;

		winTitle.text = Score.instance.transform.parent.name;
		winTitle.Commit();

		loseTitle.text = Score.instance.transform.parent.name;
		loseTitle.Commit();
		// The quit message is the default text, and WaitASeconds clears it when a normal loss
		// opens the lose panel.
		loseContentText.text = "You   pressed\nquit   game   button!";
		loseContentText.Commit();
	}

	void SetScore(int score) {
		// All four score meshes copy this one string, so they always match.
		winScoreText.text = "Score : " + score.ToString();
		winScoreText.Commit();
		winScoreGradientText.text = winScoreText.text;
		winScoreGradientText.Commit();
		loseScoreText.text = winScoreText.text;
		loseScoreText.Commit();
		loseScoreGradientText.text = winScoreText.text;
		loseScoreGradientText.Commit();
	}

	void SetStar(int star) {
		int i = 0;
		foreach (var s in winStars) {
			// This shows the first star count of stars and hides the rest. With three stars and
			// star = 2, the first two show and the third hides; zero or less hides all.
			if (star <= i) {
				s.SetActive(false);
			} else {
				s.SetActive(true);
			}
			i++;
		}
	}

	void FinishGame(int life) {
		background.SetActive(true);
		menu.SetActive(false);
		if (GameManager.gameState == BubbleFishDefinition.eGameState.Win) {
			wordCongratulation.SetActive(true);
			wordCongratulation.SendMessage("Play", SendMessageOptions.DontRequireReceiver);
			StartCoroutine(WaitASeconds(life));
		} else {
			wordFail.SetActive(true);
			wordFail.SendMessage("Play", SendMessageOptions.DontRequireReceiver);
			StartCoroutine(WaitASeconds(life));
		}
	}

	IEnumerator WaitASeconds(int life) {
		float time = Time.realtimeSinceStartup;
		// The wait uses realtimeSinceStartup, so it still ends after two seconds when the time
		// scale is zero.
		while (Time.realtimeSinceStartup - time < 2) {
			yield return null;
		}
		wordCongratulation.SetActive(false);
		wordFail.SetActive(false);

		// A life count of zero or less opens the out-of-fish panel even when the state is Win.
		// BubbleFail is the only state that opens loseObject from here.
		if (life <= 0 || GameManager.gameState == BubbleFishDefinition.eGameState.Lose || GameManager.gameState == BubbleFishDefinition.eGameState.BubbleFail) {
			loseContentText.text = string.Empty;
			loseContentText.Commit();
			if (GameManager.gameState == BubbleFishDefinition.eGameState.BubbleFail) {
				ActiveAnimation.Play(loseObject, AnimationOrTween.Direction.Forward);
			} else {
				ActiveAnimation.Play(outOfFishObject, AnimationOrTween.Direction.Forward);
			}
		} else {
			ActiveAnimation.Play(winObject, AnimationOrTween.Direction.Forward);
		}
	}

	void QuitGame() {
		GameManager.gameState = BubbleFishDefinition.eGameState.Quit;
		loseContentText.text = "You   pressed\nquit   game   button!";
		loseContentText.Commit();
		ActiveAnimation.Play(loseObject, AnimationOrTween.Direction.Forward);
	}

	void CompletionHandler(string error, object result) {

	}
}
