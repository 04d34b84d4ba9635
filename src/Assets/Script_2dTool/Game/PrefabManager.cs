/*
 * Lets other scripts look up prefabs by name through a static instance, as Pipe does for Bubble
 * and Monster. GetPrefab matches the exact, case-sensitive name and returns null for any other
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class PrefabManager : MonoBehaviour {

	public GameObject bubblePrefab;
	public GameObject crabPrefab;
	public GameObject starfishPrefab;
	public GameObject morayPrefab;
	public GameObject seaUrchinPrefab;
	public GameObject conchPrefab;
	public GameObject clownfishPrefab;
	public GameObject squidPrefab;
	public GameObject tropicalFishPrefab;
	public GameObject blowfishPrefab;
	public GameObject monsterPrefab;
	
	public static PrefabManager instance;
	
	void Awake() {
		instance = this;
	}
	
	/// <summary>
	/// In edit mode, instance can be null, for example after a script reload clears static fields,
	/// so Update sets it again; in play mode, Awake sets it.
	/// </summary>
	void Update() {
		if(Application.isPlaying)
			return;
		if(instance == null)
			instance = this;
	}
	
	public GameObject GetPrefab(string name) {
		switch(name) {
		case "Crab":
			return crabPrefab;
		case "Starfish":
			return starfishPrefab;
		case "Moray":
			return morayPrefab;
		case "SeaUrchin":
			return seaUrchinPrefab;
		case "Conch":
			return conchPrefab;
		case "Bubble":
			return bubblePrefab;
		case "Clownfish":
			return clownfishPrefab;
		case "Squid":
			return squidPrefab;
		case "TropicalFish":
			return tropicalFishPrefab;
		case "Blowfish":
			return blowfishPrefab;
		case "Monster":
			return monsterPrefab;
		default:
			return null;
		}
	}
}
