/*
 * On click, opens an app-request dialog to send an oxygen bottle to the linked row's friend.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;

public class SendOxygen : MonoBehaviour
{
	public FriendRank info;
	
	void OnClick()
	{
		Dictionary<string,string> dic = new Dictionary<string, string>();
		dic.Add("to",info.id);
		dic.Add("title","Give an oxygen bottle to your friend.");
		dic.Add("message","Here is an oxygen bottle.Good luck!");
		// Split the way FBRequest.SetInfo splits data, this gives type "1" and item "11001".
		dic.Add("data","111001");
		FBDialog.instance.Dialog("apprequests",dic,false);
	}
}
