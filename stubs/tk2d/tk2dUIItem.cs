// Stand-in for 2D Toolkit's tk2dUIItem and tk2dUITouch: a button the host presses and releases.
using System;
using UnityEngine;

/// <summary>
/// Empty here, unlike 2D Toolkit's tk2dUITouch, which carries the touch's position and phase.
/// </summary>
public struct tk2dUITouch
{
}

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";
	public event Action OnDown;
	public event Action OnClick;
	bool isPressed;

	public void Press(tk2dUITouch touch)
	{
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}
		isPressed = true;
		if (OnDown != null)
		{
			OnDown();
		}
	}

	public void Release()
	{
		if (!isPressed)
		{
			return;
		}
		isPressed = false;
		if (OnClick != null)
		{
			OnClick();
		}
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
		{
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, SendMessageOptions.DontRequireReceiver);
		}
	}
}
