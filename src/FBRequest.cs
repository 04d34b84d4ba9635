/*
 * Fills one row of the incoming-request list from the entry of UnReadRequests.requestList at the
 * row's own index in the table, showing a title, a message, an item icon and the sender's photo.
 * Each entry's data string holds a one-character request type followed by an item code; type "1"
 * is shown as a gift and type "2" as a help request. SetInfo also registers the row with
 * AcceptRequest, and SetState and DestroyFinishRequest later add or remove that registration.
 * SetInfo must therefore run first, because it fills item, requestID and senderID. When the row is
 * destroyed, it unhooks SetInfo from the table's onReposition.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class FBRequest : MonoBehaviour
{
	public tk2dTextMesh title;
	public tk2dTextMesh message;	
	public MeshRenderer photo;
	public tk2dSprite itemSprite;
	public UISlicedSprite background;
	
	public UITable table;
	
	/// <summary>
	/// SetInfo fills the item code, request type, sender key and request id, and SetState and
	/// DestroyFinishRequest reuse them. Until SetInfo runs, requestType is "1" and the other three
	/// are empty.
	/// </summary>
	private string item = string.Empty;
	private string requestType = "1";
	private string senderID = string.Empty;
	private string requestID = string.Empty;
	
	/// <summary>
	/// Markup strings spliced into the message text around names, so a name shows in a different
	/// colour from the text around it.
	/// </summary>
	private string yellowColor = "^CFFFF00FF";
	private string blackColor = "^C000000FF";

	void OnDestroy()
	{
		table.onReposition -= SetInfo;
	}
	
	public void SetInfo()
	{
		// The row's position among the table's children picks the entry, so the order of the
		// table's children must match the order of requestList.
		KeyValuePair<string,object> info = UnReadRequests.requestList[table.children.IndexOf(transform)];
		
		senderID = info.Key;
		
		Dictionary<string,object> data = (Dictionary<string,object>)info.Value;
		
		requestID = data["id"].ToString();
		// For data "121001", the item is "21001" and the type (next line) is "1". An empty data
		// string makes Substring throw here.
		item = data["data"].ToString().Substring(1);
		requestType = data["data"].ToString().Substring(0,1);
		
		// An unknown item code matches no case and leaves the text and sprite as they were. The
		// background, registration and photo steps below still run for it.
		switch(item)
		{
			case "11001":
			
				if(requestType == "1")
				{
					title.text = "You got a gift!";title.Commit();
					message.text = yellowColor + ((Dictionary<string,object>)data["from"])["name"].ToString() + blackColor + " send you an oxygen bottle.";message.Commit();
				}
				else
				{
					title.text = "I need an oxygen bottle!";title.Commit();
					message.text = "I need more oxygen bottle, would you like to help me?";message.Commit();
				}
				itemSprite.SetSprite("Oxygen");
				
				break;
				
			case "21001":
			
				// For these items the type only changes the title. The message names the sender as
				// giver for both types.
				title.text = requestType == "1"?"You got a gift!":"I need help!";title.Commit();
				message.text = yellowColor + ((Dictionary<string,object>)data["from"])["name"].ToString() +blackColor +" send you a gift("+yellowColor+"Eel Time"+blackColor+").";message.Commit();
				itemSprite.SetSprite("MorayTime");
			
				break;
				
			case "21002":
			
				title.text = requestType == "1"?"You got a gift!":"I need help!";title.Commit();
				message.text = yellowColor + ((Dictionary<string,object>)data["from"])["name"].ToString() +blackColor +" send you a gift("+yellowColor+"Prolonging effect time"+blackColor+").";message.Commit();
				itemSprite.SetSprite("PlayOff");
				
				break;
				
			case "21003":
			
				title.text = requestType == "1"?"You got a gift!":"I need help!";title.Commit();
				message.text = yellowColor + ((Dictionary<string,object>)data["from"])["name"].ToString() +blackColor +" send you a gift("+yellowColor+"Combo fuzion"+blackColor+").";message.Commit();
				itemSprite.SetSprite("ComboSmash");
				
				break;
				
			case "22001":
			
				// Type "1" names the sender as the giver of the item. Any other type asks the user
				// to help the sender unlock a level.
				if(requestType == "1")
				{
					title.text = "Some one help you!";title.Commit();
					message.text = yellowColor + ((Dictionary<string,object>)data["from"])["name"].ToString() +blackColor +" gave you an item("+yellowColor+"Pearl"+blackColor+")to unlock levels.";message.Commit();
				}
				else
				{
					title.text = "I need help!";title.Commit();
					message.text = "Help "+yellowColor + ((Dictionary<string,object>)data["from"])["name"].ToString() +blackColor +" to unlock the next level.";message.Commit();
				}
				itemSprite.SetSprite("Pearl");
				
				break;
				
			case "22002":
			
				if(requestType == "1")
				{
					title.text = "Some one help you!";title.Commit();
					message.text = yellowColor + ((Dictionary<string,object>)data["from"])["name"].ToString() +blackColor +" gave you an item("+yellowColor+"Treasure Chest"+blackColor+")to unlock levels.";message.Commit();
				}
				else
				{
					title.text = "I need help!";title.Commit();
					message.text = "Help "+yellowColor + ((Dictionary<string,object>)data["from"])["name"].ToString() +blackColor +" to unlock the next level.";message.Commit();
				}
				itemSprite.SetSprite("Chest");
				
				break;
				
			case "22003":
			
				if(requestType == "1")
				{
					title.text = "Some one help you!";title.Commit();
					message.text = yellowColor + ((Dictionary<string,object>)data["from"])["name"].ToString() +blackColor +" gave you an item("+yellowColor+"Poseidon's Ring"+blackColor+")to unlock levels.";message.Commit();
				}
				else
				{
					title.text = "I need help!";title.Commit();
					message.text = "Help "+yellowColor + ((Dictionary<string,object>)data["from"])["name"].ToString() +blackColor +" to unlock the next level.";message.Commit();
				}
				itemSprite.SetSprite("Ring");
				
				break;
		}
		
		// A type "1" row gets a tinted background and registers as a gift to take. A type "2" row
		// stays white and registers as a request to accept. Any other type changes neither and
		// registers nothing.
		if(requestType == "1")
		{
			background.color = new Color(251f/255f,237f/255f,105f/255f);
			GetComponent<UIButton>().pressed = new Color(251f/255f,232f/255f,52f/255f);
			AcceptRequest.instance.SetTakeGift(item,requestID,senderID);
		}
		else if( requestType == "2")
		{
			background.color = Color.white;
			GetComponent<UIButton>().pressed = new Color(251f/255f,112f/255f,226f/255f);
			AcceptRequest.instance.SetAcceptRequest(item,requestID,senderID);
		}
		
		// The picture arrives through the callback, so the photo keeps its old texture until
		// FBPicture calls LoadPictureCompleted.
		FBPicture.instance.GetPlayerPicture(senderID,LoadPictureCompleted);
	}
	
	void LoadPictureCompleted(Texture2D picture)
	{
		photo.material.mainTexture = picture;
	}
	
	/// <summary>
	/// Passing true registers the row again, as SetInfo does, and false removes it. The request
	/// type picks the gift list or the request list.
	/// </summary>
	void SetState(bool state)
	{
		if(state)
		{
			if(requestType == "1")
			{
				AcceptRequest.instance.SetTakeGift(item,requestID,senderID);
			}
			else if( requestType == "2")
			{
				AcceptRequest.instance.SetAcceptRequest(item,requestID,senderID);
			}
		}
		else
		{
			if(requestType == "1")
			{
				AcceptRequest.instance.RemoveTakeGift(item,requestID);
			}
			else if( requestType == "2")
			{
				AcceptRequest.instance.RemoveAcceptRequest(item,requestID);
			}
		}
		
	}
	
	/// <summary>
	/// Takes a comma-separated id list and matches whole elements only: for "12,34", the id "34"
	/// matches but "3" does not. On a match, the row unregisters and then destroys itself.
	/// </summary>
	void DestroyFinishRequest(string requestIDs)
	{
		if(System.Array.IndexOf(requestIDs.Split(','), requestID) >= 0)
		{
			if(requestType == "1")
			{
				AcceptRequest.instance.RemoveTakeGift(item,requestID);
			}
			else if( requestType == "2")
			{
				AcceptRequest.instance.RemoveAcceptRequest(item,requestID);
			}
			Destroy(gameObject);
		}
	}
}
