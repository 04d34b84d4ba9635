/*
 * Sets up one level button on the map. Start shows the stars saved for this level, then runs two
 * coroutines. GetLevel unlocks the button after two seconds, but only if this is the first level
 * or the previous level has at least one saved star. GetPlayerPhoto waits for FriendsLevel and
 * then fetches a friend's picture for the previous level. Selecting the button hands the level
 * name to LevelController and FriendRankController.
 */
using UnityEngine;
using System.Collections;
using WarpSpeed;

public class LevelSelect : MonoBehaviour
{
    public string levelName;
    public tk2dUIItem button;
    public GameObject[] stars;
    public MeshRenderer playerPhoto;

    void Start()
    {
        StartCoroutine(GetLevel());
        
        int star = PlayerPrefs.GetInt(levelName + " Star", 0);
        int id = 0;
        foreach (GameObject child in stars)
        {
            // Activates the first `star` objects, e.g. 2 saved stars activate indices 0 and 1.
            if (star > id)
            {
                child.SetActive(true);
            }
            else
            {
                child.SetActive(false);
            }
            id++;
        }

        StartCoroutine(GetPlayerPhoto());
    }

    IEnumerator GetLevel()
    {
        yield return new WaitForSeconds(2f);
        // Expects names like "Level 3-1": the part after the space is split into stage and level
        // number.
        string[] levelSplit = levelName.Split(' ')[1].Split('-');

        string preLevel = "Level ";
        // Derives the previous level. "Level 3-1" gives "Level 2-15", "Level 3-4" gives "Level
        // 3-3", and "Level 1-1" gives "Level 0", which counts as unlocked.
        if (levelSplit[1] == "1" && levelSplit[0] != "1")
        {
            preLevel += (System.Convert.ToInt32(levelSplit[0]) - 1).ToString() + "-15";
        }
        else if (levelSplit[1] != "1")
        {
            preLevel += levelSplit[0] + "-" + (System.Convert.ToInt32(levelSplit[1]) - 1).ToString();
        }
        else
        {
            preLevel += "0";
        }

        if (preLevel == "Level 0" || PlayerPrefs.GetInt(preLevel + " Star", 0) > 0)
        {
            button.gameObject.SetActive(true);
        }
        else
        {
            button.gameObject.SetActive(false);
        }

        // The handler is attached only after the delay, so presses during the first two seconds do
        // nothing.
        button.OnDown += Select;
    }

    IEnumerator GetPlayerPhoto()
    {
        while (!FriendsLevel.isDone)
        {
            yield return null;
        }

        string[] levelStr = levelName.Split(' ')[1].Split('-');

        int stage = System.Convert.ToInt32(levelStr[0]);
        int level = System.Convert.ToInt32(levelStr[1]) - 1;

        // Uses the same previous-level rule as GetLevel, but for level 1-1 this yields "1-0".
        if (level == 0 && stage != 1)
        {
            stage--;
            level = 15;
        }

        yield return new WaitForSeconds(3f);

        string pictureUrl = FriendsLevel.GetPictureOfLevel(stage.ToString() + "-" + level.ToString());

        // An empty result means there is no picture, so the photo stays hidden.
        if (pictureUrl != string.Empty)
        {
            FBPicture.instance.GetPlayerPicture(pictureUrl, SetPicture);
        }
    }

    void SetPicture(Texture2D texture)
    {
        playerPhoto.material.mainTexture = texture;
        playerPhoto.gameObject.SetActive(true);
    }

    void Select()
    {
        LevelController.instance.SetLevelInfo(levelName);
        FriendRankController.instance.GetRankByLevel(levelName);
    }
}
