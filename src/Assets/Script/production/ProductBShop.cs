/*
 * Runs one shop entry for a permanent upgrade bought with points ("BCoin") rather than through the
 * store. Start hides the entry when no FBController.fbID is set, or when PlayerPrefs already
 * records the upgrade for that id. Clicks move through a chain. SelectProduct fills the shop
 * window and points its Buy and Close buttons here. B_BuyItem opens a confirm window and points
 * its OK button at B_BuyProduct. That coroutine asks the server to spend points, refreshes the
 * shown balance and calls B_BuyShop, which records and applies the upgrade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProductBShop : MonoBehaviour {

	/// <summary>
	/// Expected to be one of the three B_ types handled in Start, B_BuyProduct and B_BuyShop. Other
	/// values skip Start's visibility check and send an empty item id.
	/// </summary>
	public BubbleFishDefinition.eItemType b_Type;
	public GameObject buyAnimation;
	
	public GameObject b_CloseAnimation;
	public GameObject b_CloseMsgAnimation;
	public GameObject b_BuyMsgAnimation;
	public GameObject b_BuyAnimation;
	
	public GameObject b_ShopWindow;
	public GameObject b_MsgWindow;
	public GameObject b_Check;

	private tk2dUIItem[] items;
	private tk2dUIItem[] b_Items;
	
	public tk2dTextMesh txb_Info;
	public tk2dTextMesh txb_BCoin;
	public GameObject o_Btn;

	private void Start () {
		items = b_ShopWindow.GetComponentsInChildren<tk2dUIItem> ();
		switch(b_Type){
		case BubbleFishDefinition.eItemType.B_FishIncremental:
			// Example: with fbID "42" the key is "42FishIncremental", and the entry stays active
			// only if that key is not 1.
			gameObject.SetActive(!string.IsNullOrEmpty(FBController.fbID) && PlayerPrefs.GetInt(FBController.fbID + BubbleFishDefinition.eItemType.FishIncremental.ToString()) != 1 ? true : false);
			break;
		case BubbleFishDefinition.eItemType.B_OxygenBottleMax:
			gameObject.SetActive(!string.IsNullOrEmpty(FBController.fbID) &&PlayerPrefs.GetInt(FBController.fbID + BubbleFishDefinition.eItemType.OxygenBottleMax.ToString()) != 1 ? true : false);
			break;
		case BubbleFishDefinition.eItemType.B_OxygenSupplement:
			gameObject.SetActive(!string.IsNullOrEmpty(FBController.fbID) &&PlayerPrefs.GetInt(FBController.fbID + BubbleFishDefinition.eItemType.OxygenSupplement.ToString()) != 1 ? true : false);
			break;
		}
		
		// Buttons of the confirm window, which B_BuyItem retargets.
		b_Items = b_MsgWindow.GetComponentsInChildren<tk2dUIItem> ();
	}
	
	/// <summary>
	/// These helpers forward PlayAll to an optional animation object. A missing object or receiver
	/// is ignored.
	/// </summary>
	private void BuyShop(){
		if (buyAnimation) {
			buyAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
	}
	private void B_CloseShop(){
		if (b_CloseAnimation) {
			b_CloseAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
	}
	private void B_CloseMsg(){
		if (b_CloseMsgAnimation) {
			b_CloseMsgAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
	}
	private void B_BuyMsg(){
		if (b_BuyMsgAnimation) {
			b_BuyMsgAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// The shop window's buttons are shared between entries, so they are retargeted to this entry
	/// on every open. Btn_Close and Btn_No both close the shop.
	/// </summary>
	private void SelectProduct(){
		txb_Info.text = string.Empty;
		txb_Info.Commit ();
		BuyShop ();
		// Lets the window show the price, sprite and text for b_Type.
		b_ShopWindow.SendMessage ("SetProductInfo", b_Type, SendMessageOptions.DontRequireReceiver);
		
		foreach(tk2dUIItem go in items){
			if(go.name == "Btn_Buy"){
				go.sendMessageTarget = this.gameObject;
				go.SendMessageOnClickMethodName = "B_BuyItem";
			}else if(go.name == "Btn_Close" || go.name == "Btn_No"){
				go.sendMessageTarget = this.gameObject;
				go.SendMessageOnClickMethodName = "B_CloseShop";
			}
		}
	}
	
	private void B_BuyItem(){
		txb_Info.text = string.Empty;
		txb_Info.Commit ();
		B_BuyMsg ();
		
		// Btn_OK starts the points purchase, and Btn_Close or Btn_No only close the confirm
		// window.
		foreach(tk2dUIItem go in b_Items){
			if(go.name == "Btn_OK"){
				go.sendMessageTarget = this.gameObject;
				go.SendMessageOnClickMethodName = "B_BuyProduct";
			}else if(go.name == "Btn_Close" || go.name == "Btn_No"){
				go.sendMessageTarget = this.gameObject;
				go.SendMessageOnClickMethodName = "B_CloseMsg";
			}
		}
	}
	
	/// <summary>
	/// The same form, holding FB_ID and Item_ID, is posted first to buy and then again to read the
	/// new balance.
	/// </summary>
	private IEnumerator B_BuyProduct(){
		WWWForm form = new WWWForm ();
		form.AddField ("FB_ID", FBController.fbID);
		string s_ItemID = string.Empty;
		// Each upgrade maps to a fixed server item id. An unlisted type leaves the id empty.
		switch (b_Type){
		case BubbleFishDefinition.eItemType.B_OxygenBottleMax:
			s_ItemID = "31001";
			break;
		case BubbleFishDefinition.eItemType.B_OxygenSupplement:
			s_ItemID = "31002";
			break;
		case BubbleFishDefinition.eItemType.B_FishIncremental:
			s_ItemID = "31003";
			break;
		}
		form.AddField ("Item_ID", s_ItemID);
		WWW url = new WWW("http://www.bubblefishes.example/game/BuyItemByPoint", form);
		yield return url;
		if(string.IsNullOrEmpty(url.error)){
			Dictionary<string,List<string>> levelsDic = new Dictionary<string,List<string>>();
			Dictionary<string,object> levelTargetDic = Prime31.Json.decode(url.text) as Dictionary<string,object>;
			// Only the first entry of body is read, because the loop breaks after handling it.
			foreach(object levels in levelTargetDic["body"] as List<object>){
				Dictionary<string,object> money = levels as Dictionary<string,object>;
				if(!levelsDic.ContainsKey(money["Point"].ToString())){
					// A Point of -1 means the balance was too low. Any other value counts as a
					// successful purchase.
					if(int.Parse(money["Point"].ToString()) != -1){
						url = new WWW("http://www.bubblefishes.example/game/GetPoint", form);
						yield return url;
						// The balance refresh is best-effort. A failed request or a parse error is
						// only logged, and B_BuyShop still runs.
						if(string.IsNullOrEmpty(url.error)){
							try{
								levelsDic = new Dictionary<string,List<string>>();
								levelTargetDic = Prime31.Json.decode(url.text) as Dictionary<string,object>;
								foreach(object level in levelTargetDic["body"] as List<object>){
									money = level as Dictionary<string,object>;
									if(!levelsDic.ContainsKey(money["Point"].ToString())){
										txb_BCoin.text = money["Point"].ToString();
										txb_BCoin.Commit();
										break;
									}
								}
							}catch(System.Exception ex){
								Debug.Log(ex.ToString());
							}
						}
						B_BuyShop();
					}else{
						txb_Info.text = "Your   BCoin   is   not   enough!!!";
						txb_Info.Commit ();
						B_CloseMsg();
					}
					break;
				}
			}
		}
	}
	
	private void B_BuyShop(){
		
		// Records the upgrade under fbID plus the base type name, the key Start reads, so the
		// entry stays hidden later. The two oxygen upgrades are also applied at once through
		// OxygenController.
		switch (b_Type) {
		case BubbleFishDefinition.eItemType.B_FishIncremental:
			PlayerPrefs.SetInt(FBController.fbID + "FishIncremental", 1);
			PlayerPrefs.SetInt(FBController.fbID + BubbleFishDefinition.eItemType.FishIncremental.ToString(), 1);
			break;
		case BubbleFishDefinition.eItemType.B_OxygenBottleMax:
			PlayerPrefs.SetInt (FBController.fbID + BubbleFishDefinition.eItemType.OxygenBottleMax.ToString(), 1);
			OxygenController.instance.SetOxygenBottleMax ();
			break;
		case BubbleFishDefinition.eItemType.B_OxygenSupplement:
			PlayerPrefs.SetInt (FBController.fbID + BubbleFishDefinition.eItemType.OxygenSupplement.ToString(), 1);
			OxygenController.instance.SetOxygenSupplement ();
			break;
		}
		
		// The check mark is activated first, so the two !activeSelf calls then hide this entry and
		// o_Btn.
		b_Check.SetActive (true);
		gameObject.SetActive (!b_Check.activeSelf);
		o_Btn.SetActive (!b_Check.activeSelf);
		if (b_BuyAnimation) {
			b_BuyAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Posts FB_ID and shows the Point of the first body entry in txb_BCoin. Errors are logged, not
	/// shown.
	/// </summary>
	private IEnumerator GetPoint(){
		WWWForm form = new WWWForm ();
		form.AddField ("FB_ID", FBController.fbID);
		WWW url = new WWW("http://www.bubblefishes.example/game/GetPoint", form);
		yield return url;
		if(string.IsNullOrEmpty(url.error)){
			try{
				Dictionary<string,List<string>> levelsDic = new Dictionary<string,List<string>>();
				Dictionary<string,object> levelTargetDic = Prime31.Json.decode(url.text) as Dictionary<string,object>;
				foreach(object levels in levelTargetDic["body"] as List<object>){
					Dictionary<string,object> money = levels as Dictionary<string,object>;
					if(!levelsDic.ContainsKey(money["Point"].ToString())){
						txb_BCoin.text = money["Point"].ToString();
						txb_BCoin.Commit();
						break;
					}
				}
			}catch(System.Exception ex){
				Debug.Log(ex.ToString());
			}
		}
	}
}
