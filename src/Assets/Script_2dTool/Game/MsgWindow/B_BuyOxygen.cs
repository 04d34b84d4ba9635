/*
 * Buys oxygen with points through a shared message window. B_BuyItem clears txb_Info, plays the
 * buy-message animation, points the window's Btn_OK at B_BuyProduct, and points Btn_Close and
 * Btn_No at B_CloseMsg. B_BuyProduct posts the FB id and an item id. If the first body entry's
 * Point is anything but -1, it sends PlayAll to this GameObject, which adds 10 oxygen and plays
 * b_BuyAnimation. If the Point is -1, it shows the not-enough-coins text and closes the window.
 */
using UnityEngine;
using System.Collections;

public class B_BuyOxygen : MonoBehaviour {
	public GameObject b_CloseAnimation;
	public GameObject b_BuyMsgAnimation;
	public GameObject b_BuyAnimation;
	public GameObject b_ShopWindow;
	
	tk2dUIItem[] b_Items ;
	
	//Log 訊息
	public tk2dTextMesh txb_Info;

	// Use this for initialization
	void Start () {	
		// Items are cached once here, so buttons added to the window later are not rewired.
		b_Items  = b_ShopWindow.GetComponentsInChildren<tk2dUIItem>();
	}
	void B_BuyItem () {
		txb_Info.text = string.Empty;
		txb_Info.Commit();
		
		B_BuyMsg ();//開啟購買訊息
		// Rewiring on every open makes the shared buttons call back to whichever component opened
		// the window last; ProductBImmediate does the same with its own window.
		foreach(tk2dUIItem item in b_Items){
			if(item.name == "Btn_OK") {// 開啟購買視窗
				item.sendMessageTarget = gameObject ;
				item.SendMessageOnClickMethodName = "B_BuyProduct";
			}else if(item.name =="Btn_Close" || item.name == "Btn_No") {
				item.sendMessageTarget = gameObject ;
				item.SendMessageOnClickMethodName = "B_CloseMsg";
			}
		}		
	}
	
	IEnumerator B_BuyProduct (){
		WWWForm form = new WWWForm();
		form.AddField("FB_ID", FBController.fbID);
		string s_ItemID="61001";
		form.AddField("Item_ID", s_ItemID);
		
		WWW url = new WWW(@"http://www.bubblefishes.example/game/BuyItemByPoint2", form);
		yield return url;	
		
		if(string.IsNullOrEmpty(url.error)){
			
				System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string> >  levelsDic = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string> >();
				
				System.Collections.Generic.Dictionary<string,object> levelTargetDic = (System.Collections.Generic.Dictionary<string,object>)Prime31.Json.decode(url.text);
				
				foreach( object levels in (System.Collections.Generic.List<object>) levelTargetDic["body"]){
				 
						System.Collections.Generic.Dictionary<string,object> money = (System.Collections.Generic.Dictionary<string,object>) levels;
						if(!levelsDic.ContainsKey(money["Point"].ToString())){
							//購買邏輯
							if(int.Parse(money["Point"].ToString()) != -1){
								// SendMessage reaches every component on this GameObject that has
								// a PlayAll method, including this one.
								SendMessage ("PlayAll", SendMessageOptions.DontRequireReceiver);
							}else{
								txb_Info.text = "Your   BCoin   is   not   enough!!!";
								txb_Info.Commit();
								B_CloseMsg ();
							}
							//跳出迴圈
							break;
						}
				}
		}
	}	
	
	void B_CloseMsg () {
		if (b_CloseAnimation) {
			b_CloseAnimation.SendMessage ("PlayAll",SendMessageOptions.DontRequireReceiver);
		}
	}
	void B_BuyMsg () {
		if (b_BuyMsgAnimation) {
			b_BuyMsgAnimation.SendMessage ("PlayAll",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void PlayAll () {
		OxygenController.instance.AddOxygen(10);
		if(b_BuyAnimation) {
			b_BuyAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
	}

}
