// Stand-in for NGUI's UIButton, UISlicedSprite, UIFilledSprite, UICheckbox, UIDraggableCamera and UIDragCamera.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public Color pressed;
}

public class UISlicedSprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class UIFilledSprite : MonoBehaviour
{
	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UICheckbox : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	bool mChecked = true;

	public void Set(bool state)
	{
		if (state == mChecked)
		{
			return;
		}
		mChecked = state;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
		{
			eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnClick()
	{
		Set(!mChecked);
	}
}

public class UIDraggableCamera : MonoBehaviour
{
	/// <summary>
	/// Empty here; NGUI uses press and release to start and end dragging the camera.
	/// </summary>
	public void Press(bool isPressed)
	{
	}
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}
