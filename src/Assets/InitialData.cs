/*
 * Writes default values to PlayerPrefs when the object wakes. The pearl, chest and ring quantities
 * are rewritten on every Awake. The level target scores are written only while the Initial flag is
 * 0, and the flag is set afterward, so they are written once per save. A last check clears the
 * star value for level 1-15 whenever level 1-14 has no star value.
 */
using UnityEngine;

public class InitialData : MonoBehaviour {
	void Awake () {
		// These run outside the Initial check, so any change made to these keys elsewhere is
		// overwritten with the same twelve values on the next Awake.
		PlayerPrefs.SetInt("Pearl1Quantity", 3);
		PlayerPrefs.SetInt("Pearl2Quantity", 10);
		PlayerPrefs.SetInt("Pearl3Quantity", 20);
		PlayerPrefs.SetInt("Pearl4Quantity", 30);
		PlayerPrefs.SetInt("Chest1Quantity", 3);
		PlayerPrefs.SetInt("Chest2Quantity", 10);
		PlayerPrefs.SetInt("Chest3Quantity", 20);
		PlayerPrefs.SetInt("Chest4Quantity", 30);
		PlayerPrefs.SetInt("Ring1Quantity", 3);
		PlayerPrefs.SetInt("Ring2Quantity", 10);
		PlayerPrefs.SetInt("Ring3Quantity", 20);
		PlayerPrefs.SetInt("Ring4Quantity", 30);
		// GetInt returns 0 for a missing key, so a new save enters this block; this does not
		// depend on the order of Awake across scenes.
		if (PlayerPrefs.GetInt("Initial", 0) == 0) {
			// The keys follow the pattern "Level W-N Target Score", with worlds 1 to 5 and levels
			// 1 to 15. That makes 75 entries, and each value is the target for that level.
			PlayerPrefs.SetInt("Level 1-1 Target Score", 50);
			PlayerPrefs.SetInt("Level 1-2 Target Score", 80);
			PlayerPrefs.SetInt("Level 1-3 Target Score", 130);
			PlayerPrefs.SetInt("Level 1-4 Target Score", 90);
			PlayerPrefs.SetInt("Level 1-5 Target Score", 130);
			PlayerPrefs.SetInt("Level 1-6 Target Score", 140);
			PlayerPrefs.SetInt("Level 1-7 Target Score", 70);
			PlayerPrefs.SetInt("Level 1-8 Target Score", 230);
			PlayerPrefs.SetInt("Level 1-9 Target Score", 70);
			PlayerPrefs.SetInt("Level 1-10 Target Score", 50);
			PlayerPrefs.SetInt("Level 1-11 Target Score", 90);
			PlayerPrefs.SetInt("Level 1-12 Target Score", 95);
			PlayerPrefs.SetInt("Level 1-13 Target Score", 110);
			PlayerPrefs.SetInt("Level 1-14 Target Score", 70);
			PlayerPrefs.SetInt("Level 1-15 Target Score", 180);
			PlayerPrefs.SetInt("Level 2-1 Target Score", 250);
			PlayerPrefs.SetInt("Level 2-2 Target Score", 180);
			PlayerPrefs.SetInt("Level 2-3 Target Score", 90);
			PlayerPrefs.SetInt("Level 2-4 Target Score", 80);
			PlayerPrefs.SetInt("Level 2-5 Target Score", 80);
			PlayerPrefs.SetInt("Level 2-6 Target Score", 160);
			PlayerPrefs.SetInt("Level 2-7 Target Score", 160);
			PlayerPrefs.SetInt("Level 2-8 Target Score", 80);
			PlayerPrefs.SetInt("Level 2-9 Target Score", 50);
			PlayerPrefs.SetInt("Level 2-10 Target Score", 180);
			PlayerPrefs.SetInt("Level 2-11 Target Score", 100);
			PlayerPrefs.SetInt("Level 2-12 Target Score", 120);
			PlayerPrefs.SetInt("Level 2-13 Target Score", 100);
			PlayerPrefs.SetInt("Level 2-14 Target Score", 130);
			PlayerPrefs.SetInt("Level 2-15 Target Score", 60);
			PlayerPrefs.SetInt("Level 3-1 Target Score", 250);
			PlayerPrefs.SetInt("Level 3-2 Target Score", 60);
			PlayerPrefs.SetInt("Level 3-3 Target Score", 210);
			PlayerPrefs.SetInt("Level 3-4 Target Score", 130);
			PlayerPrefs.SetInt("Level 3-5 Target Score", 80);
			PlayerPrefs.SetInt("Level 3-6 Target Score", 60);
			PlayerPrefs.SetInt("Level 3-7 Target Score", 100);
			PlayerPrefs.SetInt("Level 3-8 Target Score", 55);
			PlayerPrefs.SetInt("Level 3-9 Target Score", 50);
			PlayerPrefs.SetInt("Level 3-10 Target Score", 180);
			PlayerPrefs.SetInt("Level 3-11 Target Score", 140);
			PlayerPrefs.SetInt("Level 3-12 Target Score", 110);
			PlayerPrefs.SetInt("Level 3-13 Target Score", 60);
			PlayerPrefs.SetInt("Level 3-14 Target Score", 220);
			PlayerPrefs.SetInt("Level 3-15 Target Score", 90);
			PlayerPrefs.SetInt("Level 4-1 Target Score", 180);
			PlayerPrefs.SetInt("Level 4-2 Target Score", 120);
			PlayerPrefs.SetInt("Level 4-3 Target Score", 150);
			PlayerPrefs.SetInt("Level 4-4 Target Score", 230);
			PlayerPrefs.SetInt("Level 4-5 Target Score", 130);
			PlayerPrefs.SetInt("Level 4-6 Target Score", 90);
			PlayerPrefs.SetInt("Level 4-7 Target Score", 180);
			PlayerPrefs.SetInt("Level 4-8 Target Score", 120);
			PlayerPrefs.SetInt("Level 4-9 Target Score", 50);
			PlayerPrefs.SetInt("Level 4-10 Target Score", 50);
			PlayerPrefs.SetInt("Level 4-11 Target Score", 40);
			PlayerPrefs.SetInt("Level 4-12 Target Score", 200);
			PlayerPrefs.SetInt("Level 4-13 Target Score", 60);
			PlayerPrefs.SetInt("Level 4-14 Target Score", 150);
			PlayerPrefs.SetInt("Level 4-15 Target Score", 150);
			PlayerPrefs.SetInt("Level 5-1 Target Score", 130);
			PlayerPrefs.SetInt("Level 5-2 Target Score", 320);
			PlayerPrefs.SetInt("Level 5-3 Target Score", 390);
			PlayerPrefs.SetInt("Level 5-4 Target Score", 90);
			PlayerPrefs.SetInt("Level 5-5 Target Score", 90);
			PlayerPrefs.SetInt("Level 5-6 Target Score", 100);
			PlayerPrefs.SetInt("Level 5-7 Target Score", 180);
			PlayerPrefs.SetInt("Level 5-8 Target Score", 150);
			PlayerPrefs.SetInt("Level 5-9 Target Score", 120);
			PlayerPrefs.SetInt("Level 5-10 Target Score", 140);
			PlayerPrefs.SetInt("Level 5-11 Target Score", 280);
			PlayerPrefs.SetInt("Level 5-12 Target Score", 210);
			PlayerPrefs.SetInt("Level 5-13 Target Score", 250);
			PlayerPrefs.SetInt("Level 5-14 Target Score", 200);
			PlayerPrefs.SetInt("Level 5-15 Target Score", 560);
			
			// Setting the flag only after all targets are written means a session that ends
			// partway through repeats the whole block on the next Awake.
			PlayerPrefs.SetInt("Initial", 1);
		}
		// This runs on every Awake: when level 1-14 has a star value of 0 or none, the star value
		// for level 1-15 is forced to 0, even if one was saved earlier.
		if (PlayerPrefs.GetInt("Level 1-14 Star", 0) == 0) {
			PlayerPrefs.SetInt("Level 1-15 Star", 0);
		}
	}
}
