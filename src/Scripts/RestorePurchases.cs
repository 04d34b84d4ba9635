/*
 * Re-verifies every purchase ProductList holds and grants each valid one again. While
 * verifications are pending, the background object blocks input. verifyCount rises once per
 * receipt sent in Restore and falls once per ValidReceipt callback; the background hides when it
 * reaches zero. Each failed verification pushes a message onto a stack. VerifyFailSchedule shows
 * those messages one at a time, waiting for a CloseVerifyFailWindow call before each next one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Prime31;

public class RestorePurchases : MonoBehaviour
{
	public GameObject restoreButton;
	
	public GameObject verifyFail;
	
	public GameObject background;
	
	/// <summary>
	/// Pending failure messages; as a stack, the latest failure is shown first.
	/// </summary>
	private Stack<string> verifyFailStack = new Stack<string>();
	/// <summary>
	/// True while VerifyFailSchedule runs, so only one coroutine drains the stack.
	/// </summary>
	private bool showVerifyFail = false;
	
	private bool waitForCloseVerifyFailWindow = false;
	
	/// <summary>
	/// Receipts sent for verification whose callback has not come back yet.
	/// </summary>
	private int verifyCount = 0;
	
	void Start ()
	{
	}

	void OnEnable ()
	{
		FacebookManager.sessionOpenedEvent += SessionOpenedEvent;
	}

	void OnDisable ()
	{
		FacebookManager.sessionOpenedEvent -= SessionOpenedEvent;
	}
	
	void SessionOpenedEvent ()
	{
		// The restore button appears only once a Facebook session opens, and the parent UITable is
		// told to lay out again so the shown button gets a place.
		restoreButton.SetActive (true);
		
		// 保險
		if (restoreButton.transform.parent != null) {
			restoreButton.transform.parent.GetComponent<UITable> ().repositionNow = true;
		}
	}
	
	void Restore ()
	{
		foreach (GooglePurchase purchase in ProductList.purchasedList) {
			verifyCount++;
			ProductList.instance.VerifyReceipt(purchase.originalJson, purchase.signature, ValidReceipt);
		}
		
		// With an empty purchase list nothing is sent and the background stays hidden.
		if (verifyCount != 0) {
			background.SetActive(true);
		}
	}
	// validate receipt of purchase
	void ValidReceipt(string productIdentifier, bool valid)
	{
		verifyCount--;
		if (valid) {
			// IDs arrive lowercase. Each case stores the ownership key ProductShop reads (Facebook
			// ID plus type name) and, when logged in, posts the item number to the records server.
			switch (productIdentifier) {
			case "com.bradavik.bubblefishes.oxygenbottlemax":
				PlayerPrefs.SetInt(FBController.fbID + "OxygenBottleMax", 1);
				
				if (!string.IsNullOrEmpty(FBController.fbID)) {
					WWWForm form = new WWWForm();
		
					form.AddField("fb_uid", FBController.fbID);
					
					string itemNo = "31001";
					form.AddField("item_no", itemNo);
					
					WWW www = new WWW("http://game-records.example/game/writeBFishItemRecord", form);
				}
				
				break;
			case "com.bradavik.bubblefishes.oxygensupplement":
				PlayerPrefs.SetInt(FBController.fbID + "OxygenSupplement", 1);
				
				if (!string.IsNullOrEmpty(FBController.fbID)) {
					WWWForm form = new WWWForm();
		
					form.AddField("fb_uid", FBController.fbID);
					
					string itemNo = "31002";
					form.AddField("item_no", itemNo);
					
					WWW www = new WWW("http://game-records.example/game/writeBFishItemRecord", form);
				}
				
				break;
			case "com.bradavik.bubblefishes.fishincremental":
				PlayerPrefs.SetInt(FBController.fbID + "FishIncremental", 1);
				
				if (!string.IsNullOrEmpty(FBController.fbID)) {
					WWWForm form = new WWWForm();
		
					form.AddField("fb_uid", FBController.fbID);
					
					string itemNo = "31003";
					form.AddField("item_no", itemNo);
					
					WWW www = new WWW("http://game-records.example/game/writeBFishItemRecord", form);
				}
				
				break;
			}
			
			// PlayAll is sent only when the callback that brings the count to zero is a valid one.
			if (verifyCount <= 0) {
				SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
			}
		} else {
			
			string output = "Please check your connection!";
			string itemName = string.Empty;
			
			switch (productIdentifier) {
			case "com.bradavik.bubblefishes.oxygenbottlemax":
				itemName = "Oxygen bottle maximum value increase";
				break;
			case "com.bradavik.bubblefishes.oxygensupplement":
				itemName = "Oxygen bottles recovery rate increase";
				break;
			case "com.bradavik.bubblefishes.fishincremental":
				itemName = "Life+1 forever";
				break;
			}
			
			if (!string.IsNullOrEmpty(itemName)) {
				// A failed check for a known item gets an item-specific message; unknown IDs keep
				// the connection message.
				output = "Purchase item \"" + itemName + "\" has been bundle someone's FB account.\n\nYou can change Apple ID to purchase it or login by that FB account.";
			}
			
			verifyFailStack.Push(output);
			
			if (!showVerifyFail) {
				showVerifyFail = true;
				StartCoroutine(VerifyFailSchedule());
			}
		}
		
		if (verifyCount <= 0) {
			background.SetActive(false);
		}
	}
	
	/// <summary>
	/// Pops one message, broadcasts it to verifyFail's hierarchy and waits for the window to close
	/// before the next one; messages pushed meanwhile are picked up by the same loop.
	/// </summary>
	private IEnumerator VerifyFailSchedule() {
		string failContent = string.Empty;
		
		while (verifyFailStack.Count > 0) {
			failContent = verifyFailStack.Pop();
			
			verifyFail.BroadcastMessage("Fail", failContent, SendMessageOptions.DontRequireReceiver);
			
			waitForCloseVerifyFailWindow = true;
			yield return StartCoroutine(WaitForCloseVerifyFailWindow());
		}
		
		showVerifyFail = false;
		
		// Checked again because the count may have reached zero while windows were open.
		if (verifyCount <= 0) {
			background.SetActive(false);
		}
	}
	
	/// <summary>
	/// Polls the flag each frame, then waits one extra frame after it clears.
	/// </summary>
	private IEnumerator WaitForCloseVerifyFailWindow() {
		while (waitForCloseVerifyFailWindow) {
			yield return null;
		}
		yield return null;
	}
	
	/// <summary>
	/// Clears the wait flag, letting VerifyFailSchedule move on to the next message.
	/// </summary>
	private void CloseVerifyFailWindow() {
		waitForCloseVerifyFailWindow = false;
	}
	
}
