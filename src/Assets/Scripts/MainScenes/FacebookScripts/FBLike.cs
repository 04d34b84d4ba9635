/*
 * Rewards the player for liking the game's Facebook page. It adds one of each of three power-ups,
 * marks the reward as taken, records it on the server when the Facebook ID is known, plays a
 * success animation and opens the page.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class FBLike : MonoBehaviour
{
	public GameObject successAnimation;

	/// <summary>
	/// Same record, flag and animation as Like but without the power-ups, run only when the request
	/// returns no error.
	/// </summary>
	void CompletionHandler(string error, object obj)
	{
		if(error == null)
		{
			if(!System.String.IsNullOrEmpty(FBController.fbID))
			{
				WWWForm form = new WWWForm();
				form.AddField("fb_uid", FBController.fbID);
				WWW www = new WWW("http://gameserver.example/game/recordPageLike", form);//update db
			}

			PlayerPrefs.SetInt("FBLike", 1);
			successAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		}
	}

	void Like()
	{
		Dictionary<string, object> likeParams = new Dictionary<string, object>();
		likeParams.Add("object", "https://www.facebook.com/pages/Example-Game/100000000000000");
		
		// The power-ups are granted before the page opens, without waiting for any result from it.
		PlayerPrefs.SetInt("MorayTimeQuantity", PlayerPrefs.GetInt("MorayTimeQuantity", 0) + 1);//add gift quantity
		PlayerPrefs.SetInt("PlayOffQuantity", PlayerPrefs.GetInt("PlayOffQuantity", 0) + 1);
		PlayerPrefs.SetInt("ComboSmashQuantity", PlayerPrefs.GetInt("ComboSmashQuantity", 0) + 1);

		if(!System.String.IsNullOrEmpty(FBController.fbID))
		{
			WWWForm form = new WWWForm();
			form.AddField("fb_uid", FBController.fbID);
			form.AddField("app_name", "bubblefishes");
			WWW www = new WWW("http://gameserver.example/game/recordPageLike", form);//update db
		}

		// FBLike = 1 makes FBLoginController keep the like button hidden.
		PlayerPrefs.SetInt("FBLike", 1);
		successAnimation.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);

		Application.OpenURL("https://www.facebook.com/100000000000000");
	}
}
