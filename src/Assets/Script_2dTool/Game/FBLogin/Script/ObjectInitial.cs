/*
 * Sets UI objects by login state, judged only by whether FBController.fbID is empty. Objects in
 * obj_Hidden show only with an id, and objects in obj_Logout_Show only without one. LoginAndLogout
 * sets both groups, LoginAndLogout2 first blanks every txb_Clear text and then sets both, and
 * Initial blanks the texts but sets only obj_Hidden. Reload restarts the game by loading scene
 * index 0.
 */
using UnityEngine;

public class ObjectInitial : MonoBehaviour {
	public tk2dTextMesh[] txb_Clear;
	public GameObject[] obj_Hidden;
	public GameObject[] obj_Logout_Show;
	
	void Initial() {
		// 清空字串
		for(int i = 0;i < txb_Clear.Length;i++){
			txb_Clear[i].text = string.Empty;
			// A tk2dTextMesh does not redraw until Commit is called, so each cleared text is
			// committed right away.
			txb_Clear[i].Commit();
		}
		// 隱藏東西
		for(int i = 0;i < obj_Hidden.Length;i++){
			obj_Hidden[i].SetActive(!string.IsNullOrEmpty(FBController.fbID));
		}
	}
	
	void LoginAndLogout() {
		for(int i = 0;i < obj_Hidden.Length;i++){
			if(string.IsNullOrEmpty(FBController.fbID)){
				obj_Hidden[i].SetActive(false);
			}else{
				obj_Hidden[i].SetActive(true);
			}
		}
		for(int i = 0;i < obj_Logout_Show.Length;i++){
			if(string.IsNullOrEmpty(FBController.fbID)){
				obj_Logout_Show[i].SetActive(true);
			}else{
				obj_Logout_Show[i].SetActive(false);
			}
		}
	}
	
	void LoginAndLogout2() {
		// 清空字串
		for(int i = 0;i < txb_Clear.Length;i++){
			txb_Clear[i].text = string.Empty;
			txb_Clear[i].Commit();
		}
		// 隱藏東西
		for(int i = 0;i < obj_Hidden.Length;i++){
			if(string.IsNullOrEmpty(FBController.fbID)){
				obj_Hidden[i].SetActive(false);
			}else{
				obj_Hidden[i].SetActive(true);
			}
		}
		// 登入登出
		for(int i = 0;i < obj_Logout_Show.Length;i++){
			if(string.IsNullOrEmpty(FBController.fbID)){
				obj_Logout_Show[i].SetActive(true);
			}else{
				obj_Logout_Show[i].SetActive(false);
			}
		}
	}
	
	void Reload() {
		Application.LoadLevel(0);
	}
}
