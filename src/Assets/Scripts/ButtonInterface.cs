/*
 * Forwards press and release events to the tk2dUIItem on the same object. A click releases it, and
 * the remaining handlers do nothing.
 */
using UnityEngine;
 
public class ButtonInterface : MonoBehaviour 
{
    public tk2dUIItem button;

    void Start () 
    {
        button = GetComponent<tk2dUIItem>();
    }
    void OnClick () 
    {
      button.Release();
    }
	void OnPress(bool isDown)
	{
		if(isDown)
			button.Press(new tk2dUITouch());
		else
			button.Release();
	}
	void OnSelect(bool selected)
	{
	}
	void OnDoubleClick()
	{
	}
	void OnDrag(Vector2 delta)
	{
	}
	void OnDrop(GameObject target)
	{
	}
}
