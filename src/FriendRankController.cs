/*
 * Drives the friend leaderboard for one level. It fetches the top scores for the current player
 * and caches the raw reply in a file per level, reading that file instead when the request fails.
 * Process removes, adds and fills the rows under this object by broadcast, and shows the focus-me
 * control only when the player is in the list. Focus scrolls the draggable camera sideways to a
 * row. The static instance is set in Awake, so calls through it need this object to have woken
 * first.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Prime31;
using System.IO;

public class FriendRankController : MonoBehaviour
{
	public static FriendRankController instance;
	public UIDraggableCamera draggbleCamera;
	public UITable table;
	public GameObject focusMe;
	
	public FriendRank rankInfo;
	
	void Awake()
	{
		instance = this;	
	}
	
	public void GetRankByLevel(string level)
	{
		// Takes the second space-separated word as the level, so "Level 12" sends "12". A string
		// with no space throws here.
		StartCoroutine(GetTop5(level.Split(new char[]{' '})[1]));
	}
	
	IEnumerator GetTop5(string level)
	{
		var fbid ="";
		fbid = FBController.fbID;

		// Without a player id nothing is fetched, and the rows stay as they were.
		if(!string.IsNullOrEmpty(fbid))
		{
			WWWForm form = new WWWForm();
			form.AddField("fb_uid",fbid);
			form.AddField("level",level);
	        
			WWW url = new WWW("http://game-server.example/game/readBFishHiFiveScore",form);
			
	        yield return url;
			
			if(string.IsNullOrEmpty(url.error))
			{
				// The cache file is named after the level, for example "12.top", and each
				// successful fetch overwrites it.
				File.WriteAllBytes(Application.persistentDataPath+"/"+level+".top",url.bytes);
				Process(url);
			}
			else
			{
				WWW localUrl = new WWW("file://" + Application.persistentDataPath+"/"+level+".top");
				yield return localUrl;
				if(string.IsNullOrEmpty(localUrl.error))
				{
		        	if(localUrl.isDone)
					{
						Process(localUrl);
					}
				}
			}
		}
	}
	
	void Process(WWW www)
	{
		var fbid = FBController.fbID; 
		try
        {
			
			Dictionary<string,List<string>> dicAll = new Dictionary<string, List<string>>();	
			Dictionary<string,object> dicParse = (Dictionary<string,object>)Json.decode(www.text);
            List<object> dics = (List<object>)dicParse["body"];
			
			// Rows numbered above the new entry count remove themselves before the list is
			// refilled.
			BroadcastMessage("DestroyUnnecessary",dics.Count,SendMessageOptions.DontRequireReceiver);
			bool find = false;
			
			table.Reposition();
			
			foreach(object dicTemp in dics)
			{

				Dictionary<string,object> dic = ((Dictionary<string,object>)dicTemp);
				if(dic["FB_UID"].ToString() == fbid)
				{
					find = true;
				}

				if(!dicAll.ContainsKey(dic["FB_UID"].ToString()))
				{
					dicAll.Add(dic["FB_UID"].ToString(),new List<string>());
				}
				dicAll[dic["FB_UID"].ToString()].Add(dic["SCORE"].ToString());
				dicAll[dic["FB_UID"].ToString()].Add(dic["STARS"].ToString());
				dicAll[dic["FB_UID"].ToString()].Add(dic["UID"].ToString());
				dicAll[dic["FB_UID"].ToString()].Add(dic["POSITION"].ToString());
				dicAll[dic["FB_UID"].ToString()].Add(dic["NAME"].ToString());
				dicAll[dic["FB_UID"].ToString()].Add(dic["PICTURE"].ToString());
				
				
				// Adds at most one row per entry, named with the next number. When entries arrive
				// in position order, the matching row exists before SetInfo is broadcast for that
				// entry.
				int objCount = table.children.Count;
				if(objCount<dics.Count)
				{
					FriendRank objTemp = (FriendRank)GameObject.Instantiate(rankInfo, transform.position, Quaternion.identity);
					objTemp.transform.parent = transform;
					objTemp.name = (objCount + 1).ToString();
					objTemp.GetComponent<UIDragCamera>().draggableCamera = draggbleCamera;
					table.Reposition();
				}
				
				// Sent to all rows; only the row whose name matches POSITION uses it.
				BroadcastMessage("SetInfo",dic,SendMessageOptions.DontRequireReceiver);
				
			}

			if(find)
			{
				focusMe.SetActive(true);
			}
			else
			{
				focusMe.SetActive(false);
			}
			
		}
		catch (System.Exception ex)
		{			
			// A parse or cast failure stops the update partway, leaving the rows as far as it got,
			// and is only logged.
			Debug.Log( ex.ToString() );
		}
	}
	
	void Focus(Vector3 pos)
	{
		// Only the camera's x changes, set to the row's x, so the view slides sideways and keeps
		// its height and depth.
		Vector3 v = draggbleCamera.transform.position;
		v.x = pos.x;
		draggbleCamera.Press(true);
		draggbleCamera.transform.position = v;
		draggbleCamera.Press(false);
	}
}
