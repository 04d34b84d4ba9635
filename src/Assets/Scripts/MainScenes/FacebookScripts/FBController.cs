/*
 * Keeps one persistent object that logs in to Facebook and tracks the player's Facebook ID. Login
 * stores a callback and starts a read-permission login, and the session-opened or login-failed
 * event reports the result to that callback. On session open it also asks the Graph API for the
 * player's ID and sends the access token to the game server. Once the ID arrives it is saved in
 * PlayerPrefs and a full sync starts.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class FBController : MonoBehaviour {
	string loginFB_URL = "https://gameserver.example/game/connectFb";

	System.Action<bool> loginCompletionHandler;

	/// <summary>
	/// Filled by the first Awake, or lazily by the instance getter.
	/// </summary>
	static FBController _instance = null;
	
	public static FBController instance {
		get{
			if(_instance == null){
				// The lazy getter builds an object named "FBController", whose Awake then runs the
				// checks below.
				GameObject newObject = new GameObject("FBController", typeof(FBController), typeof(UniqueObject));
				_instance = newObject.GetComponent<FBController>();
			}	
			return _instance;
		}
	}

	/// <summary>
	/// Loaded from PlayerPrefs in Awake and empty when no ID has been saved; other scripts check it
	/// before calling the server.
	/// </summary>
	public static string fbID = null;

	void OnEnable()
	{
		FacebookManager.sessionOpenedEvent += SessionOpenedEvent;
		FacebookManager.loginFailedEvent += LoginFailedEvent;
		FacebookManager.reauthorizationSucceededEvent += ReauthorizationSucceededEvent;
		FacebookManager.reauthorizationFailedEvent += ReauthorizationFailedEvent;
	}

	
	void OnDisable()
	{
		FacebookManager.sessionOpenedEvent -= SessionOpenedEvent;
		FacebookManager.loginFailedEvent -= LoginFailedEvent;
		FacebookManager.reauthorizationSucceededEvent -= ReauthorizationSucceededEvent;
		FacebookManager.reauthorizationFailedEvent -= ReauthorizationFailedEvent;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		// A second copy with the same object name destroys itself, while one with a different name
		// destroys the existing object and takes its place.
		if(_instance == null)
			_instance = this;
		else if(_instance != this)
		{
			if(_instance.gameObject.name == gameObject.name)
				Destroy(gameObject);
			else
			{
				Destroy(_instance.gameObject);
				_instance = this;
			}
		}

		FacebookAndroid.init(true);
		fbID = PlayerPrefs.GetString("FBID", string.Empty);
	}
	
	void SessionOpenedEvent()
	{
		// The callback is never cleared, so later session openings call it again.
		if(loginCompletionHandler != null)
			loginCompletionHandler(true);
		
		Dictionary<string, object> queryParam;
		queryParam = new Dictionary<string, object>()
		{
			{"fields", "id"}
		};
		Facebook.instance.graphRequest("me", HTTPVerb.GET, queryParam, GetSelfFBIDCompletionHandler);
		
		string fbToken = string.Empty;
		fbToken = FacebookAndroid.getAccessToken();
		
		WWWForm form = new WWWForm();
		form.AddField("fb_token", fbToken);
		WWW www = new WWW(loginFB_URL, form);
	}

	void LoginFailedEvent(string error)
	{
		if(loginCompletionHandler != null)
			loginCompletionHandler(false);
	}

	void ReauthorizationSucceededEvent()
	{
	}

	void ReauthorizationFailedEvent(string error)
	{
	}

	void GetSelfFBIDCompletionHandler(string error, object result)
	{
		if(error == null)
		{
			Dictionary<string, object> dict = (Dictionary<string, object>)result;
			fbID = dict["id"].ToString();
			
			PlayerPrefs.SetString("FBID", fbID);

			// The sync starts only after the ID has been stored in both the field and PlayerPrefs.
			Synchronize.SyncAll();
		}
	}

	/// <summary>
	/// Only the most recent callback is kept.
	/// </summary>
	public void Login(System.Action<bool> loginCompletionHandler)
	{
		FacebookAndroid.loginWithReadPermissions(new string[]{"email", "user_about_me", "user_birthday", "user_location", "user_games_activity"});
		this.loginCompletionHandler = loginCompletionHandler;
	}
}
