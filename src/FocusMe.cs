/*
 * Broadcasts FocusMe under the rank list to scroll to the player.
 */
using UnityEngine;
using Prime31;

public class FocusMe : MonoBehaviour
{
	void PlayAll()
	{
		FriendRankController.instance.BroadcastMessage("FocusMe",SendMessageOptions.DontRequireReceiver);
	}
}
