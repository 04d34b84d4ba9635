/*
 * Sells one in-app item per instance. It shows the item's store price, starts a Google Play
 * purchase and has ProductList verify the receipt. It then marks the item as owned for the current
 * Facebook ID and applies the item's effect. Each instance listens to the global purchase and
 * price-list events only while enabled. The shared shop window's buttons are rewired to whichever
 * instance last ran SelectProduct, so that instance receives the Buy and Close clicks.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class ProductShop : MonoBehaviour {
	
	public BubbleFishDefinition.eItemType type;
	public GameObject closeAnimation;
	public GameObject buyAnimation;
	public GameObject shopWindow;
	public GameObject check;
	/// <summary>
	/// UI items found under shopWindow in Start; SelectProduct walks them to rewire the buttons, so
	/// it relies on Start having run.
	/// </summary>
	private tk2dUIItem[] items;
	
	public tk2dTextMesh cost;
	
	// 關閉確認購買的按鈕
	public GameObject o_Btn;
	
	/// <summary>
	/// Unsubscribed in OnDisable so inactive shops stop reacting to every purchase and price
	/// update.
	/// </summary>
	void OnEnable() {
		// Listens to all the purchase events
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseSucceeded;
		ProductList.productListReceivedDelegate += RenewPrice;
	}
	
	void OnDisable() {
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseSucceeded;
		ProductList.productListReceivedDelegate -= RenewPrice;
	}
	
	private void RenewPrice() {
		// Product IDs are the fixed prefix plus the enum name; GetPrice takes the mixed-case form
		// while purchase calls use lowercase.
		cost.text = ProductList.GetPrice("com.bradavik.BubbleFishes." + type.ToString());
		cost.Commit ();
	}
	
	// Use this for initialization
	void Start () {
		cost.text = ProductList.GetPrice("com.bradavik.BubbleFishes." + type.ToString());
		cost.Commit ();
		
		items = shopWindow.GetComponentsInChildren<tk2dUIItem>();
		
		// Key is the Facebook ID followed by the type name, e.g. "42" + OxygenSupplement gives
		// "42OxygenSupplement", so ownership is tracked per account; RestorePurchases writes the
		// same keys.
		check.SetActive (PlayerPrefs.GetInt (FBController.fbID + type.ToString(), 0) == 1 ? true : false);
		// The offer is hidden when nobody is logged in or the item is owned; deactivating here
		// also runs OnDisable and drops the event subscriptions.
		gameObject.SetActive(!string.IsNullOrEmpty(FBController.fbID) && !check.activeSelf);
		o_Btn.SetActive(!string.IsNullOrEmpty(FBController.fbID) && !check.activeSelf);
	}
	
	void CloseShop () {
		if (closeAnimation) {
			closeAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void SelectProduct() {
		if (buyAnimation) {
			buyAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
		
		// The buttons live in the shared window, so they are pointed at this instance each time it
		// is selected.
		shopWindow.SendMessage("SetProductInfo", type, SendMessageOptions.DontRequireReceiver);
		
		foreach (tk2dUIItem item in items) {
			if (item.name == "Btn_Buy") {
				item.sendMessageTarget = this.gameObject;
				item.SendMessageOnClickMethodName = "BuyProduct";
			} else if (item.name == "Btn_Close" || item.name == "Btn_No") {
				item.sendMessageTarget = this.gameObject;
				item.SendMessageOnClickMethodName = "CloseShop";
			}
		}
	}
	
	void BuyProduct () {
		GoogleIAB.purchaseProduct(("com.bradavik.BubbleFishes." + type.ToString()).ToLower());
	}
	
	private void purchaseSucceeded( string purchaseData, string signature )
	{
		GooglePurchase purchase = new GooglePurchase( Json.decode( purchaseData ) as Dictionary<string,object> );
		// Every enabled shop receives this event, so the product ID decides whether this one sends
		// the receipt for verification.
		if (purchase.productId == ("com.bradavik.BubbleFishes." + type.ToString()).ToLower()) {
			ProductList.instance.VerifyReceipt(purchaseData, signature, ValidReceipt);
		} else {
			VerifyFail.instance.SendMessage("Fail", "Please check your connection!", SendMessageOptions.DontRequireReceiver);
		}
	}
	// validate receipt of purchase
	private void ValidReceipt(string productIdentifier, bool valid) {
		if (valid) {
			BuyProductSuccessful();
		} else {
			VerifyFail.instance.SendMessage("Fail", "Please check your connection!", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void BuyProductSuccessful () {
		
		if (!string.IsNullOrEmpty(FBController.fbID)) {
			WWWForm form = new WWWForm();
			
			form.AddField("fb_uid", FBController.fbID);
			
			string itemNo = string.Empty;
			switch (type) {
			case BubbleFishDefinition.eItemType.OxygenBottleMax:
				itemNo = "31001";
				break;
			case BubbleFishDefinition.eItemType.OxygenSupplement:
				itemNo = "31002";
				break;
			case BubbleFishDefinition.eItemType.FishIncremental:
				itemNo = "31003";
				break;
			}
			form.AddField("item_no", itemNo);
			
			WWW www = new WWW("http://game-records.example/game/writeBFishItemRecord", form);
		}
		
		PlayerPrefs.SetInt(FBController.fbID + type.ToString(), 1);

		// Only the two oxygen items have an immediate effect here; FishIncremental is only
		// recorded.
		switch (type) {
		case BubbleFishDefinition.eItemType.OxygenBottleMax:
			OxygenController.instance.SetOxygenBottleMax();
			break;
		case BubbleFishDefinition.eItemType.OxygenSupplement:
			OxygenController.instance.SetOxygenSupplement();
			break;
		}
		
		check.SetActive (true);
		
		if (closeAnimation) {
			closeAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
		
		// check is now active, so both the offer and its confirm button are hidden.
		gameObject.SetActive(!check.activeSelf);
		o_Btn.SetActive(!check.activeSelf);
	}
	
}
