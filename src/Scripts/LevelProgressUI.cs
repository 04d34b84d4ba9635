/*
 * Shows one star goal of the running level and ticks it off as play goes on. Start subscribes to
 * the Star, Score and Life singletons and writes the first text. Goals 1 to 4 then follow the
 * score as "score/required", while goal 5 follows the remaining lives against the five-star life
 * requirement. Once the star count reaches this goal, isChecked freezes the row so later updates
 * no longer change it.
 */
using UnityEngine;

public class LevelProgressUI : MonoBehaviour
{
    public LevelProgress levelProgress;
    /// <summary>
    /// Set once the goal is met; every handler checks it first.
    /// </summary>
    bool isChecked = false;
    string currentRequireScore;

    void Start()
    {
        Star.instance.setStarDelegate += SetCheckSprite;
        Score.instance.scoreDelegate += SetScore;
        Life.instance.setLifeDelegate += SetLife;
        
        // A star value outside 1 to 5 leaves currentRequireScore null, which concatenates as empty
        // text.
        switch (levelProgress.star)
        {
            case 1:
                currentRequireScore = Star.instance.firstStarRequireScore.ToString();
                break;
            case 2:
                currentRequireScore = Star.instance.twoStarRequireScore.ToString();
                break;
            case 3:
                currentRequireScore = Star.instance.threeStarRequireScore.ToString();
                break;
            case 4:
                currentRequireScore = Star.instance.fourStarRequireScore.ToString();
                break;
            case 5:
                currentRequireScore = "         X" + Star.instance.fiveStarRequireLife.ToString();
                break;
        }

        if (levelProgress.star != 5)
        {
            levelProgress.score.text = "0/" + currentRequireScore;
            levelProgress.score.Commit();
        }
        else
        {
            levelProgress.score.text = "X" + Life.instance.life.ToString() + "/" + currentRequireScore;
            levelProgress.score.Commit();
        }
    }

    void SetCheckSprite(int star)
    {
        // A count at or above this row's goal ticks it; for goals 1 to 4 the label then reads as
        // complete, e.g. "500/500".
        if (!isChecked && levelProgress.star <= star)
        {
            isChecked = true;
            levelProgress.checkSprite.SetSprite("Btn_Green_Check");

            if (levelProgress.star != 5)
            {
                levelProgress.score.text = currentRequireScore + "/" + currentRequireScore;
                levelProgress.score.Commit();
            }
        }
    }

    void SetScore(int score)
    {
        if (!isChecked && levelProgress.star != 5)
        {
            levelProgress.score.text = score.ToString() + "/" + currentRequireScore;
            levelProgress.score.Commit();
        }
    }

    void SetLife(int life)
    {
        if (!isChecked && levelProgress.star == 5)
        {
            levelProgress.score.text = "X" + life.ToString() + "/" + currentRequireScore;
            levelProgress.score.Commit();

            // Unlike the score goals, the life goal stays live: it turns red whenever life drops
            // below the requirement and green again if it recovers.
            if (life >= Star.instance.fiveStarRequireLife)
            {
                levelProgress.checkSprite.SetSprite("Btn_Green_Check");
            }
            else
            {
                levelProgress.checkSprite.SetSprite("Btn_Red_NoCheck");
            }
        }
    }

    /// <summary>
    /// Serializable, so each row's goal number, tick sprite and label are set in the inspector.
    /// </summary>
    [System.Serializable]
    public class LevelProgress
    {
        public int star;
        public tk2dSprite checkSprite;
        public tk2dTextMesh score;
    }
}
