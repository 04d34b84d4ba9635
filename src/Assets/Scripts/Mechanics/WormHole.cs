/*
 * Only holds a public wormhole number, 1 by default.
 */
using UnityEngine;

public class WormHole : MonoBehaviour
{
	public int wormHoleNumber = 1;
}
