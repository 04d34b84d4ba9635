/*
 * Holds the level's running score. The singleton is set in Awake so other scripts can subscribe in
 * Start, and AddScore passes the new total to subscribers, e.g. 0 plus 10 reports 10.
 */
using UnityEngine;

public class Score : MonoBehaviour {
	public delegate void ScoreDelegate(int score);
	
	public static Score instance;
	[HideInInspector]
	public int totalScore;
	public ScoreDelegate scoreDelegate;
	
	void Awake () {
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
		totalScore = 0;
	}
	
	public void AddScore (int addScore) {
		totalScore += addScore;
		if (scoreDelegate != null)
			scoreDelegate(totalScore);
	}
}
