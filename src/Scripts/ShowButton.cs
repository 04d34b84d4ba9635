/*
 * Shows one group of objects and hides the other depending on whether a Facebook session is valid,
 * checked on enable or when Show is called.
 */
using UnityEngine;

public class ShowButton : MonoBehaviour
{
	public GameObject[] o_EnableButton;
	public GameObject[] o_DisableButton;
	
	void OnEnable ()
	{
		Show();
	}
	
	void Show ()
	{
		if (FacebookAndroid.isSessionValid()) {
			foreach (GameObject obj in o_EnableButton) {
				obj.SetActive(true);
			}
			foreach (GameObject obj in o_DisableButton) {
				obj.SetActive(false);
			}
		} else {
			foreach (GameObject obj in o_EnableButton) {
				obj.SetActive(false);
			}
			foreach (GameObject obj in o_DisableButton) {
				obj.SetActive(true);
			}
		}
	}
}
