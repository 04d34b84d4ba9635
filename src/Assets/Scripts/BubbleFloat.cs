/*
 * Floats a non-kinematic bubble upward at a capped speed and reports a bubble failure once its
 * bottom edge reaches the down limit; a kinematic body disables the component.
 */
using UnityEngine;
 
public class BubbleFloat : MonoBehaviour {
	Rigidbody myRigidbody;
	Vector3 direction;
	
	float floatTime;
	
	float extent;
	
	void Start () {
		myRigidbody = rigidbody;
		if(myRigidbody.isKinematic)
		{
			enabled = false;
			return ;
		}
		extent = collider.bounds.extents.y;
	}
 
	void Update () {
		if(myRigidbody.isKinematic)
		{
			enabled = false;
			return ;
		}
		direction = myRigidbody.velocity;		//keep Y bouncy
		// A nearly stopped bubble gets an x speed of -1 or 1 at random.
		if(direction.y<0.001f && direction.y>-0.001f && direction.x<0.001f && direction.x>-0.001f)	//avoid X direction be 0
			direction.x = Random.value > 0.5f ? - 1 : 1;
		if(direction.y < 0){
			// A falling bubble loses downward speed at 1 unit per second each second; a rising one
			// is eased toward y = 1 by floatTime.
			direction.y += Time.deltaTime;
		}
		else{
			direction.y = Mathf.Lerp(direction.y, 1f, floatTime);
		}
		myRigidbody.velocity = direction;
		float totalVelocity = Vector3.Magnitude(myRigidbody.velocity);
		if(totalVelocity > 2f){
			// Dividing by half the length sets the length to 2, e.g. length 6 is divided by 3.
			float tooHard = totalVelocity * 0.5f;
			myRigidbody.velocity /= tooHard;
		}
		
		floatTime += Time.deltaTime;
		// floatTime restarts each second while the upward speed is below 1, so the easing starts
		// over.
		if(floatTime > 1f && direction.y < 1f){	//if too long under 1
			floatTime = 0f;
		}
		
		myRigidbody.rotation = Quaternion.identity;
		
		// BubbleFail is called on every frame that the bubble stays at or below the limit.
		if(transform.position.y - extent <= Life.instance.GetDownLimit()){
			Life.instance.BubbleFail();
		}
	}
}
