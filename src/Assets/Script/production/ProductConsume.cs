/*
 * Handles a stackable item that the player holds as a count, switches on for use, and buys either
 * through Google in-app billing or with points. The count and the use flag live in PlayerPrefs
 * under the type name plus "Quantity" and "Use". UseProduct toggles use when stock exists. With no
 * stock it opens the shop window and wires its buttons to BuyProduct for a store purchase or
 * B_BuyItem for a points purchase. A store purchase is confirmed through the purchase event,
 * ProductList.VerifyReceipt and ValidReceipt, then consumed and counted. A points purchase goes
 * through B_BuyProduct and B_BuyShop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProductConsume : MonoBehaviour {

	public BubbleFishDefinition.eItemType type;
	public GameObject closeAnimation;
	public GameObject buyAnimation;
	
	public GameObject shopWindow;
	public GameObject checkBox;
	
	public tk2dTextMesh numText;

	/// <summary>
	/// Mirrors the stored count and is refreshed after each successful purchase.
	/// </summary>
	private int quantity;
	/// <summary>
	/// In-memory use toggle, copied to the Use pref on each change.
	/// </summary>
	private bool use;
	private tk2dUIItem[] items;
	
	public GameObject b_CloseAnimation;
	public GameObject b_BuyMsgAnimation;
	public GameObject b_BuyAnimation;
	
	public GameObject b_ShopWindow;
	
	private tk2dUIItem[] b_Items;
	
	public tk2dTextMesh txb_Info;
	
	private string productID = string.Empty;

	private void OnEnable () {
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseSucceeded;
	}
	
	private void OnDisable () {
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseSucceeded;
	}
	
	private void Start () {
		UpdateConsumeItem ();
	}
	
	private void UpdateConsumeItem(){
		quantity = PlayerPrefs.GetInt (type.ToString () + "Quantity", 0);
		// use is false when Start runs, so this resets the stored Use flag to 0 each time the item
		// starts.
		PlayerPrefs.SetInt (type.ToString () + "Use", use ? 1 : 0);
		numText.text = quantity.ToString ();
		numText.Commit();
		items = shopWindow.GetComponentsInChildren<tk2dUIItem> ();
		// Built from the enum name, so type MorayTime yields an id ending in ".MorayTime". It is
		// lowercased wherever it is compared or sent, matching ProductList's lowercased ids.
		productID = "com.bradavik.BubbleFishes." + type.ToString ();
		b_Items = b_ShopWindow.GetComponentsInChildren<tk2dUIItem> ();
	}
	
	private void CloseShop(){
		if (closeAnimation) {
			closeAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void UseProduct(){
		txb_Info.text = string.Empty;
		txb_Info.Commit ();
		// With stock, a click only flips use. With none, it opens the shop instead.
		if (quantity > 0) {
			use = !use;
			PlayerPrefs.SetInt (type.ToString () + "Use", use ? 1 : 0);
			checkBox.SetActive (use);
		} else {
			if (buyAnimation) {
				buyAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
			}
			shopWindow.SendMessage ("SetProductInfo", type, SendMessageOptions.DontRequireReceiver);

			// The shop window's buttons are shared, so they are retargeted to this item on each
			// open.
			foreach (tk2dUIItem go in items) {
				if (go.name == "Btn_Buy") {
					go.sendMessageTarget = this.gameObject;
					go.SendMessageOnClickMethodName = "BuyProduct";
				}else if (go.name == "Btn_Close" || go.name == "Btn_No") {
					go.sendMessageTarget = this.gameObject;
					go.SendMessageOnClickMethodName = "CloseShop";
				}else if(go.name == "Btn_B_Buy"){
					go.sendMessageTarget = this.gameObject;
					go.SendMessageOnClickMethodName = "B_BuyItem";
				}
			}
		}
	}
	
	private void B_BuyItem(){
		txb_Info.text = string.Empty;
		txb_Info.Commit ();
		B_BuyMsg ();
		
		foreach(tk2dUIItem go in b_Items){
			if(go.name == "Btn_OK"){
				go.sendMessageTarget = this.gameObject;
				go.SendMessageOnClickMethodName = "B_BuyProduct";
			}else if(go.name == "Btn_Close" || go.name == "Btn_No"){
				go.sendMessageTarget = this.gameObject;
				go.SendMessageOnClickMethodName = "B_CloseShop";
			}
		}
	}
	
	/// <summary>
	/// Posts FB_ID and a fixed item id for each type, and unlisted types send an empty id. The
	/// first body entry's Point decides the result: -1 shows the low-balance message and closes,
	/// and any other value grants one item.
	/// </summary>
	private IEnumerator B_BuyProduct(){
		WWWForm form = new WWWForm ();
		form.AddField ("FB_ID", FBController.fbID);
		string s_ItemID = string.Empty;
		switch (type){
		case BubbleFishDefinition.eItemType.MorayTime:
			s_ItemID = "41001";
			break;
		case BubbleFishDefinition.eItemType.PlayOff:
			s_ItemID = "41002";
			break;
		case BubbleFishDefinition.eItemType.ComboSmash:
			s_ItemID = "41003";
			break;
		}
		form.AddField ("Item_ID", s_ItemID);
		WWW url = new WWW("http://www.bubblefishes.example/game/BuyItemByPoint2", form);
		yield return url;
		if(string.IsNullOrEmpty(url.error)){
			Dictionary<string,List<string>> levelsDic = new Dictionary<string,List<string>>();
			Dictionary<string,object> levelTargetDic = Prime31.Json.decode(url.text) as Dictionary<string,object>;
			foreach(object levels in levelTargetDic["body"] as List<object>){
				Dictionary<string,object> money = levels as Dictionary<string,object>;
				if(!levelsDic.ContainsKey(money["Point"].ToString())){
					if(int.Parse(money["Point"].ToString()) != -1){
						B_BuyShop();
					}else{
						txb_Info.text = "Your   BCoin   is   not   enough!!!";
						txb_Info.Commit ();
						B_CloseShop();
					}
					break;
				}
			}
		}
	}
	
	private void B_CloseShop(){
		if (b_CloseAnimation) {
			b_CloseAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
	}
	private void B_BuyMsg(){
		if (b_BuyMsgAnimation) {
			b_BuyMsgAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void B_BuyShop(){
		
		// Adds one to the stored count, then reads it back, so a stored 2 becomes 3 and numText
		// shows 3. Buying also switches the item on.
		PlayerPrefs.SetInt (type.ToString () + "Quantity", PlayerPrefs.GetInt (type.ToString () + "Quantity", 0) + 1);
		quantity = PlayerPrefs.GetInt (type.ToString () + "Quantity", 0);
		numText.text = quantity.ToString ();
		numText.Commit ();
		use = true;
		PlayerPrefs.SetInt (type.ToString () + "Use", use ? 1 : 0);
		checkBox.SetActive (use);
		if (b_BuyAnimation) {
			b_BuyAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void BuyProduct(){
		GoogleIAB.purchaseProduct(productID.ToLower());
	}
	
	/// <summary>
	/// Every instance receives each purchase event, so the product id filter lets only the matching
	/// item start verification.
	/// </summary>
	private void purchaseSucceeded( string purchaseData, string signature )
	{
		var purchase = new GooglePurchase( Prime31.Json.decode( purchaseData ) as Dictionary<string,object> );
		if (purchase.productId == productID.ToLower()) {
			ProductList.instance.VerifyReceipt( purchaseData, signature, ValidReceipt );
		}
	}
	
	private void ValidReceipt(string productIdentifier, bool valid){
		if (valid) {
			// Consuming the purchase lets the same product be bought again, and the count is then
			// raised locally.
			GoogleIAB.consumeProduct(productID.ToLower());
			BuyProductSuccessful ();
		} else {
			// A failed verification leaves the count unchanged and shows a message through
			// VerifyFail.
			VerifyFail.instance.SendMessage("Fail", "Please check your connection!", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Same update as B_BuyShop, except that it plays closeAnimation instead of b_BuyAnimation.
	/// </summary>
	private void BuyProductSuccessful(){
		
		PlayerPrefs.SetInt (type.ToString () + "Quantity", PlayerPrefs.GetInt (type.ToString () + "Quantity", 0) + 1);
		quantity = PlayerPrefs.GetInt (type.ToString () + "Quantity", 0);
		numText.text = quantity.ToString ();
		numText.Commit ();
		use = true;
		PlayerPrefs.SetInt (type.ToString () + "Use", use ? 1 : 0);
		checkBox.SetActive (use);
		if (closeAnimation) {
			closeAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
	}
}
