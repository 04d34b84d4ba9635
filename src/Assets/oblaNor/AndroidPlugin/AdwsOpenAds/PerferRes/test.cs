/*
 * Shows a button that, when clicked, gets the current Android activity from UnityPlayer and calls
 * Open on a Java Ad object built with that activity.
 */
using UnityEngine;

public class test : MonoBehaviour
{
	
	
	void OnGUI(){
		if (GUI.Button(new Rect(20,40,200,200), "show AlertDialog")) {
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
				using (AndroidJavaObject jo = new AndroidJavaObject ("com.welrizo.adways.Ad", activity)) {
					if (jo == null)
						Debug.Log ("is null");
					else
						jo.Call ("Open","YOUR_ADWAYS_APP_ID");
				}		   
		  }
	   }
	}
}
