/*
 * Singleton popup that sets a failure text and plays its own animation through a PlayAll message.
 */
using UnityEngine;

public class VerifyFail : MonoBehaviour
{
	public tk2dTextMesh text;
	
	public static VerifyFail instance;
	
	void Awake ()
	{
		instance = this;
	}
	
	void Fail (string content)
	{
		text.text = content;
		text.Commit();
		SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
	}
		
}
