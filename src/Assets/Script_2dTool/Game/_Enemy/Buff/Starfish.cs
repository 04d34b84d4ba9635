/*
 * Calls Life.StarFishChange once when started; each copy's Start destroys the other Starfish on
 * the object, and a Fail message removes it.
 */
using UnityEngine;

public class Starfish : MonoBehaviour
{
	void Start ()
	{
		Starfish[] starfishs = GetComponents<Starfish>();
		if (starfishs != null && starfishs.Length > 1) {
			foreach (Starfish starfish in starfishs) {
				if (starfish != this) {
					Destroy(starfish);
				}
			}
		}

		Life.instance.StarFishChange();
	}

	void Fail ()
	{
		Destroy(this);
	}
}
