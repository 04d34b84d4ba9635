/*
 * Loads which friends have reached which level and keeps one randomly chosen friend id per level
 * in the static list, which GetPictureOfLevel reads. Start fetches from the server, caches the
 * reply in a file, and reads that file when the fetch fails. isDone turns true after a successful
 * parse, or when neither source can be read, so callers can wait on it.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using Prime31;

public class FriendsLevel : MonoBehaviour {

	public static bool isDone = false;
		
	public static Dictionary<string,string> list = null;
		
	IEnumerator Start()
	{
		var id ="";
		id = FBController.fbID;
		
		WWW url = new WWW("http://game-server.example/game/readBFishFriendLevel?fb_uid="+id);
		yield return url;
		
		if(string.IsNullOrEmpty(url.error))
		{
			File.WriteAllBytes(Application.persistentDataPath+"/friendsLevel.fl",url.bytes);
			ParseJson(url.text);
		}
		else
		{
			var localUrl = new WWW("file://" + Application.persistentDataPath+"/friendsLevel.fl");
			yield return localUrl;
			if(string.IsNullOrEmpty(localUrl.error))
			{
				ParseJson(localUrl.text);
			}
			else
			{
				isDone = true;
			}
		}
	}

	
	void ParseJson(string json)
	{
		// Groups friend ids by the level they reached.
		Dictionary<string,List<string>> friendsdic = new Dictionary<string, List<string>>();
		
		
		Dictionary<string,object> dic = (Dictionary<string,object>)Json.decode(json);
		
		foreach(object levels in (List<object>)dic["body"])
		{
			Dictionary<string,object> friendDetail = (Dictionary<string,object>)levels;

			if(!friendsdic.ContainsKey(friendDetail["LEVEL"].ToString()))
			{
				friendsdic.Add(friendDetail["LEVEL"].ToString(),new List<string>());
			}
			friendsdic[friendDetail["LEVEL"].ToString()].Add(friendDetail["FB_UID"].ToString());
			
		}
		
		
		list = new Dictionary<string, string>();
		
		foreach(KeyValuePair<string,List<string>> level in friendsdic)
		{
			// Random.Range with int arguments excludes the upper bound, so for a level with 3
			// friends it picks index 0, 1 or 2.
			list.Add(level.Key,level.Value[Random.Range(0,level.Value.Count)]);
		}
		
		isDone = true;
	}
	
	public static string GetPictureOfLevel(string level)
	{
		// Returns the empty string before loading finishes and for a level no friend has reached.
		if(list != null && list.ContainsKey(level))
		{
			return list[level];
		}
		else
		{
			return string.Empty;
		}
	}
	
}
