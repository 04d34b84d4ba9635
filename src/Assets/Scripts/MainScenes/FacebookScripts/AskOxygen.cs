/*
 * Shows the ask-for-oxygen button only while a Facebook session is valid and shows the connect
 * object otherwise, checking again on enable and after each login or reauthorization result. Ask
 * opens an apprequests dialog with data "211001", whose leading 2 makes FBDialog post it as an
 * ask.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class AskOxygen : MonoBehaviour
{
	public GameObject askButton;
	public GameObject connectObject;

	void OnEnable()
	{
		// listen to some events so we can update the button appropriately
		FacebookManager.sessionOpenedEvent += ShowButton;
		FacebookManager.loginFailedEvent += LoginFail;
		FacebookManager.reauthorizationSucceededEvent += ShowButton;
		FacebookManager.reauthorizationFailedEvent += LoginFail;
		
		ShowButton();
	}
	
	
	void OnDisable()
	{
		FacebookManager.sessionOpenedEvent -= ShowButton;
		FacebookManager.loginFailedEvent -= LoginFail;
		FacebookManager.reauthorizationSucceededEvent -= ShowButton;
		FacebookManager.reauthorizationFailedEvent -= LoginFail;
	}

	void Ask()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("title", "Ask friend for oxygen bottle.");
		parameters.Add("message", "Please help me! more oxygen bottle, plz!");
		parameters.Add("data", "211001");
		// FBDialog chooses the ask endpoint from the data prefix before it looks at this reply
		// flag.
		FBDialog.instance.Dialog("apprequests", parameters, false);
	}

	void ShowButton()
	{
		if(FacebookAndroid.isSessionValid())
		{
			askButton.SetActive(true);
			connectObject.SetActive(false);
		}
		else
		{
			askButton.SetActive(false);
			connectObject.SetActive(true);
		}
	}

	void LoginFail(string fail)
	{
		ShowButton();
	}
}
