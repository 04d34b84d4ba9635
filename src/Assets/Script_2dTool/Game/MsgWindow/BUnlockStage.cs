/*
 * Unlocks a stage through a web purchase. B_BuyProduct posts the FB id ("0" when it is empty) and
 * an item id, then decodes the JSON reply. A Point of -1 shows the not-enough-coins text and plays
 * the close animation. Any other value runs B_BuyMsg, which tells stageSelect to unlock, plays
 * this window in reverse, and then has stageSelect recheck its locks. A request error changes
 * nothing.
 */
using UnityEngine;
using System.Collections;

public class BUnlockStage : MonoBehaviour {
	public GameObject stageSelect;
	
	public tk2dTextMesh txb_Info;
	public GameObject b_CloseMsgAnimation;
	
	void B_CloseMsg () {
		if (b_CloseMsgAnimation) {
			b_CloseMsgAnimation.SendMessage ("PlayAll",SendMessageOptions.DontRequireReceiver);
		}
	}
	void B_BuyMsg () {//輸完成功 
		stageSelect.SendMessage ("UnlockStage",SendMessageOptions.DontRequireReceiver);
		SendMessage ("PlayReverse",SendMessageOptions.DontRequireReceiver);	
		stageSelect.SendMessage ("CheckLockStage",SendMessageOptions.DontRequireReceiver);
	}
	
	IEnumerator B_BuyProduct (){
		WWWForm form = new WWWForm();
		form.AddField("FB_ID", FBController.fbID==string.Empty?"0":FBController.fbID);
		form.AddField("Item_ID", 222000);
		WWW url = new WWW(@"http://www.bubblefishes.example/game/BuyItemByPoint2", form);
		// Yielding the WWW suspends the coroutine until the response or an error arrives.
		yield return url;	
		
		if(string.IsNullOrEmpty(url.error)){
			
				System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string> >  levelsDic = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string> >();
				
				System.Collections.Generic.Dictionary<string,object> levelTargetDic = (System.Collections.Generic.Dictionary<string,object>)Prime31.Json.decode(url.text);
				
				// Only the first entry of body decides the outcome, since the loop breaks after
				// handling it; a Point that is not an integer makes int.Parse throw and ends the
				// coroutine.
				foreach( object levels in (System.Collections.Generic.List<object>) levelTargetDic["body"]){
				 
						System.Collections.Generic.Dictionary<string,object> money = (System.Collections.Generic.Dictionary<string,object>) levels;
						if(!levelsDic.ContainsKey(money["Point"].ToString())){
							//購買邏輯
							if(int.Parse(money["Point"].ToString()) != -1){
								B_BuyMsg ();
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
}
