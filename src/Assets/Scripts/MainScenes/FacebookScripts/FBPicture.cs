/*
 * Supplies profile pictures by ID through a static cache. GetPlayerPicture answers from memory at
 * once when it can. Otherwise a coroutine tries a saved file, then the Graph picture URL, and
 * stores the download both on disk and in the cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class FBPicture : MonoBehaviour {
	public static Dictionary<string, Texture2D> pictureList = new Dictionary<string, Texture2D>();

	static FBPicture _instance = null;
	public static FBPicture instance {
		get{
			if(_instance == null){
				GameObject newObject = new GameObject("FBPicture", typeof(FBPicture));
				_instance = newObject.GetComponent<FBPicture>();
			}	
			return _instance;
		}
	}

	IEnumerator GetPicture(string id, System.Action<Texture2D> onComplete)
	{
		// Tries id.jpg in persistentDataPath first, so a picture downloaded earlier is reused
		// across sessions.
		WWW local = new WWW("file://" + Application.persistentDataPath + "/" + id + ".jpg");
		yield return local;
		if(string.IsNullOrEmpty(local.error) && local.isDone)
		{
			if(!pictureList.ContainsKey(id))
				pictureList.Add(id, local.texture);
			else
				pictureList[id] = local.texture;
			onComplete(local.texture);
			yield break;
		}

		string url = string.Format("http://graph.facebook.com/{0}/picture", id);
		
		WWW www = new WWW(url);
		yield return www;
		if(string.IsNullOrEmpty(www.error) && www.isDone)
		{
			// The file is written only when the id was not already in the cache.
			if(!pictureList.ContainsKey(id))
			{
				pictureList.Add(id, www.texture);
				File.WriteAllBytes(Application.persistentDataPath + "/" + id + ".jpg", www.bytes);
			}
			else
				pictureList[id] = www.texture;

			// If both loads fail, onComplete is never called.
			onComplete(www.texture);
		}
	}

	public void GetPlayerPicture(string id, System.Action<Texture2D> onComplete)
	{
		if(pictureList.ContainsKey(id))
			onComplete(pictureList[id]);
		else
			StartCoroutine(GetPicture(id, onComplete));
	}
}
