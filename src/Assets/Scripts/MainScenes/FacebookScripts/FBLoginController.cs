/*
 * Switches the login, like and result views to match the Facebook session. Start sets the buttons
 * from session validity, and Login starts FBController's login with LoginCompletionHandler as its
 * callback. Logout ends the session and wipes the stored ID and the cached friends list. Sync
 * results arrive through Synchronize.LikeDelegateHandler to show or hide the like button.
 */
using UnityEngine;

public class FBLoginController : MonoBehaviour
{
	public GameObject[] loginButtons;
	public GameObject logoutButton;
	public GameObject likeButton;
	public GameObject connectSuccess;
	public GameObject connectFail;
	public GameObject connecting;

	public static FBLoginController instance;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start()
	{
		if(FacebookAndroid.isSessionValid())
		{
			if(loginButtons != null && loginButtons.Length > 0)
			{
				foreach(GameObject loginButton in loginButtons)
				{
					loginButton.SetActive(false);
				}
			}
		}
		else
		{
			if(likeButton)
				likeButton.SetActive(false);
			if(loginButtons != null && loginButtons.Length > 0)
			{
				foreach(GameObject loginButton in loginButtons)
				{
					loginButton.SetActive(true);
				}
			}
		}
	}

	void OnEnable()
	{
		Synchronize.LikeDelegateHandler += Like;
	}

	void OnDisable()
	{
		Synchronize.LikeDelegateHandler -= Like;
	}

	/// <summary>
	/// true hides the like button; false shows it only while the reward flag is not yet 1.
	/// </summary>
	void Like(bool like)
	{
		if(like)
		{
			if(likeButton)
				likeButton.SetActive(false);
		}
		else
		{
			bool hasGet = PlayerPrefs.GetInt("FBLike", 0) == 1;//if had get reward -> no like button
			if(!hasGet)
			{
				if(likeButton)
					likeButton.SetActive (!hasGet);
			}
		}
	}

	/// <summary>
	/// A PlayAll message sent to this object logs out.
	/// </summary>
	void PlayAll()
	{
		Logout();
	}

	public void Logout()
	{
		if(FacebookAndroid.isSessionValid())
		{
			FacebookAndroid.logout();

			if(likeButton)
				likeButton.SetActive(false);
			
			if(loginButtons != null && loginButtons.Length > 0)
			{
				foreach(GameObject loginButton in loginButtons)
				{
					loginButton.SetActive(true);
				}
			}
		}

		// The ID is cleared even when no session was open.
		PlayerPrefs.SetString("FBID", string.Empty);
		FBController.fbID = string.Empty;

		if(FriendsLevel.list != null)
			FriendsLevel.list.Clear();
		// File.Delete does not throw when the file is absent.
		System.IO.File.Delete(Application.persistentDataPath + "/friendsLevel.fl");
	}

	public void Login()
	{
		//play connecting
		connecting.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
		FBController.instance.Login(LoginCompletionHandler);

		// Reloads the saved ID, which keeps its old value until GetSelfFBIDCompletionHandler
		// stores the new one.
		FBController.fbID = PlayerPrefs.GetString("FBID", string.Empty);
	}

	/// <summary>
	/// Both branches hide every login button, whatever the stored like flag is.
	/// </summary>
	void CheckLike()
	{
		if(PlayerPrefs.GetInt("FBLike", 0) == 0)
		{
			if(loginButtons != null && loginButtons.Length > 0)
			{
				foreach(GameObject loginButton in loginButtons)
				{
					loginButton.SetActive(false);
				}
			}
		}
		else
		{
			if(loginButtons != null && loginButtons.Length > 0)
			{
				foreach(GameObject loginButton in loginButtons)
				{
					loginButton.SetActive(false);
				}
			}
		}
	}

	void LoginCompletionHandler(bool succeed)
	{
		if(succeed)
		{
			connectSuccess.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
			CheckLike();
		}
		else
		{
			connectFail.SendMessage("PlayAll", SendMessageOptions.DontRequireReceiver);
			if(likeButton)
				likeButton.SetActive(false);
			if(loginButtons != null && loginButtons.Length > 0)
			{
				foreach(GameObject loginButton in loginButtons)
				{
					loginButton.SetActive(true);
				}
			}
		}
	}
}
