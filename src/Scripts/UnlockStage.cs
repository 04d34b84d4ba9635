/*
 * Sells a consumable stage unlock. The labels show its store price and BuyProduct starts the
 * purchase. Once ProductList reports the receipt valid, the product is consumed and stageSelect is
 * told to unlock. Event subscriptions exist only while enabled, and the price texts are written in
 * Start and again whenever the price list arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class UnlockStage : MonoBehaviour {
	
	public GameObject stageSelect;
	public tk2dTextMesh[] unlockTexts;
	public tk2dTextMesh unlockContentText;
	
	/// <summary>
	/// The mixed-case form is used for GetPrice; purchase, matching and consume use the lowercased
	/// form.
	/// </summary>
	private string productID = "com.bradavik.BubbleFishes.UnlockStage";
	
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
		string cost = ProductList.GetPrice(productID);
		foreach (tk2dTextMesh unlockText in unlockTexts) {
			unlockText.text = "Unlock   with   " + cost;
			unlockText.Commit();
		}
		unlockContentText.text = "you   want   to   pay   " + cost + "   to   unlock   this   levels.";
		unlockContentText.Commit();
	}
		
	// Use this for initialization
	void Start () {
		string cost = ProductList.GetPrice(productID);
		foreach (tk2dTextMesh unlockText in unlockTexts) {
			unlockText.text = "Unlock   with   " + cost;
			unlockText.Commit();
		}
		unlockContentText.text = "you   want   to   pay   " + cost + "   to   unlock   this   levels.";
		unlockContentText.Commit();
	}
	
	void PlayAll () {
		stageSelect.SendMessage("UnlockStage", SendMessageOptions.DontRequireReceiver);
	}
	
	void BuyProduct () {
		GoogleIAB.purchaseProduct(productID.ToLower());
	}
	
	private void purchaseSucceeded( string purchaseData, string signature )
	{
		GooglePurchase purchase = new GooglePurchase( Json.decode( purchaseData ) as Dictionary<string,object> );
		// Purchases of other products are ignored here.
		if (purchase.productId == productID.ToLower()) {
			ProductList.instance.VerifyReceipt(purchaseData, signature, ValidReceipt);
		}
	}
	// validate receipt of purchase
	void ValidReceipt(string productIdentifier, bool valid)
	{
		if (valid) {
			// Consuming lets the same product be bought again; PlayAll then reaches stageSelect
			// through this object's own message.
			GoogleIAB.consumeProduct(productID.ToLower());
			SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		} else {
			VerifyFail.instance.SendMessage("Fail", "Please check your connection!", SendMessageOptions.DontRequireReceiver);
		}
	}
	
}
