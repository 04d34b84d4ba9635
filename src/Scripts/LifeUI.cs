/*
 * Mirrors the life count in a row of icons, refreshing on every setLifeDelegate call.
 */
using UnityEngine;

public class LifeUI : MonoBehaviour {

    public GameObject[] lifes;

    void Start()
    {
        Life.instance.setLifeDelegate += SetLife;
        SetLife(Life.instance.life);

        if (PlayerPrefs.GetInt(FBController.fbID + "FishIncremental", 0) == 1)
        {
            lifes[2].SetActive(true);
        }
    }

    void SetLife(int life)
    {
        int id = 0;
        foreach (GameObject child in lifes)
        {
            // Shows life − 1 icons: with life 3 the first two are active, and once one is hidden
            // id stops rising, so the rest are hidden too.
            if (life - 1 <= id)
            {
                child.SetActive(false);
                continue;
            }

            child.SetActive(true);
            id++;
        }
    }
}
