/*
 * Tints this object's sprite white when sound effects are on and gray when off, first from the
 * saved "SoundFX" preference, then from AudioManager's SetSoundFX result.
 */
using UnityEngine;

public class SoundFXController : MonoBehaviour
{
    private tk2dSprite sprite;

    private void Start()
    {
        if (!sprite)
        {
            sprite = GetComponent<tk2dSprite>();
        }

        // The default of 1 shows effects as on when no preference has been saved yet.
        sprite.color = PlayerPrefs.GetInt("SoundFX", 1) == 1 ? Color.white : Color.gray;
    }

    private void ChangeSoundFX()
    {
        if (!sprite)
        {
            sprite = GetComponent<tk2dSprite>();
        }

        sprite.color = AudioManager.instance.SetSoundFX() == 1 ? Color.white : Color.gray;
    }
}
