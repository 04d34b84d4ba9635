/*
 * Keeps one billing initialiser across scene loads: a newcomer with the same name destroys itself,
 * while one with another name replaces the old one. Start initialises GoogleIAB with key.
 */
using UnityEngine;

public class IABInitial : MonoBehaviour {

	public static IABInitial instance;
	public string key;
	
	void Awake() {
		DontDestroyOnLoad(gameObject);
		if(instance == null) {
			instance = this;	
		}
		else if(instance != this) {
			if(instance.gameObject.name == gameObject.name) {
				Destroy(gameObject);
			}else {
				Destroy(instance.gameObject);
				instance = this;
			}
		}
	}
	
	void Start() {
		GoogleIAB.init(key);
	}
}
