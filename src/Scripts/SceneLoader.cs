/*
 * Loads a scene set in the inspector, plain or additive, sync or async. The name "this" reloads
 * the current scene and costs one oxygen bottle.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
	public string sceneName;
	public bool async;
	public bool additive;
	
	void LoadScene ()
	{
		if (sceneName == "this") {
			int previousOxygen = PlayerPrefs.GetInt("Oxygen", 5);
			
			// One bottle is spent, capped at 10 with the bottle-max item or 6 without, e.g. 5
			// becomes 4 and 0 stays 0.
			int oxygen = Mathf.Clamp((previousOxygen - 1),
									 0,
									 PlayerPrefs.GetInt(FBController.fbID + "OxygenBottleMax", 0) == 1 ?
									 10 : 6);
			
			PlayerPrefs.SetInt("Oxygen", oxygen);
			
			sceneName = Application.loadedLevelName;
		}
		
		// Time scale carries across scene loads, so a paused game is resumed here.
		Time.timeScale = 1;
		
		if (additive) {
			if (async) {
				Application.LoadLevelAdditiveAsync (sceneName);
			} else {
				Application.LoadLevelAdditive (sceneName);
			}
		} else {
			if (async) {
				Application.LoadLevelAsync (sceneName);
			} else {
				Application.LoadLevel (sceneName);
			}
		}
	}
}
