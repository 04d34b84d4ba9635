/*
 * When no oxygen bottles remain (the default is 5 when unset), this shows an out-of-oxygen message
 * and hides the retry button.
 */
using UnityEngine;

public class RetryOxygenCheck : MonoBehaviour
{
	public tk2dTextMesh outContent;
	public GameObject retryButton;
	
	void Start ()
	{
		if (PlayerPrefs.GetInt("Oxygen", 5) == 0) {
			outContent.text = "Out   of   Oxygen   bottle!";
			outContent.Commit();
			retryButton.SetActive(false);
		}
	}
}
