/*
 * Moves a Rigidbody back and forth between its start and distance units along direction, at speed
 * units per second with one MovePosition per physics step, and holds still while the game state is
 * HideScene.
 */
using UnityEngine;
using System.Collections;

public class MovingPlate : MonoBehaviour {
	public float speed = 1f;
	public float distance = 1f;
	public Vector3 direction;
	
	Rigidbody rigid;
	
	IEnumerator Start() {
		rigid = rigidbody;
		Vector3 oriPosition = rigid.position;
		Vector3 target = rigid.position + direction * distance;
		Vector3 rightTarget = target;
		Vector3 tempDir = direction;
		tempDir = (target - rigid.position).normalized;
		while(enabled) {
			while(GameManager.gameState == BubbleFishDefinition.eGameState.HideScene) {
				yield return null;
			}
			// Switches the target once the remaining gap is no more than one step, so the plate
			// turns around instead of overshooting.
			if(Vector3.Distance(rigid.position, target) <= tempDir.magnitude * speed * Time.deltaTime) {
				target = target == rightTarget ? oriPosition : rightTarget;
			}
			tempDir = (target - rigid.position).normalized;
			rigid.MovePosition(rigid.position + tempDir * speed * Time.fixedDeltaTime);
			yield return new WaitForFixedUpdate();
		}
	}
}
