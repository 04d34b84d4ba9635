/*
 * When an object tagged Ball hits it, broadcasts Collided and shifts the CharacterController along
 * the first contact's normal by the bounds width times x or the bounds height times y; for
 * example, a width of 2 with x = 0.5 moves it 1 unit.
 */
using UnityEngine;
using System.Collections;

public class MoveBox : MonoBehaviour {
	// 水平
	public float x;
	// 垂直
	public float y;
	// 位置判斷
	int position;
	// Character Controller
	CharacterController controller;

	void Start() {
		controller = GetComponent<CharacterController>();
	}
	
	IEnumerator OnCollisionEnter(Collision other) {
		if(other.transform.tag == "Ball") {
			// 播放動畫
			BroadcastMessage("Collided", SendMessageOptions.DontRequireReceiver);
			foreach(ContactPoint contact in other.contacts) {
				// 撞擊左邊
				if(contact.normal.x < -0.5f) {
					controller.Move(new Vector3(-controller.bounds.size.x * x, 0, 0));
				}
				// 撞擊右邊
				else if(contact.normal.x > 0.5f) {
					controller.Move(new Vector3(controller.bounds.size.x * x, 0, 0));
				}
				// 撞擊上方
				else if(contact.normal.y < -0.5f) {
					controller.Move(new Vector3(0, -controller.bounds.size.y * y, 0));
				}
				// 撞擊下方
				else if(contact.normal.y > 0.5f) {
					controller.Move(new Vector3(0, controller.bounds.size.y * y, 0));
				}
				break;
			}
			yield return null;
		}
	}
}
