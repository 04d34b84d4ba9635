/*
 * Timed buff that sets Life's sea urchin value to 3, waits buffTime seconds (30 more if
 * PlayOffTime is set), then resets the value to 0 and removes itself. A newly added component
 * destroys the older ones on the object, restarting the timer, and the sound plays only when no
 * other component was present.
 */
using UnityEngine;
using System.Collections;

public class SeaUrchin : MonoBehaviour
{
	public float buffTime = 30f;

	IEnumerator Start ()
	{
		SeaUrchin[] seaUrchins = GetComponents<SeaUrchin>();
		if (seaUrchins != null && seaUrchins.Length > 1) {
			foreach (SeaUrchin seaUrchin in seaUrchins) {
				if (seaUrchin != this) {
					Destroy(seaUrchin);
				}
			}
		} else {
			AudioManager.instance.Play("Ball_Change_up");
		}
		
		Life.instance.SetSeaUrchin(3);
		
		if (PlayerPrefs.GetInt("PlayOffTime", 0) == 1) {
			buffTime += 30;
		}
		
		yield return new WaitForSeconds(buffTime);
		
		Life.instance.SetSeaUrchin(0);
		
		Destroy(this);
	}
	
	/// <summary>
	/// Destroying the component also stops the Start coroutine, so its reset to 0 does not run on
	/// this path.
	/// </summary>
	void Fail ()
	{
		Destroy(this);
	}
}
