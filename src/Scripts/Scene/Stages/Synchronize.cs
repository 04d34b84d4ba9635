/*
 * Keeps a player's level scores, owned items, achievements and like status in step with a remote
 * game server, keyed by the id held in FBController.fbID. SyncAll finds or creates one persistent
 * "Synchronize" object and sends it four messages by name: SyncLevel, SyncItem, SyncAchievement
 * and SyncOther. Each of these does a read request, merges the reply into PlayerPrefs, and then
 * posts local values back where they are ahead of the server. The static SetScore and
 * SetAchievement post a single value at once. Every request is skipped when the id is null or
 * empty.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class Synchronize : MonoBehaviour
{
    /// <summary>
    /// Signature for listeners told whether the member-info reply marked the page as liked.
    /// </summary>
    public delegate void LikeDelegate(bool like);
    /// <summary>
    /// Raised only by SyncOther, after a reply that parsed without an exception. Because the event
    /// is static, handlers stay attached across scenes until they remove themselves.
    /// </summary>
    public static event LikeDelegate LikeDelegateHandler;

    /// <summary>
    /// Caches the GameObject that SyncAll sends its messages to. Unity's null check also reports a
    /// destroyed object as null, so after one is destroyed SyncAll looks it up or builds it again.
    /// </summary>
    public static GameObject instance = null;

    /// <summary>
    /// Posts one level's stars and score to the score-writing endpoint, with the level string sent
    /// exactly as given. The WWW object starts the request as soon as it is built and is never
    /// awaited, so the reply and any error are ignored.
    /// </summary>
    public static void SetScore(string level, int star, int score)
    {
        WWWForm form = new WWWForm();
        string fbid = FBController.fbID;
        if (!string.IsNullOrEmpty(fbid))
        {
            form.AddField("fb_uid", fbid);
            form.AddField("level", level);
            form.AddField("stars", star);
            form.AddField("score", score);
            WWW url = new WWW("http://www.score-server.example/game/writeBFishScore", form);
        }
    }
    /// <summary>
    /// Posts an achievement as a page address built from the shared prefix, the achievement name
    /// and ".html". SyncAchievement uses the same format for its PlayerPrefs keys and uploads, so
    /// the two stay compatible.
    /// </summary>
    public static void SetAchievement(string achievement)
    {
        WWWForm form = new WWWForm();
        string fbid = FBController.fbID;
        if (!string.IsNullOrEmpty(fbid))
        {
            form.AddField("fb_uid", fbid);
            form.AddField("key_url", "http://www.score-server.example/StaticHtml/bfish_shop/" + achievement + ".html");
            WWW url = new WWW("http://www.score-server.example/game/createBFishAchieveLog", form);
        }
    }

    /// <summary>
    /// Expects level in the form "Level X": the text after the first space is the level id, and "0"
    /// means every level. The method sends the id, waits for the reply, and groups the returned
    /// rows by level. For each level it keeps the higher score on both sides and never lowers the
    /// local star count.
    /// </summary>
    IEnumerator SyncLevel(string level)
    {
        WWWForm form = new WWWForm();
        string fbid = FBController.fbID;
        if (!string.IsNullOrEmpty(fbid))
        {
            form.AddField("fb_uid", fbid);
            // Split(' ')[1] throws when there is no space. Examples: "Level 2-3" sends "2-3", and
            // "Level 0" sends "0".
            form.AddField("level", level.Split(' ')[1]);
            WWW url = new WWW("http://www.score-server.example/game/readBFishScore", form);
            // The coroutine pauses here until the read completes. The method only continues to
            // merge when url.error is empty.
            yield return url;
            if (string.IsNullOrEmpty(url.error))
            {
                try
                {
                    // Maps each level id to a list of strings: SCORE is added first, then STARS.
                    // Example: a row {LEVEL "1-2", SCORE 900, STARS 2} becomes "1-2" → ["900",
                    // "2"].
                    Dictionary<string, List<string>> dicAll = new Dictionary<string, List<string>>();
                    Dictionary<string, object> dicParse = Json.decode(url.text) as Dictionary<string, object>;
                    foreach (Dictionary<string, object> dic in (List<object>)dicParse["body"])
                    {
                        // When the reply has two rows for the same level, the second pair is
                        // appended after the first, and only indexes 0 and 1 are read later. The
                        // first row therefore decides.
                        if (!dicAll.ContainsKey(dic["LEVEL"].ToString()))
                            dicAll.Add(dic["LEVEL"].ToString(), new List<string>());
                        dicAll[dic["LEVEL"].ToString()].Add(dic["SCORE"].ToString());
                        dicAll[dic["LEVEL"].ToString()].Add(dic["STARS"].ToString());
                    }
                    // Full sweep used by SyncAll. It checks chapters 1 to 5 and stages 1 to 15, so
                    // 75 level ids from "1-1" to "5-15".
                    if (level.Split(' ')[1].Equals("0"))
                    {
                        string strLevel = string.Empty;
                        for (int i = 1; i < 6; i++)
                        {
                            for (int j = 1; j < 16; j++)
                            {
                                strLevel = Convert.ToString(i) + "-" + Convert.ToString(j);
                                if (dicAll.ContainsKey(strLevel))
                                {
                                    // Local score strictly higher than the server's: the local
                                    // score is uploaded. Equal scores take the else branch
                                    // instead.
                                    if (PlayerPrefs.GetInt("Level " + strLevel + " Score", 0) > Convert.ToInt32(dicAll[strLevel][0]))
                                    {
                                        WWWForm setForm = new WWWForm();
                                        setForm.AddField("fb_uid", fbid);
                                        setForm.AddField("level", strLevel);
                                        // The upload sends the larger of the local and server star
                                        // counts. Example: local 3 stars and server 2 sends 3;
                                        // local 1 and server 2 sends 2.
                                        if (PlayerPrefs.GetInt("Level " + strLevel + " Star", 0) > Convert.ToInt16(dicAll[strLevel][1]))
                                        {
                                            setForm.AddField("stars", PlayerPrefs.GetInt("Level " + strLevel + " Star", 0));
                                        }
                                        else
                                            setForm.AddField("stars", Convert.ToInt16(dicAll[strLevel][1]));
                                        setForm.AddField("score", PlayerPrefs.GetInt("Level " + strLevel + " Score", 0));
                                        // Fire-and-forget upload; nothing waits for it or checks
                                        // its reply.
                                        WWW setUrl = new WWW("http://www.score-server.example/game/writeBFishScore", setForm);
                                    }
                                    else
                                    {
                                        // Server score is at least the local one, so the local
                                        // score is overwritten with the server value. Stars are
                                        // only raised. Example: local 2 stars and server 3 sets 3;
                                        // local 3 and server 1 keeps 3.
                                        PlayerPrefs.SetInt("Level " + strLevel + " Score", Convert.ToInt32(dicAll[strLevel][0]));
                                        if (Convert.ToInt16(dicAll[strLevel][1]) > PlayerPrefs.GetInt("Level " + strLevel + " Star", 0))
                                        {
                                            PlayerPrefs.SetInt("Level " + strLevel + " Star", Convert.ToInt16(dicAll[strLevel][1]));
                                        }
                                    }
                                }
                                else if (PlayerPrefs.GetInt("Level " + strLevel + " Score", 0) > 0)
                                {
                                    // The level is missing on the server, so the local score and
                                    // stars are uploaded, but only when the local score is above
                                    // 0. A level never played (default 0) is not sent.
                                    WWWForm setForm = new WWWForm();
                                    setForm.AddField("fb_uid", fbid);
                                    setForm.AddField("level", strLevel);
                                    setForm.AddField("stars", PlayerPrefs.GetInt("Level " + strLevel + " Star", 0));
                                    setForm.AddField("score", PlayerPrefs.GetInt("Level " + strLevel + " Score", 0));
                                    WWW setUrl = new WWW("http://www.score-server.example/game/writeBFishScore", setForm);
                                }
                            }
                        }
                    }
                    else if (dicAll.ContainsKey(level.Split(' ')[1]))
                    {
                        // Single-level path. It uses the same rules as the sweep: upload when the
                        // local score is higher, otherwise adopt the server score and raise the
                        // stars.
                        if (PlayerPrefs.GetInt("Level " + level.Split(' ')[1] + " Score", 0) > Convert.ToInt32(dicAll[level.Split(' ')[1]][0]))
                        {
                            WWWForm setForm = new WWWForm();
                            setForm.AddField("fb_uid", fbid);
                            setForm.AddField("level", level.Split(' ')[1]);
                            setForm.AddField("score", PlayerPrefs.GetInt("Level " + level.Split(' ')[1] + " Score", 0));
                            if (PlayerPrefs.GetInt("Level " + level.Split(' ')[1] + " Star", 0) > Convert.ToInt16(dicAll[level.Split(' ')[1]][1]))
                            {
                                setForm.AddField("stars", PlayerPrefs.GetInt("Level " + level.Split(' ')[1] + " Star", 0));
                            }
                            else
                            {
                                setForm.AddField("stars", Convert.ToInt16(dicAll[level.Split(' ')[1]][1]));
                            }
                            WWW setUrl = new WWW("http://www.score-server.example/game/writeBFishScore", setForm);

                        }
                        else
                        {
                            PlayerPrefs.SetInt("Level " + level.Split(' ')[1] + " Score", Convert.ToInt32(dicAll[level.Split(' ')[1]][0]));
                            if (Convert.ToInt16(dicAll[level.Split(' ')[1]][1]) > PlayerPrefs.GetInt("Level " + level.Split(' ')[1] + " Star", 0))
                            {
                                PlayerPrefs.SetInt("Level " + level.Split(' ')[1] + " Star", Convert.ToInt16(dicAll[level.Split(' ')[1]][1]));
                            }
                        }
                    }
                    else if (PlayerPrefs.GetInt("Level " + level.Split(' ')[1] + " Score", 0) > 0)
                    {
                        // Single level missing on the server and played locally: the local values
                        // are uploaded.
                        WWWForm setForm = new WWWForm();
                        setForm.AddField("fb_uid", fbid);
                        setForm.AddField("level", level.Split(' ')[1]);
                        setForm.AddField("stars", PlayerPrefs.GetInt("Level " + level.Split(' ')[1] + " Star", 0));
                        setForm.AddField("score", PlayerPrefs.GetInt("Level " + level.Split(' ')[1] + " Score", 0));
                        WWW setUrl = new WWW("http://www.score-server.example/game/writeBFishScore", setForm);
                    }
                }
                catch (Exception ex)
                {
                    // Missing keys, a null or non-list "body", or non-numeric values are caught
                    // here and logged. Levels already merged before the throw keep their new
                    // PlayerPrefs values.
                    Debug.Log(ex.ToString());
                }
            }
        }
    }
    /// <summary>
    /// Reads the player's item records. Three item codes store a count under fbid plus "Pearl",
    /// "Chest" or "Ring", and three others set a per-user flag to 1. Afterwards every flag that is
    /// 1 locally is posted back. That upload runs even when the read failed or threw.
    /// </summary>
    IEnumerator SyncItem()
    {
        string fbid = FBController.fbID;
        if (!string.IsNullOrEmpty(fbid))
        {
            WWW url = new WWW("http://www.score-server.example/game/readBFishItemRecord?fb_uid=" + fbid);
            yield return url;
            if (string.IsNullOrEmpty(url.error))
            {
                try
                {
                    Dictionary<string, List<string>> dicAll = new Dictionary<string, List<string>>();
                    Dictionary<string, object> dicParse = Json.decode(url.text) as Dictionary<string, object>;
                    // Each row must be a dictionary. Rows without ITEM_NO, and codes that have no
                    // case, are skipped.
                    foreach (Dictionary<string, object> dic in (List<object>)dicParse["body"])
                    {
                        if (dic.ContainsKey("ITEM_NO"))
                        {
                            // Counts are replaced by the server value, not added to the local one.
                            switch (dic["ITEM_NO"].ToString())
                            {
                                case "22001":
                                    PlayerPrefs.SetInt(fbid + "Pearl", Convert.ToInt32(dic["COUNT"]));
                                    break;
                                case "22002":
                                    PlayerPrefs.SetInt(fbid + "Chest", Convert.ToInt32(dic["COUNT"]));
                                    break;
                                case "22003":
                                    PlayerPrefs.SetInt(fbid + "Ring", Convert.ToInt32(dic["COUNT"]));
                                    break;
                                case "31001":
                                    // Flags are only ever set to 1 here. When
                                    // OxygenController.instance exists it is told to apply the
                                    // change straight away; otherwise the stored flag is all that
                                    // changes.
                                    PlayerPrefs.SetInt(fbid + "OxygenBottleMax", 1);
                                    if (OxygenController.instance != null)
                                        OxygenController.instance.SetOxygenBottleMax();
                                    break;
                                case "31002":
                                    PlayerPrefs.SetInt(fbid + "OxygenSupplement", 1);
                                    if (OxygenController.instance != null)
                                        OxygenController.instance.SetOxygenSupplement();
                                    break;
                                case "31003":
                                    PlayerPrefs.SetInt(fbid + "FishIncremental", 1);
                                    break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.ToString());
                }
            }
            // Posts each flag that is set, whether it came from this reply or was set locally
            // before. A flag already on the server is posted again.
            if (PlayerPrefs.GetInt(fbid + "OxygenBottleMax", 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("item_no", "31001");
                WWW www = new WWW("http://www.score-server.example/game/writeBFishItemRecord", form);
            }
            if (PlayerPrefs.GetInt(fbid + "OxygenSupplement", 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("item_no", "31002");
                WWW www = new WWW("http://www.score-server.example/game/writeBFishItemRecord", form);
            }
            if (PlayerPrefs.GetInt(fbid + "FishIncremental", 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("item_no", "31003");
                WWW www = new WWW("http://www.score-server.example/game/writeBFishItemRecord", form);
            }
        }
    }
    /// <summary>
    /// Marks each KEY_URL in the server's achievement log as earned, using the full page address as
    /// the PlayerPrefs key with value 1. It then posts each of the 14 known achievement addresses
    /// that is set locally, even when the read failed.
    /// </summary>
    IEnumerator SyncAchievement()
    {
        string fbid = FBController.fbID;
        if (!string.IsNullOrEmpty(fbid))
        {
            WWW url = new WWW("http://www.score-server.example/game/readBFishAchieveLog?fb_uid=" + fbid);
            yield return url;
            if (string.IsNullOrEmpty(url.error))
            {
                try
                {
                    Dictionary<string, List<string>> dicAll = new Dictionary<string, List<string>>();
                    Dictionary<string, object> dicParse = Json.decode(url.text) as Dictionary<string, object>;
                    foreach (Dictionary<string, object> dic in (List<object>)dicParse["body"])
                    {
                        if (dic.ContainsKey("KEY_URL"))
                        {
                            // The key is whatever string the server returned. Only addresses that
                            // match the 14 listed below are uploaded again later.
                            PlayerPrefs.SetInt(dic["KEY_URL"].ToString(), 1);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.ToString());
                }
            }
            // Same prefix that SetAchievement uses, so "combo_5" becomes this prefix plus
            // "combo_5.html".
            string baseURL = "http://www.score-server.example/StaticHtml/bfish_shop/";
            string achievementURL = string.Empty;

            // Each block below follows one pattern: build the address, read its flag (default 0),
            // and post it to the achievement-log endpoint when the flag is 1.
            achievementURL = baseURL + "out_fish-1.html";
            if (PlayerPrefs.GetInt(achievementURL, 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("key_url", achievementURL);
                WWW www = new WWW("http://www.score-server.example/game/createBFishAchieveLog", form);
            }

            achievementURL = baseURL + "out_fish-3.html";
            if (PlayerPrefs.GetInt(achievementURL, 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("key_url", achievementURL);
                WWW www = new WWW("http://www.score-server.example/game/createBFishAchieveLog", form);
            }

            achievementURL = baseURL + "out_fish-10.html";
            if (PlayerPrefs.GetInt(achievementURL, 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("key_url", achievementURL);
                WWW www = new WWW("http://www.score-server.example/game/createBFishAchieveLog", form);
            }

            achievementURL = baseURL + "out_fish-12.html";
            if (PlayerPrefs.GetInt(achievementURL, 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("key_url", achievementURL);
                WWW www = new WWW("http://www.score-server.example/game/createBFishAchieveLog", form);
            }

            achievementURL = baseURL + "unlock_2-1.html";
            if (PlayerPrefs.GetInt(achievementURL, 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("key_url", achievementURL);
                WWW www = new WWW("http://www.score-server.example/game/createBFishAchieveLog", form);
            }

            achievementURL = baseURL + "unlock_3-1.html";
            if (PlayerPrefs.GetInt(achievementURL, 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("key_url", achievementURL);
                WWW www = new WWW("http://www.score-server.example/game/createBFishAchieveLog", form);
            }

            achievementURL = baseURL + "unlock_4-1.html";
            if (PlayerPrefs.GetInt(achievementURL, 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("key_url", achievementURL);
                WWW www = new WWW("http://www.score-server.example/game/createBFishAchieveLog", form);
            }

            achievementURL = baseURL + "combo_5.html";
            if (PlayerPrefs.GetInt(achievementURL, 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("key_url", achievementURL);
                WWW www = new WWW("http://www.score-server.example/game/createBFishAchieveLog", form);
            }

            achievementURL = baseURL + "combo_10.html";
            if (PlayerPrefs.GetInt(achievementURL, 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("key_url", achievementURL);
                WWW www = new WWW("http://www.score-server.example/game/createBFishAchieveLog", form);
            }

            achievementURL = baseURL + "combo_15.html";
            if (PlayerPrefs.GetInt(achievementURL, 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("key_url", achievementURL);
                WWW www = new WWW("http://www.score-server.example/game/createBFishAchieveLog", form);
            }

            achievementURL = baseURL + "combo_20.html";
            if (PlayerPrefs.GetInt(achievementURL, 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("key_url", achievementURL);
                WWW www = new WWW("http://www.score-server.example/game/createBFishAchieveLog", form);
            }

            achievementURL = baseURL + "fish_one.html";
            if (PlayerPrefs.GetInt(achievementURL, 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("key_url", achievementURL);
                WWW www = new WWW("http://www.score-server.example/game/createBFishAchieveLog", form);
            }

            achievementURL = baseURL + "fish_all.html";
            if (PlayerPrefs.GetInt(achievementURL, 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("key_url", achievementURL);
                WWW www = new WWW("http://www.score-server.example/game/createBFishAchieveLog", form);
            }

            achievementURL = baseURL + "use_item.html";
            if (PlayerPrefs.GetInt(achievementURL, 0) == 1)
            {
                WWWForm form = new WWWForm();
                form.AddField("fb_uid", fbid);
                form.AddField("key_url", achievementURL);
                WWW www = new WWW("http://www.score-server.example/game/createBFishAchieveLog", form);
            }
        }
    }
    /// <summary>
    /// Reads member info and decides whether the page is liked. After a reply that parsed without
    /// an exception, listeners always get true or false; a failed request raises nothing.
    /// </summary>
    IEnumerator SyncOther()
    {
        string fbid = FBController.fbID;
        if (!string.IsNullOrEmpty(fbid))
        {
            WWW url = new WWW("http://www.score-server.example/game/readBFishMemberInfo?fb_uid=" + fbid);
            yield return url;
            if (string.IsNullOrEmpty(url.error))
            {
                try
                {
                    Dictionary<string, List<string>> dicAll = new Dictionary<string, List<string>>();
                    Dictionary<string, object> dicParse = Json.decode(url.text) as Dictionary<string, object>;
                    bool like = false;
                    // like becomes true when any row has PAGE_LIKED equal to "1". An empty body
                    // leaves it false.
                    foreach (Dictionary<string, object> dic in (List<object>)dicParse["body"])
                    {
                        if (dic.ContainsKey("PAGE_LIKED") && dic["PAGE_LIKED"].ToString() == "1")
                        {
                            like = true;
                        }
                    }
                    // Only a positive result is stored: FBLike is set to 1 but never cleared.
                    if (like)
                    {
                        PlayerPrefs.SetInt("FBLike", 1);
                        if (LikeDelegateHandler != null)
                            LikeDelegateHandler(true);
                    }
                    else
                    {
                        // Listeners hear false, while an FBLike value stored earlier is left as it
                        // is.
                        if (LikeDelegateHandler != null)
                            LikeDelegateHandler(false);
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Entry point that starts all four syncs. The Sync methods are private and are reached only by
    /// name through SendMessage; DontRequireReceiver suppresses the error when no component has a
    /// method of that name.
    /// </summary>
    public static void SyncAll()
    {
        // Reuses a scene object named "Synchronize" when one exists. Only an object created here
        // is marked DontDestroyOnLoad.
        if (instance == null)
        {
            instance = GameObject.Find("Synchronize");
            if (instance == null)
            {
                instance = new GameObject("Synchronize", typeof(Synchronize));
                // Keeps the created object alive across scene loads, so later calls reuse it
                // through the static field.
                GameObject.DontDestroyOnLoad(instance);
            }
        }
        // "Level 0" selects the full 75-level sweep in SyncLevel.
        instance.SendMessage("SyncLevel", "Level 0", SendMessageOptions.DontRequireReceiver);
        instance.SendMessage("SyncItem", SendMessageOptions.DontRequireReceiver);
        instance.SendMessage("SyncAchievement", SendMessageOptions.DontRequireReceiver);
        instance.SendMessage("SyncOther", SendMessageOptions.DontRequireReceiver);
        // Set as soon as the messages are sent, before any reply arrives.
        PlayerPrefs.SetInt("Initial", 1);
    }
}
