/*
 * Spawns each of the pipeObjects in order at this pipe's position. For each entry it waits for the
 * Start game state and then interval seconds, broadcasts Play to the parent's hierarchy, waits
 * discharge seconds and broadcasts the next index. It then spawns a Bubble, with its type, an
 * optional fish, a random upward speed and an optional disappear time, or a Monster, with its type
 * and an optional life.
 */
using UnityEngine;
using System.Collections;

public class Pipe : MonoBehaviour {
	[System.Serializable]
	public class PipeObject {
		public BubbleFishDefinition.ePipeType type;
		public BubbleFishDefinition.eFishType fish;
		public BubbleFishDefinition.eBubbleType bubbleType;
		public BubbleFishDefinition.eMonsterType monsterType;
		public int monsterLife = 1;
		public bool useMonsterLife = false;
		public float disappearTime = 0f;
		public float interval = 10f;
		public float discharge = 5f;
	}
	
	public PipeObject[] pipeObjects;
	
	IEnumerator Start() {
		foreach(PipeObject pipeObject in pipeObjects) {
			// The state is checked only before each entry, not during its waits.
			while(GameManager.gameState != BubbleFishDefinition.eGameState.Start) {
				yield return null;
			}
			yield return new WaitForSeconds(pipeObject.interval);
			// The index is taken from enum value v as |v - 5|, raised by one if even: v = 2 gives
			// 3, so clips 3 then 4 play, and v = 5 gives 0, raised to 1, so clips 1 then 2 play.
			int index = pipeObject.type == BubbleFishDefinition.ePipeType.Bubble ? (int)pipeObject.bubbleType : (int)pipeObject.monsterType;
			index = Mathf.Abs(index - 5);
			index = index % 2 == 1 ? index : index + 1;
			transform.parent.BroadcastMessage("Play", index, SendMessageOptions.DontRequireReceiver);
			yield return new WaitForSeconds(pipeObject.discharge);
			transform.parent.BroadcastMessage("Play", index+1, SendMessageOptions.DontRequireReceiver);
			if(pipeObject.type == BubbleFishDefinition.ePipeType.Bubble) {
				Bubble bubble = ((GameObject)Instantiate(PrefabManager.instance.GetPrefab("Bubble"), transform.position, Quaternion.identity)).GetComponent<Bubble>();
				bubble.bubbleType = pipeObject.bubbleType;
				bubble.rigidbody.isKinematic = false;
				bubble.rigidbody.velocity = transform.up * Random.value;
				if(pipeObject.fish != BubbleFishDefinition.eFishType.None) {
					BubbleController.instance.AddFish();
					bubble.fishType = pipeObject.fish;
				}else {
					BubbleController.instance.AddBubble();
				}
				if(pipeObject.disappearTime > 0)
					bubble.SendMessage("Disappear", pipeObject.disappearTime, SendMessageOptions.DontRequireReceiver);
			}else if(pipeObject.type == BubbleFishDefinition.ePipeType.Monster) {
				Monster monster = ((GameObject)Instantiate(PrefabManager.instance.GetPrefab("Monster"), transform.position, Quaternion.identity)).GetComponent<Monster>();
				monster.monsterType = pipeObject.monsterType;
				if(pipeObject.useMonsterLife)
					monster.life = pipeObject.monsterLife;
			}
		}
	}
}
