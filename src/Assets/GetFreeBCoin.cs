/*
 * Sets the coin prompt by whether FBController.fbID is non-empty, shows the Get and Cancel buttons
 * only then, and logs any exception.
 */
using UnityEngine;

public class GetFreeBCoin : MonoBehaviour {
	public GameObject	o_Get;
	public GameObject	o_Cancel;
	public tk2dTextMesh	o_Content;

	// Use this for initialization
	void Start () {
		try {
			if (FBController.fbID != string.Empty) {
				o_Content.text = "Get   the   free   BubbleFishes   coin   from   ad!";
				SetVisable(true);
			}
			else
			{
				o_Content.text = "Please   loggin   Facebook!";
				SetVisable(false);
			}
			o_Content.Commit();
		}
		catch(System.Exception e) {
			Debug.Log(e.ToString());
		}
	}

	void SetVisable(bool b){
		o_Get.SetActive(b);
		o_Cancel.SetActive(b);
	}
}
