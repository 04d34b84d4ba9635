/*
 * Handles the Escape key. In QuitGame mode it sends PlayAll to this object when time is not paused
 * and no background overlay is active. In any other mode it loads the previous scene.
 */
using UnityEngine;

public class QuitGame : MonoBehaviour
{
	public GameObject[] backgrounds;
	public string quitState = "QuitGame";
	
	void Start ()
	{
		// Only the QuitGame instance keeps the screen from sleeping.
		if (quitState == "QuitGame") {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (quitState == "QuitGame") {
				if (Time.timeScale != 0) {
					bool show = false;
					foreach (GameObject g in backgrounds) {
						if (g.activeSelf)
							show = true;
					}

					if (show == false)
						SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
				}
			} else {
				// Leaving scene 1 also resets the selected stage to 0.
				if (Application.loadedLevel == 1) {
					StageSelect.stage = 0;
				}
				
				Application.LoadLevel(Application.loadedLevel - 1);
			}
		}
	}
	
	void Quit ()
	{
		Application.Quit();
	}
}
