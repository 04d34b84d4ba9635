/*
 * Holds coroutines that talk to the game server for one level screen. They fetch the target score
 * nearest the player and the player's own entry in the top list, read incoming gifts and gift
 * requests, open a gift, and check an Android purchase. Each one builds a form, waits on the
 * request, then decodes the JSON reply and reads its body, logging parse failures instead of
 * throwing. Level names carry the number as the second space-separated word. The coroutines share
 * no state other than the text fields they write, so they can be started in any order.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Prime31;

public class LevelTargetScore : MonoBehaviour
{
	
	public tk2dTextMesh tkText1;
	public tk2dTextMesh tkText2;
	
	public tk2dTextMesh ttmRootDBFName;
	public tk2dTextMesh ttmRootDBFRank;
	public tk2dTextMesh ttmRootDBFScore;
	

	void Start ()
	{
	}

	void Update ()
	{
		
	}
	


	public IEnumerator GetTargetScore(string level)
	{
		
		WWWForm form = new WWWForm();
		// "Level 7" sends level "7". A name without a space throws here, outside the try block, so
		// that error is not caught in this method.
		form.AddField("level",level.Split(new char[]{' '})[1]);
		form.AddField("fb_uid",FBController.fbID);
		
		
		
		WWW url = new WWW("http://game-server.example/game/readBFishNearScore",form);
		
        yield return url;
		
		try
        {
			Dictionary<string,List<string>> levelsDic = new Dictionary<string, List<string>>();

			Dictionary<string,object> levelTargetDic = (Dictionary<string,object>)Json.decode(url.text);
        	
			foreach(object levels in (List<object>)levelTargetDic["body"])
			{
				Dictionary<string,object> friendDetail = (Dictionary<string,object>)levels;
				// Groups scores by friend id in reply order; only the first score of each friend
				// is used below.
				if(!levelsDic.ContainsKey(friendDetail["FB_UID"].ToString()))
				{
					levelsDic.Add(friendDetail["FB_UID"].ToString(),new List<string>());
				}
				levelsDic[friendDetail["FB_UID"].ToString()].Add(friendDetail["SCORE"].ToString());
				
			}
			
			Dictionary<string,string> list = new Dictionary<string, string>();
			
			foreach(KeyValuePair<string,List<string>> child in levelsDic)
			{
				list.Add(child.Key,child.Value[0]);
			}
			
			// Both labels are overwritten on each pass, so they end up showing the score of the
			// last friend enumerated. With an empty body they keep their old text.
			foreach(KeyValuePair<string,string> child in list)
			{
				tkText1.text = "Target:" + child.Value;				
				tkText1.Commit();
				tkText2.text = "Target:" + child.Value;				
				tkText2.Commit();
			}
			
		}
		catch (System.Exception ex)
		{			
			Debug.Log( ex.ToString() );
		}
      
    }
	
	
	public IEnumerator GetTop5(string level)
	{

		WWWForm form = new WWWForm();
		form.AddField("fb_uid",FBController.fbID);
		form.AddField("level",level.Split(new char[]{' '})[1]);
		
		WWW url = new WWW("http://game-server.example/game/readBFishHiFiveScore",form);
		
        yield return url;
		
		try
        {
			
			Dictionary<string,List<string>> dicAll = new Dictionary<string, List<string>>();	
			Dictionary<string,object> dicParse = (Dictionary<string,object>)Json.decode(url.text);
            List<object> dics = (List<object>)dicParse["body"];
			
			foreach(object dicTemp in dics)
			{
				Dictionary<string,object> dic = ((Dictionary<string,object>)dicTemp);
			
				if(!dicAll.ContainsKey(dic["FB_UID"].ToString()))
				{
					dicAll.Add(dic["FB_UID"].ToString(),new List<string>());
				}
				// Each friend's list holds, in order, score, stars, uid, position, name and
				// picture, so index 4 is the name, 3 the position and 0 the score. A repeated
				// friend id appends another six values after the first six.
				dicAll[dic["FB_UID"].ToString()].Add(dic["SCORE"].ToString());
				dicAll[dic["FB_UID"].ToString()].Add(dic["STARS"].ToString());
				dicAll[dic["FB_UID"].ToString()].Add(dic["UID"].ToString());
				dicAll[dic["FB_UID"].ToString()].Add(dic["POSITION"].ToString());
				dicAll[dic["FB_UID"].ToString()].Add(dic["NAME"].ToString());
				dicAll[dic["FB_UID"].ToString()].Add(dic["PICTURE"].ToString());
				
			}
			
			// If the player is not in the body, this lookup throws KeyNotFoundException and the
			// catch only logs it, leaving the labels unchanged.
			ttmRootDBFName.text = dicAll[FBController.fbID][4];
			ttmRootDBFName.Commit();
			ttmRootDBFRank.text = dicAll[FBController.fbID][3];
			ttmRootDBFRank.Commit();
			ttmRootDBFScore.text = dicAll[FBController.fbID][0];
			ttmRootDBFScore.Commit();

		}
		catch (System.Exception ex)
		{			
			Debug.Log( ex.ToString() );
		}
    }
	
	public IEnumerator GetMessage(string fb_uid)
	{
		// Gifts and gift requests are merged into one map keyed by sender id, with three values
		// per item: gift number, name and picture. A sender who appears in both replies gets at
		// least six values.
		Dictionary<string,List<string>> dicAllMessage = new Dictionary<string, List<string>>();
		WWWForm form = new WWWForm();
		form.AddField("receiver_fb_uid",fb_uid);
		
		WWW urlReadGiftList = new WWW("http://game-server.example/game/readBFishGiftList",form);
		
        yield return urlReadGiftList;
		
		try
        {
			
			Dictionary<string,object> dicParse = (Dictionary<string,object>)Json.decode(urlReadGiftList.text);
            List<object> dics = (List<object>)dicParse["body"];
			
			foreach(object dicTemp in dics)
			{
				Dictionary<string,object> dic = ((Dictionary<string,object>)dicTemp);
			
				if(!dicAllMessage.ContainsKey(dic["SENDER_FB_UID"].ToString()))
				{
					dicAllMessage.Add(dic["SENDER_FB_UID"].ToString(),new List<string>());
				}
				dicAllMessage[dic["SENDER_FB_UID"].ToString()].Add(dic["GIFT_NO"].ToString());
				dicAllMessage[dic["SENDER_FB_UID"].ToString()].Add(dic["NAME"].ToString());
				dicAllMessage[dic["SENDER_FB_UID"].ToString()].Add(dic["PICTURE"].ToString());

			}

		}
		catch (System.Exception ex)
		{			
			Debug.Log( ex.ToString() );
		}
		
		
		// The same form, holding only the receiver id, goes to the request-list endpoint after the
		// gift list has been read.
		urlReadGiftList = new WWW("http://game-server.example/game/listBFishGiftRequest",form);
		yield return urlReadGiftList;
		
		// Each reply has its own try block, so a failed gift list does not stop the request list
		// from being read.
		try
        {
			
			Dictionary<string,object> dicParse = (Dictionary<string,object>)Json.decode(urlReadGiftList.text);
            List<object> dics = (List<object>)dicParse["body"];
			
			foreach(object dicTemp in dics)
			{
				Dictionary<string,object> dic = ((Dictionary<string,object>)dicTemp);
			
				if(!dicAllMessage.ContainsKey(dic["SENDER_FB_UID"].ToString()))
				{
					dicAllMessage.Add(dic["SENDER_FB_UID"].ToString(),new List<string>());
				}
				dicAllMessage[dic["SENDER_FB_UID"].ToString()].Add(dic["GIFT_NO"].ToString());
				dicAllMessage[dic["SENDER_FB_UID"].ToString()].Add(dic["NAME"].ToString());
				dicAllMessage[dic["SENDER_FB_UID"].ToString()].Add(dic["PICTURE"].ToString());

			}

		}
		catch (System.Exception ex)
		{
			
			Debug.Log( ex.ToString() );
		}
		
		
	}
	
	public IEnumerator AcceptGift(string receiver_fb_uid, string sender_fb_uid, string gift_no )
	{
		WWWForm form = new WWWForm();
		// A null argument is left out of the form rather than sent as an empty field.
		if(receiver_fb_uid != null)
		{
			form.AddField("receiver_fb_uid",receiver_fb_uid);
		}
		if(sender_fb_uid != null)
		{
			form.AddField("sender_fb_uid",sender_fb_uid);
		}
		if(gift_no != null)
		{
			form.AddField("gift_no",gift_no);
		}
		
		
		
		WWW urlOpenGift = new WWW("http://game-server.example/game/openBFishGift",form);
		
        yield return urlOpenGift;
		
	}
	
	public IEnumerator VerifyAndroidIAB(string purchaseData,string signature)
	{
		string public_key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		
		WWWForm form = new WWWForm();
		form.AddField("public_key",public_key);
		form.AddField("purchase_data",purchaseData);
		form.AddField("signature",signature);
		WWW url = new WWW("http://game-server.example/game/verifyIabAndroid",form);
		
        yield return url;
		
		try
        {
			Dictionary<string,List<string>> dicAll = new Dictionary<string, List<string>>();	
			Dictionary<string,object> dicParse = (Dictionary<string,object>)Json.decode(url.text);
			object child = null;
			// Reads body and then status from the reply. A missing body leaves child null, the
			// cast gives null, and the next TryGetValue then throws, which the catch logs.
			dicParse.TryGetValue("body",out child);
			((Dictionary<string,object>)child).TryGetValue("status",out child);
			
		}
		catch (System.Exception ex)
		{			
			Debug.Log( ex.ToString() );
		}
	}
}
