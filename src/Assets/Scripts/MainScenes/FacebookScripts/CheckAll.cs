/*
 * Sends Set(active) to this object and all its children.
 */
using UnityEngine;

public class CheckAll : MonoBehaviour
{
	void Check(bool active)
	{
		BroadcastMessage("Set", active, SendMessageOptions.DontRequireReceiver);
	}
}
