/*
 * Drives the level-select panel. A LevelSelect button calls SetLevelInfo, which stores the chosen
 * level name, shows its saved stars and target score, and starts a background request that may
 * raise that target from friends' scores. Pressing the play button spends oxygen through
 * OxygenController and loads the scene named after the level; with no oxygen left it plays the
 * out-of-oxygen feedback instead. NextLevel swaps which level object is active, wrapping to the
 * first after the last. The static instance is assigned in Awake, so other scripts can use it only
 * after this object has awoken.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using WarpSpeed;
using Prime31;

public class LevelController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; LevelSelect.Select reaches this controller through it.
    /// </summary>
    public static LevelController instance;
    public GameObject[] levels;
    public tk2dUIItem button;
    public tk2dTextMesh title;
    public MeshRenderer[] stars;
    public GameObject score;
    public GameObject outOfO2;
    public GameObject playGame;
    /// <summary>
    /// Scene name of the selected level, such as "Level 2-5". Only SetLevelInfo sets it, and it is
    /// used both for PlayerPrefs keys and for Application.LoadLevel.
    /// </summary>
    private string level;
    public bool onPlay = false;

    void Awake()
    {
        instance = this;

        // The button is optional; without it PlayLevel is never wired up and this panel cannot
        // start a level.
        if (button != null)
        {
            button.OnClick += PlayLevel;
        }
    }

    public void NextLevel(string name)
    {
        int id = 0;
        
        // Balls from the current play are destroyed before switching, so none carry over into the
        // next level object.
        Life.instance.ClearBall();

        foreach (GameObject level in levels)
        {
            if (level.name == name)
            {

                level.SetActive(false);
                // Activates the following entry, wrapping to index 0: with 4 levels, finishing the
                // one at index 3 activates index 0. If no name matches, nothing changes.
                levels[(id + 1) >= levels.Length ? 0 : (id + 1)].SetActive(true);
                break;
            }
            id++;
        }
    }

    public void SetLevelInfo(string selected)
    {
        onPlay = true;
        level = selected;
        title.text = level;
        title.Commit();

        int id = 0;
        
        int star = PlayerPrefs.GetInt(level + " Star", 0);
        // Enables the first `star` renderers and hides the rest. With 2 saved stars and 3
        // renderers, id reaches 2 and the third is disabled; id stops rising once hiding begins,
        // so every later renderer is hidden too.
        foreach (MeshRenderer meshRenderer in stars)
        {
            if (star <= id)
            {
                meshRenderer.enabled = false;
                continue;
            }

            meshRenderer.enabled = true;
            id++;
        }

        // Shows the cached target at once; GetTargetScore may replace it when its request
        // finishes.
        int currentScore = PlayerPrefs.GetInt(level + " Target Score", 0);
        foreach (tk2dTextMesh childText in score.GetComponentsInChildren<tk2dTextMesh>())
        {
            childText.text = "Target: " + currentScore.ToString();
            childText.Commit();
        }

        StartCoroutine(GetTargetScore());

        // Asks every component on this object and its children to run UpdateConsumeItem, if they
        // have one.
        BroadcastMessage("UpdateConsumeItem", SendMessageOptions.DontRequireReceiver);
    }

    void PlayLevel()
    {
        // Starting needs oxygen above zero. The play animation is sent before oxygen is consumed,
        // and the scene load is deferred by a frame.
        if (OxygenController.instance.GetOxygen() > 0)
        {
            playGame.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
            OxygenController.instance.ConsumeOxygen();
            StartCoroutine(StartPlayLevel());
        }
        else
        {
            outOfO2.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
        }
    }

    IEnumerator StartPlayLevel()
    {
        // Waits one frame, then loads the scene named by the selected level string.
        yield return null;
        Application.LoadLevel(level);
    }

    IEnumerator GetTargetScore()
    {
        string fbid = FBController.fbID;
        // Without a stored id no request is made, and the cached target stays on screen.
        if (!string.IsNullOrEmpty(fbid))
        {
            WWWForm form = new WWWForm();
            form.AddField("fb_uid", fbid);
            // Sends only the part after the first space, e.g. "2-5" for "Level 2-5".
            form.AddField("level", level.Split(' ')[1]);

            WWW url = new WWW("http://www.game-scores.example/game/readBFishNearScore", form);
            yield return url;

            if (string.IsNullOrEmpty(url.error))
            {
                try
                {
                    Dictionary<string, List<string>> levelsDic = new Dictionary<string, List<string>>();
                    Dictionary<string, object> levelTargetDic = (Dictionary<string, object>)Json.decode(url.text);


                    // Groups every returned SCORE under its FB_UID, in arrival order.
                    foreach (object fishes in (List<object>)levelTargetDic["body"])
                    {
                        Dictionary<string, object> friendDetail = (Dictionary<string, object>)fishes;

                        if (!levelsDic.ContainsKey(friendDetail["FB_UID"].ToString()))
                        {
                            levelsDic.Add(friendDetail["FB_UID"].ToString(), new List<string>());
                        }

                        levelsDic[friendDetail["FB_UID"].ToString()].Add(friendDetail["SCORE"].ToString());
                    }

                    Dictionary<string, string> list = new Dictionary<string, string>();
                    foreach (KeyValuePair<string, List<string>> child in levelsDic)
                    {
                        // Keeps only the first score received for each id.
                        list.Add(child.Key, child.Value[0]);
                    }

                    int currentScore = PlayerPrefs.GetInt(level + " Target Score", 0);
                    if (list.Count > 0)
                    {
                        foreach (KeyValuePair<string, string> child in list)
                        {
                            int value = System.Convert.ToInt32(child.Value);
                            // The target only ever rises. With a cached 300 and friend scores 250
                            // and 480, it becomes 480 and is saved.
                            if (value > currentScore)
                            {
                                currentScore = value;
                                PlayerPrefs.SetInt(level + " Target Score", currentScore);
                            }
                        }
                    }

                    foreach (tk2dTextMesh childText in score.GetComponentsInChildren<tk2dTextMesh>())
                    {
                        childText.text = "Target: " + currentScore.ToString();
                        childText.Commit();
                    }
                } catch (Exception e)
                {
                    Debug.Log(e.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Clears the onPlay flag that SetLevelInfo sets.
    /// </summary>
    void ClosePlay()
    {
        onPlay = false;
    }
}
