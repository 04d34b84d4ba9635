/*
 * Holds Life's conch value at 3 for buffTime seconds (30 more when PlayOffTime is 1), then sets it
 * to 0 and removes itself; each copy's Start destroys the other Conchs on the object.
 */
using UnityEngine;
using System.Collections;

public class Conch : MonoBehaviour
{
	public float buffTime = 30f;

	IEnumerator Start ()
	{
		Conch[] conchs = GetComponents<Conch>();
		if (conchs != null && conchs.Length > 1) {
			foreach (Conch conch in conchs) {
				if (conch != this) {
					Destroy(conch);
				}
			}
		}

		Life.instance.SetConch(3);

		if (PlayerPrefs.GetInt("PlayOffTime", 0) == 1) {
			buffTime += 30;
		}

		yield return new WaitForSeconds(buffTime);

		Life.instance.SetConch(0);

		Destroy(this);
	}

	void Fail ()
	{
		Destroy(this);
	}
}
