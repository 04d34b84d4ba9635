/*
 * Toggles the stored control choice GControl between 1 and 0, treating a missing value as 1, and
 * rewrites the label to match. The two label strings differ only in which option carries the odd
 * colour tag.
 */
using UnityEngine;

public class ChangeControl : MonoBehaviour {
	
	public tk2dTextMesh text;
	
	void Start()
	{
		if(PlayerPrefs.GetInt("GControl", 1) == 1)
		{
			text.text = "^Cab0d80ffG-sensor^Cab0d80ff/^C00ffff7fTouch Scr";
			text.Commit();
		}
		else
		{
			text.text = "^C00ffff7fG-sensor^Cab0d80ff/^Cab0d80ffTouch Scr";
			text.Commit();
		}
	}
	
	void OnClick()
	{
		if(PlayerPrefs.GetInt("GControl", 1) == 1)
		{
			PlayerPrefs.SetInt("GControl", 0);
			text.text = "^C00ffff7fG-sensor^Cab0d80ff/^Cab0d80ffTouch Scr";
			text.Commit();
		}
		else
		{
			PlayerPrefs.SetInt("GControl", 1);
			text.text = "^Cab0d80ffG-sensor^Cab0d80ff/^C00ffff7fTouch Scr";
			text.Commit();
		}
	}
}
