/*
 * Keeps live counts of bubbles and fish bubbles in a singleton set in Awake. Bubble lowers the
 * counts, and a fish count that drops to exactly zero ends the combo and calls finishGameDelegate.
 */
using UnityEngine;
 
public class BubbleController : MonoBehaviour {
	public delegate void FinishGameDelegate();
	
	public static BubbleController instance;
	
	[HideInInspector]
	public int bubbleCount;
	
	public int bubbleLimit = 150;
	public int fishCount;
	
	public FinishGameDelegate finishGameDelegate;
	
	private void Awake(){
		instance = this;
	}
	
	public void DestroyBubble(){
		bubbleCount--;
	}
	
	public void DestroyFishBubble(){
		fishCount--;
		
		if(fishCount == 0){
			Combo.instance.OnCombo(0);
			
            if(finishGameDelegate != null)
				finishGameDelegate();
		}
	}
	
	public void AddBubble(){
		++bubbleCount;
	}
	
	public void AddFish(){
		++fishCount;
	}
	
	public bool IsBubbleLimit(){
		return (bubbleCount >= bubbleLimit);
	}
	
	/// <summary>
	/// Each Fish-tagged object that has a parent gets a 40% chance of a new type; Random.Range(1,
	/// 6) yields 1 to 5, Crab through Conch. The Bubble is found two parents up, where
	/// Bubble.fishType places its fish.
	/// </summary>
	public void TransformFish(){
		GameObject[] fishs = GameObject.FindGameObjectsWithTag("Fish");
		for(int i = 0; i < fishs.Length; i++){
			if(Random.value < 0.4f && fishs[i].transform.parent != null){ // bubble
				fishs[i].transform.parent.parent.GetComponent<Bubble>().fishType = (BubbleFishDefinition.eFishType)Random.Range(1, 6);
			}
		}
	}
}
