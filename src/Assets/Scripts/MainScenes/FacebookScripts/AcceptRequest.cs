/*
 * Collects pending incoming friend requests, grouped by gift code, and settles all of them on a
 * click. Requests still to be answered go in acceptRequestList and gifts to claim go in
 * takeGiftList. Each list maps a gift code to request IDs, and each ID is paired with the friend's
 * ID. OnClick first runs AcceptGift, which claims every gift at once, then starts SendRequest,
 * which opens one request dialog per gift code and waits for a dialog event before moving on. For
 * each code handled, the matching table rows are told to remove themselves and the Facebook
 * requests are deleted in a batch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class AcceptRequest : MonoBehaviour
{
	/// <summary>
	/// Set before each dialog and cleared by either dialog event; WaitForDialogConfirm polls it.
	/// </summary>
	bool waitForDialogConfirm = false;
	/// <summary>
	/// Set only by a failed dialog, and it stops SendRequest from handling later gift codes.
	/// </summary>
	bool dialogFail = false;
	public GameObject requestTable;
	public static AcceptRequest instance;
	/// <summary>
	/// Gift code -&gt; (request ID -&gt; sender ID) for requests awaiting a reply; takeGiftList has
	/// the same shape for gifts to claim.
	/// </summary>
	Dictionary<string, Dictionary<string, string>> acceptRequestList = new Dictionary<string, Dictionary<string, string>>();
	Dictionary<string, Dictionary<string, string>> takeGiftList = new Dictionary<string, Dictionary<string, string>>();
	/// <summary>
	/// Comma-joined request IDs of the gift code being handled, rebuilt for each code.
	/// </summary>
	string acceptRequestIDs = string.Empty;
	string takeGiftRequestIDs = string.Empty;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		// listen to the dialog events so we know when the dialog is closed
		FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedEvent;
		FacebookManager.dialogFailedEvent += dialogFailedEvent;
	}

	void OnDisable()
	{
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedEvent;
		FacebookManager.dialogFailedEvent -= dialogFailedEvent;
	}

	/// <summary>
	/// A request ID already listed under the item is ignored, so the first receiver stored for it
	/// is kept.
	/// </summary>
	public void SetAcceptRequest(string item, string requestID, string receiver)
	{
		if(!acceptRequestList.ContainsKey(item))
			acceptRequestList.Add(item, new Dictionary<string, string>());

		if(!acceptRequestList[item].ContainsKey(requestID))
			acceptRequestList[item].Add(requestID, receiver);
	}

	/// <summary>
	/// Removing the last request of an item also drops the item key, so no item maps to an empty
	/// set; an unknown item is a no-op.
	/// </summary>
	public void RemoveAcceptRequest(string item, string requestID)
	{
		if(acceptRequestList.ContainsKey(item))
		{
			acceptRequestList[item].Remove(requestID);
			if(acceptRequestList[item].Count == 0)
				acceptRequestList.Remove(item);
		}
	}

	public void SetTakeGift(string item, string requestID, string receiver)
	{
		if(!takeGiftList.ContainsKey(item))
			takeGiftList.Add(item, new Dictionary<string, string>());
		
		if(!takeGiftList[item].ContainsKey(requestID))
			takeGiftList[item].Add(requestID, receiver);
	}

	public void RemoveTakeGift(string item, string requestID)
	{
		if(takeGiftList.ContainsKey(item))
		{
			takeGiftList[item].Remove(requestID);
			if(takeGiftList[item].Count == 0)
				takeGiftList.Remove(item);
		}
	}

	/// <summary>
	/// Claims every pending gift. For each gift code it deletes the requests, reports the senders
	/// to the server and adds one of that item to local stock.
	/// </summary>
	void AcceptGift()
	{
		// Iterates a copy of the outer dictionary so the field can change during the loop; the
		// inner dictionaries are the same objects, not copies.
		Dictionary<string, Dictionary<string, string>> tempTakeGiftList = new Dictionary<string, Dictionary<string, string>>(takeGiftList);

		foreach(KeyValuePair<string, Dictionary<string, string>> requests in tempTakeGiftList)
		{
			List<FacebookBatchRequest> batchList = new List<FacebookBatchRequest>();
			string receivers = string.Empty;
			takeGiftRequestIDs = string.Empty;
			// E.g. requests r1->a and r2->b give receivers "a,b" and IDs "r1,r2" once the trailing
			// commas are trimmed.
			foreach(KeyValuePair<string, string> receiver in requests.Value)
			{
				receivers += receiver.Value + ",";
				takeGiftRequestIDs += receiver.Key + ",";
				batchList.Add(new FacebookBatchRequest(receiver.Key, "DELETE"));
			}
			receivers = receivers.TrimEnd(',');
			takeGiftRequestIDs = takeGiftRequestIDs.TrimEnd(',');

			WWWForm form = new WWWForm();
			form.AddField("sender_fb_uid", receivers);
			form.AddField("receiver_fb_uid", FBController.fbID);
			form.AddField("gift_no", requests.Key);
			WWW www = new WWW("http://gameserver.example/game/openBFishGift", form);//send mail

			Facebook.instance.graphRequestBatch(batchList, null);

			// One unit is added per gift code, however many friends sent it.
			switch(requests.Key)
			{
			case "11001": //oxygen
				OxygenController.instance.AddOxygen(1);
				break;
			case "21001": //Morayman Time
				PlayerPrefs.SetInt("MorayTimeQuantity", PlayerPrefs.GetInt("MorayTimeQuantity", 0) + 1);
				break;
			case "21002": //Play It Off
				PlayerPrefs.SetInt("PlayOffQuantity", PlayerPrefs.GetInt("PlayOffQuantity", 0) + 1);
				break;
			case "21003": //Combo Smash
				PlayerPrefs.SetInt("ComboSmashQuantity", PlayerPrefs.GetInt("ComboSmashQuantity", 0) + 1);
				break;
			case "22001": //Pearl
				// Pearl, Chest and Ring counts are keyed by the player's Facebook ID, so each
				// account keeps its own count; the server record is sent only when that ID is
				// known.
				PlayerPrefs.SetInt(FBController.fbID + "Pearl", PlayerPrefs.GetInt(FBController.fbID + "Pearl", 0) + 1);

				if(!System.String.IsNullOrEmpty(FBController.fbID))
				{
					form = new WWWForm();
					form.AddField("fb_uid", FBController.fbID);
					form.AddField("item_no", "22001");
					WWW recordItem = new WWW("http://gameserver.example/game/writeBFishItemRecord", form);
				}
				break;
			case "22002": //Chest
				PlayerPrefs.SetInt(FBController.fbID + "Chest", PlayerPrefs.GetInt(FBController.fbID + "Chest", 0) + 1);
				
				if(!System.String.IsNullOrEmpty(FBController.fbID))
				{
					form = new WWWForm();
					form.AddField("fb_uid", FBController.fbID);
					form.AddField("item_no", "22002");
					WWW recordItem = new WWW("http://gameserver.example/game/writeBFishItemRecord", form);
				}
				break;
			case "22003": //Ring
				PlayerPrefs.SetInt(FBController.fbID + "Ring", PlayerPrefs.GetInt(FBController.fbID + "Ring", 0) + 1);
				
				if(!System.String.IsNullOrEmpty(FBController.fbID))
				{
					form = new WWWForm();
					form.AddField("fb_uid", FBController.fbID);
					form.AddField("item_no", "22003");
					WWW recordItem = new WWW("http://gameserver.example/game/writeBFishItemRecord", form);
				}
				break;
			}

			// Rows under the table that handle DestroyFinishRequest get the comma-joined IDs; with
			// DontRequireReceiver nothing fails if no row answers.
			requestTable.BroadcastMessage("DestroyFinishRequest", takeGiftRequestIDs, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Coroutine that answers each gift code with one apprequests dialog to all of its senders, one
	/// dialog at a time.
	/// </summary>
	IEnumerator SendRequest()
	{
		Dictionary<string, Dictionary<string, string>> tempAcceptRequestList = new Dictionary<string, Dictionary<string, string>>(acceptRequestList);

		foreach(KeyValuePair<string, Dictionary<string, string>> requests in tempAcceptRequestList)
		{
			string receivers = string.Empty;
			acceptRequestIDs = string.Empty;
			foreach(KeyValuePair<string, string> receiver in requests.Value)
			{
				receivers += receiver.Value + ",";
				acceptRequestIDs += receiver.Key + ",";
			}
			receivers = receivers.TrimEnd(',');
			acceptRequestIDs = acceptRequestIDs.TrimEnd(',');

			string title = string.Empty;
			string message = string.Empty;
			switch (requests.Key)
			{
			case "11001": //oxygen
				title = "Send oxygen to friend";
				message = "Take a breath";
				break;
			case "21001": //Morayman Time
				title = "Send a gift";
				message = "Use this!!!";
				break;
			case "21002": //Play It Off
				title = "Send a gift";
				message = "Use this!!!";
				break;
			case "21003": //Combo Smash
				title = "Send a gift";
				message = "Use this!!!";
				break;
			case "22001": //Pearl
				title = "Send a gift";
				message = "Use this to unlock level!!!";
				break;
			case "22002": //Chest
				title = "Send a gift";
				message = "Use this to unlock level!!!";
				break;
			case "22003": //Ring
				title = "Send a gift";
				message = "Use this to unlock level!!!";
				break;
			}

			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("to", receivers);
			parameters.Add("title", title);
			parameters.Add("message", message);
			// Prefix "1" plus the code is read by FBDialog: the first character picks the server
			// endpoint, the rest is the gift number, and reply=true routes it to the reply record.
			parameters.Add("data", "1" + requests.Key);

			// Both flags are reset before the dialog opens so a result left from an earlier dialog
			// is not read.
			waitForDialogConfirm = true;
			dialogFail = false;

			FBDialog.instance.Dialog("apprequests", parameters, true);//send request

			// Suspends until dialogCompletedEvent or dialogFailedEvent clears the wait flag.
			yield return StartCoroutine(WaitForDialogConfirm());
			// On a failed dialog the whole loop stops, so later codes are not sent and their rows
			// and requests stay in place.
			if(dialogFail)
				break;

			requestTable.BroadcastMessage("DestroyFinishRequest", acceptRequestIDs, SendMessageOptions.DontRequireReceiver);

			List<FacebookBatchRequest> batchList = new List<FacebookBatchRequest>();
			// Splits the joined IDs back apart so each answered request gets its own DELETE in a
			// single batch.
			foreach(string requestID in acceptRequestIDs.Split(','))
				batchList.Add(new FacebookBatchRequest(requestID, "DELETE"));

			Facebook.instance.graphRequestBatch(batchList, null);
		}
	}

	/// <summary>
	/// Polls every frame until the flag clears, then yields one more frame before returning.
	/// </summary>
	IEnumerator WaitForDialogConfirm()
	{
		while(waitForDialogConfirm)
			yield return null;
		yield return null;
	}

	void dialogCompletedEvent(string url)
	{
		waitForDialogConfirm = false;
	}

	void dialogFailedEvent(string error)
	{
		waitForDialogConfirm = false;
		dialogFail = true;
	}

	void OnClick()
	{
		AcceptGift();
		StartCoroutine(SendRequest());
	}

	void DeleteCompletionHandler(string error, object data)
	{
	}
}
