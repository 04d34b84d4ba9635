/*
 * Keeps one static game state that every script shares, with no checks.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	private static BubbleFishDefinition.eGameState myGameState;
	public static BubbleFishDefinition.eGameState gameState {
		get {
			return myGameState;
		}
		set {
			myGameState = value;
		}
	}
}
