/*
 * Shows Facebook dialogs behind a background mask and, when a dialog completes, reports who it
 * went to. Dialog keeps the request's data string and reply flag in fields. The completion handler
 * parses the receiver IDs out of the returned URL and posts them to one of three server endpoints,
 * chosen from that data. A failure only hides the mask.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class FBDialog : MonoBehaviour
{
	public static FBDialog instance;
	public GameObject backgroundMask;

	/// <summary>
	/// Last "data" value passed to Dialog: the first character is a kind flag and the rest is the
	/// gift number; the old value stays if a later call has no data.
	/// </summary>
	string item = string.Empty;
	bool reply = false;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		// listen to the dialog events so we can hide the mask and report the result
		FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedEvent;
		FacebookManager.dialogFailedEvent += dialogFailedEvent;
	}
	
	void OnDisable()
	{
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedEvent;
		FacebookManager.dialogFailedEvent -= dialogFailedEvent;
	}

	public void Dialog(string dialogType, Dictionary<string, string> parameters, bool reply)
	{
		backgroundMask.SetActive(true);
		if(parameters.ContainsKey("data"))
			item = parameters["data"];
		this.reply = reply;
		FacebookAndroid.showDialog(dialogType, parameters);
	}

	void dialogCompletedEvent(string url)
	{
		backgroundMask.SetActive(false);

		//http://...."...?request=XXXXXXXXXXXXXX&to%5B0%5D=XXXXXXXXXXXXXXXXXX,XXXXXXXXXXXXXX
		//get reference string
		int index = url.IndexOf("request=");
		int indexTo = url.IndexOf("to");
		// Without "to" in the URL there are no receivers, so nothing is posted.
		if(indexTo == -1)
			return;
		//save receiver params into a string array
		string[] receiverParams = url.Substring(indexTo, url.IndexOf("request=", indexTo) == -1 ? url.Length - indexTo : index - indexTo).TrimEnd('&').Split('&');

		// E.g. a URL whose first "to" starts "to%5B0%5D=A&to%5B1%5D=B", with no "request=" after
		// it, is cut from there to the end and split into two parameters; the parts after "=" give
		// "A,B".
		string to = string.Empty;
		foreach(string receiver in receiverParams)
			to += receiver.Split('=')[1] + ",";
		to = to.TrimEnd(',');

		WWWForm form = new WWWForm();
		form.AddField("sender_fb_uid", FBController.fbID);
		form.AddField("receiver_fb_uid", to);
		form.AddField("gift_no", item.Substring(1));

		// E.g. data "211001" from AskOxygen gives gift_no "11001" and the ask endpoint; "1" plus a
		// code with reply true gives the reply endpoint, otherwise the send endpoint.
		if(item.Substring(0, 1) == "2")
		{
			WWW asking = new WWW("http://gameserver.example/game/askBFishGiftRequest", form);//send friend message
		}
		else if(reply)
		{
			WWW replying = new WWW("http://gameserver.example/game/replyBFishGiftRequest", form);//record gift request
		}
		else
		{
			WWW sending = new WWW("http://gameserver.example/game/sendBFishGift", form);//send mail
		}
	}

	void dialogFailedEvent(string error)
	{
		backgroundMask.SetActive(false);
	}

	void DeleteCompletionHandler(string error, object result)
	{
	}
}
