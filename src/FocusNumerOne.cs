/*
 * Broadcasts FocusNumberOne under the rank list to scroll to first place.
 */
using UnityEngine;
using Prime31;

public class FocusNumerOne : MonoBehaviour
{
	void PlayAll()
	{
		FriendRankController.instance.BroadcastMessage("FocusNumberOne",SendMessageOptions.DontRequireReceiver);
	}
}
