/*
 * Keeps one persistent store object that checks whether the network can be reached, queries the
 * Google in-app billing inventory for the game's product ids, and caches the returned prices and
 * purchases in static lists. Prices are read through GetPrice, which asks for the inventory again
 * when a product is missing. Listeners on productListReceivedDelegate are told each time a new
 * inventory arrives. Purchase receipts go through VerifyReceipt, which posts them to a game server
 * in a coroutine and reports the product id and a pass flag to the caller's handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProductList : MonoBehaviour
{
	public static ProductList instance;
	/// <summary>
	/// Set by CheckConnection. GetList only queries the store while this is true, and each scene
	/// load repeats the check while it is false.
	/// </summary>
	private static bool connected = false;
	private static bool iabInit = false;

	/// <summary>
	/// Both lists are replaced, not merged, by each successful inventory query.
	/// </summary>
	public static List<GoogleSkuInfo> productList = new List<GoogleSkuInfo>();
	public static List<GooglePurchase> purchasedList = new List<GooglePurchase>();

	public delegate void ProductListReceivedEventHandler();
	public static event ProductListReceivedEventHandler productListReceivedDelegate;

	private void OnEnable ()
	{
		GoogleIABManager.queryInventorySucceededEvent += productListReceived;
		GoogleIABManager.queryInventoryFailedEvent += productListFail;
	}
	
	private void OnDisable ()
	{
		GoogleIABManager.queryInventorySucceededEvent -= productListReceived;
		GoogleIABManager.queryInventoryFailedEvent -= productListFail;
	}

	/// <summary>
	/// The lists are stored before listeners are notified, so handlers such as price refreshers can
	/// read productList directly.
	/// </summary>
	private void productListReceived( List<GooglePurchase> purchaseList, List<GoogleSkuInfo> skuList )
	{
		productList = skuList;
		purchasedList = purchaseList;
		if(productListReceivedDelegate != null){
			productListReceivedDelegate ();
		}
	}
	
	private void Awake ()
	{ 
		DontDestroyOnLoad (gameObject); 
		
		// The first instance stays. A later one with the same GameObject name destroys itself,
		// while one with a different name destroys the old object and takes its place.
		if (instance == null) { 
			instance = this; 
		}
		else if (instance != this) {
			if (instance.gameObject.name == gameObject.name) {
				Destroy (gameObject); 
			}
			else {
				Destroy (instance.gameObject); 
				instance = this;
			}
		}
		StartCoroutine(CheckConnection());
	}
	
	/// <summary>
	/// Any request error marks the game offline. On success the inventory is fetched only if no
	/// prices are cached yet.
	/// </summary>
	private IEnumerator CheckConnection(){
		var www = new WWW ("http://www.google.com");
		yield return www;
		if (www.error != null) {
			connected = false;
		}else{
			connected = true;
			if(productList.Count == 0){
				GetList();
			}
		}
	}
	
	private void OnLevelWasLoaded(int level){
		if (!connected) {
			StartCoroutine(CheckConnection());
		}
	}
	
	private static void GetList(){
		
		GoogleIAB.setAutoVerifySignatures (true);
		// Comma-separated list of 11 product ids. It is lowercased and split on commas, so the
		// query matches the lowercase ids the purchase scripts compare against.
		string androidProductIds = "com.bradavik.BubbleFishes.UnlockStage," +
				"com.bradavik.BubbleFishes.Oxygen," +
				"com.bradavik.BubbleFishes.OxygenBottleMax,"+
				"com.bradavik.BubbleFishes.OxygenSupplement,"+
				"com.bradavik.BubbleFishes.FishIncremental,"+
				"com.bradavik.BubbleFishes.MorayTime,"+
				"com.bradavik.BubbleFishes.PlayOff,"+
				"com.bradavik.BubbleFishes.ComboSmash,"+
				"com.bradavik.BubbleFishes.FishLife,"+
				"com.bradavik.BubbleFishes.RandomBuff,"+
				"com.bradavik.BubbleFishes.SlowSpeed";
		androidProductIds = androidProductIds.ToLower ();
		if (connected) {
			GoogleIAB.queryInventory (androidProductIds.Split (new char[] { ',' }));
		}
	}
	
	/// <summary>
	/// Linear search over the cached products. On a miss, including an empty cache, it starts a new
	/// inventory query and returns placeholder text, which a later productListReceivedDelegate
	/// listener can replace.
	/// </summary>
	public static string GetPrice(string productID){
		foreach(GoogleSkuInfo subProduct in productList){
			if(productID.ToLower() == subProduct.productId){
				return subProduct.price;
			}
		}
		GetList ();
		return "network  problem";
	}
	
	private IEnumerator ValidReceipt(string purchaseData, string signature, System.Action<string, bool> verifyCompletionHandler){
		WWWForm form = new WWWForm ();
		form.AddField ("public_key", IABInitial.instance.key);
		form.AddField ("purchase_data", purchaseData);
		form.AddField ("signature", signature);
		WWW url = new WWW ("http://www.bubblefishes.example/game/verifyIabAndroid", form);
		yield return url;
		// The product id is decoded from the purchase data before the response is checked, so the
		// handler receives it on every path.
		var purchase = new GooglePurchase( Prime31.Json.decode( purchaseData ) as Dictionary<string,object> );
		if (string.IsNullOrEmpty (url.error)) {
			Dictionary<string,object> dic = Prime31.Json.decode (url.text) as Dictionary<string,object>;
			// Expects a JSON object whose body object holds status. Only the exact string "ok"
			// counts as verified, and a network error also reports false.
			string status = (dic["body"] as Dictionary<string,object>)["status"].ToString();
			if(status == "ok"){
				verifyCompletionHandler(purchase.productId, true);
			}else{
				verifyCompletionHandler(purchase.productId, false);
			}
		} else {
			verifyCompletionHandler(purchase.productId, false);
		}
	}
	
	public void VerifyReceipt(string purchaseData, string signature, System.Action<string, bool> verifyCompletionHandler ){
		StartCoroutine (ValidReceipt (purchaseData, signature, verifyCompletionHandler));
	}

	private void productListFail( string error )
	{
	}
}
