/*
 * Tints the sprite white when the Music value is 1 and gray otherwise, reading PlayerPrefs
 * (default 1) in Start and the return of AudioManager.SetMusic in ChangeMusic.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {

	tk2dSprite sprite;
	
	void Start() {
		if(!sprite)
			sprite = GetComponent<tk2dSprite>();
		sprite.color = PlayerPrefs.GetInt("Music", 1) == 1 ? Color.white : Color.gray;
	}
	void ChangeMusic() {
		if(!sprite)
			sprite = GetComponent<tk2dSprite>();
		sprite.color = AudioManager.instance.SetMusic() == 1 ? Color.white : Color.gray;
	}
}
