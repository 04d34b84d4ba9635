/*
 * One row of the friend leaderboard. Its GameObject name holds its 1-based position, and that name
 * decides which broadcast entry it shows, whether it survives a shorter list and whether it counts
 * as first place. It fills its text and photo from the matching entry. It hides the gift button on
 * the current player's own row.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class FriendRank : MonoBehaviour
{

	public tk2dTextMesh playerName,rank,score;
	public MeshRenderer photo;
	

	
	public string id;
	public GameObject giftButton;

	/// <summary>
	/// Removes rows named above the new entry count: for 3 entries, rows "4" and "5" remove
	/// themselves. A name that is not a number makes Convert throw.
	/// </summary>
	void DestroyUnnecessary(int count)
	{
		if(System.Convert.ToInt32(name) > count)
		{
			Destroy(gameObject);
		}
		
	}
	
	void SetInfo(Dictionary<string,object> info)
	{
		// Every row receives every entry, and only the row whose name equals the entry's POSITION
		// takes it.
		if(info["POSITION"].ToString() == name)
		{
			string myFB_UID ="";
			myFB_UID = FBController.fbID;	
		
			id = info["FB_UID"].ToString();
			playerName.text = info["NAME"].ToString();
			playerName.Commit();
			
			rank.text = info["POSITION"].ToString();
			rank.Commit();
			
			score.text = info["SCORE"].ToString();
			score.Commit();
		
			FBPicture.instance.GetPlayerPicture(id,SetPicture);
			
			if(id == myFB_UID)
			{
				giftButton.SetActive(false);
			}
			else
			{
				giftButton.SetActive(true);
			}
		}
	}
	
	void FocusMe()
	{
		// Only the current player's row asks its parents to scroll to it.
		if(id == FBController.fbID)
		{
			SendMessageUpwards("Focus",transform.position,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void FocusNumberOne()
	{
		if(name == "1")
		{
			SendMessageUpwards("Focus",transform.position,SendMessageOptions.DontRequireReceiver);	
		}
	}
	
	
	void SetPicture(Texture2D texture)
	{
		photo.material.mainTexture = texture;
	}
}
