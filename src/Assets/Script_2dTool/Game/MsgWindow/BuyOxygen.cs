/*
 * Sells oxygen through Google Play in-app billing. BuyProduct starts the purchase, and
 * purchaseSucceeded passes a matching purchase's data and signature to ProductList for
 * verification. ValidReceipt then either consumes the purchase and adds 10 oxygen through PlayAll,
 * or shows a failure message. The price label is filled in Start and again each time ProductList
 * reports its list.
 */
using UnityEngine;

public class BuyOxygen : MonoBehaviour {
	public tk2dTextMesh priceText;
	
	string productID = "com.bradavik.BubbleFishes.Oxygen";
	
	void OnEnable() {
        // Handlers are added on enable and removed on disable, so a disabled window stops getting
        // purchase events.
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseSucceeded;
		ProductList.productListReceivedDelegate += RenewPrice;
    }
	
    void OnDisable() {
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseSucceeded;
		ProductList.productListReceivedDelegate -= RenewPrice;
    }
	
	void RenewPrice() {
		priceText.text = ProductList.GetPrice(productID);
		priceText.Commit();
	}
	
	void Start() {
		priceText.text = ProductList.GetPrice(productID);
		priceText.Commit();
	}
	
	void PlayAll() {
		OxygenController.instance.AddOxygen(10);
	}
	
	void BuyProduct() {
		GoogleIAB.purchaseProduct(productID.ToLower());
	}
	
	void purchaseSucceeded(string purchaseData, string signature) {
		GooglePurchase purchase = new GooglePurchase((System.Collections.Generic.Dictionary<string, object>)Prime31.Json.decode(purchaseData));
		// have the ProductList validate the purchase with verifyReceipt
		if(purchase.productId == productID.ToLower()) {
			ProductList.instance.VerifyReceipt(purchaseData, signature, ValidReceipt);
		}
	}
	
	void ValidReceipt(string productIdentifier, bool valid) {
		if(valid) {
			GoogleIAB.consumeProduct(productID.ToLower());
			SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}else {
			VerifyFail.instance.SendMessage("Fail", "Please check your connection!", SendMessageOptions.DontRequireReceiver);
		}
	}
}
