/*
 * Sells an item through Google in-app billing whose effect applies at once instead of being
 * stored. The price comes from ProductList at Start and again whenever a new inventory arrives. A
 * completed purchase is matched by product id, verified through ProductList.VerifyReceipt,
 * consumed, and then applied according to type.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProductImmediate : MonoBehaviour {

	public BubbleFishDefinition.eItemType type;
	public GameObject closeAnimation;
	
	public tk2dTextMesh priceText;
	
	private string productID;
	
	private void OnEnable () {
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseSucceeded;
		// Refreshes the price text when an inventory arrives later, replacing the placeholder
		// GetPrice returns while the cache lacks this product.
		ProductList.productListReceivedDelegate += RenewPrice;
	}
	
	private void OnDisable () {
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseSucceeded;
		ProductList.productListReceivedDelegate -= RenewPrice;
	}
	
	private void RenewPrice(){
		productID = "com.bradavik.BubbleFishes." + type.ToString ();
		priceText.text = ProductList.GetPrice (productID);
		priceText.Commit ();
	}

	private void Start () {
		productID = "com.bradavik.BubbleFishes." + type.ToString ();
		priceText.text = ProductList.GetPrice (productID);
		priceText.Commit ();
		// The item is hidden when FBController.fbID is empty.
		gameObject.SetActive(!string.IsNullOrEmpty(FBController.fbID));
	}
	
	private void BuyProduct(){
		GoogleIAB.purchaseProduct(productID.ToLower());
	}
	
	private void purchaseSucceeded( string purchaseData, string signature )
	{
		var purchase = new GooglePurchase( Prime31.Json.decode( purchaseData ) as Dictionary<string,object> );
		// Only purchases of this product are verified here, and others are left to their own
		// listeners.
		if (purchase.productId == productID.ToLower()) {
			ProductList.instance.VerifyReceipt( purchaseData, signature, ValidReceipt );
		}
	}
	
	private void ValidReceipt(string productIdentifier, bool valid){
		if (valid) {
			// Consumed before the effect is applied, so the product can be bought again.
			GoogleIAB.consumeProduct(productID.ToLower());
			BuyProductSuccessful ();
		} else {
			VerifyFail.instance.SendMessage("Fail", "Please check your connection!", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void BuyProductSuccessful(){
		switch (type) {
		case BubbleFishDefinition.eItemType.FishLife:
			// Only the FishLife, RandomBuff and SlowSpeed branches call a gameplay method here.
			Life.instance.AddLife (3);
			break;
		case BubbleFishDefinition.eItemType.RandomBuff:
			BubbleController.instance.TransformFish ();
			break;
		case BubbleFishDefinition.eItemType.SlowSpeed:
			Life.instance.SlowBallSpeed ();
			break;
		case BubbleFishDefinition.eItemType.MorayTime:
			break;
		case BubbleFishDefinition.eItemType.PlayOff:
			break;
		case BubbleFishDefinition.eItemType.ComboSmash:
			break;
		case BubbleFishDefinition.eItemType.OxygenBottleMax:
			break;
		case BubbleFishDefinition.eItemType.OxygenSupplement:
			break;
		case BubbleFishDefinition.eItemType.FishIncremental:
			break;
		}
		
		// Set for every verified purchase, whatever the type.
		PlayerPrefs.SetInt ("UseItemInGame", 1);
		if (closeAnimation) {
			closeAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
	}
}
