/*
 * Keeps one object per GameObject name across scene loads: a newcomer whose name maps to a
 * different live object destroys itself, otherwise it is registered and kept.
 */
using UnityEngine;
using System.Collections.Generic;

public class UniqueObject : MonoBehaviour
{
	static Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

	void Awake ()
	{
		GameObject kept;
		if (objects.TryGetValue(gameObject.name, out kept) && kept != null && kept != gameObject) {
			Destroy(gameObject);
			return;
		}

		objects[gameObject.name] = gameObject;
		DontDestroyOnLoad(gameObject);
	}
}
