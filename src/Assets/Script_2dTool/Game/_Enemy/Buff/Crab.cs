/*
 * Removes itself after buffTime seconds (30 more when PlayOffTime is 1), or at once on Fail or
 * BuffCover; each copy's Start destroys the other Crabs on the object.
 */
using UnityEngine;
using System.Collections;

public class Crab : MonoBehaviour
{
	public float buffTime = 30f;

	IEnumerator Start ()
	{
		Crab[] crabs = GetComponents<Crab>();
		if (crabs != null && crabs.Length > 1) {
			foreach (Crab crab in crabs) {
				if (crab != this) {
					Destroy(crab);
				}
			}
		}

		if (PlayerPrefs.GetInt("PlayOffTime", 0) == 1) {
			buffTime += 30;
		}

		yield return new WaitForSeconds(buffTime);

		Destroy(this);
	}

	void Fail ()
	{
		Destroy(this);
	}

	public void BuffCover ()
	{
		Fail();
	}
}
