/*
 * Each click steps the sprite through Help2 to Help6, then wraps to Help1.
 */
using UnityEngine;

public class Help : MonoBehaviour {
	public tk2dSprite	sprite;
	int	index = 1;
	
	void OnClick () {
		index++;
		if (index > 6) {
			index = 1;
		}
		sprite.SetSprite("Help" + index);
	}
}
