/*
 * Moves a launched ball and keeps it in play. Action is a coroutine. It releases the body from
 * kinematic mode, rescales the velocity every frame so its length equals speed, and reports a
 * failure once the ball drops to the down limit. OnCollisionEnter reshapes the bounce depending on
 * what was hit, raises speed, sends damage and tracks combos. A crab hit broadcasts Stay, which
 * parks the ball until Action runs again. The coroutine and the collision handler share tempDir
 * and collisionTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
public class Ball : MonoBehaviour {
	public int damage = 1;
	public int coralDamage = 1;
	public float addSpeedPerCollision = 0.5f;
	public float addSpeedPerDiamond = 1f;
	public float minSpeed = 15f;
	public float maxSpeed = 50f;
	private float speed = 1f;
	
	private float oriAddSpeedPerCollision;
	/// <summary>
	/// -1 means no bubble or monster hit in the current streak; it reaches 1 on the second
	/// consecutive hit, which switches onCombo on.
	/// </summary>
	private int combo = -1;
	private float downLimit;
	private bool onCombo;
	/// <summary>
	/// Last known velocity; Action refreshes it each frame, so collision code can compare the
	/// post-bounce velocity with the direction before the bounce.
	/// </summary>
	private Vector3 tempDir = Vector3.zero;
	/// <summary>
	/// Time of the last handled collision; every branch below checks and sets it, so only the first
	/// matching branch reshapes the velocity for a given Time.time.
	/// </summary>
	private float collisionTime;
	private Rigidbody rigid;
	
	private bool fail;
 
	private void OnCollisionEnter(Collision other){
		// Only the first contact point and its normal are used.
		GameObject other_go = other.contacts[0].otherCollider.gameObject;
		other_go.SendMessage("PlayClipByName",SendMessageOptions.DontRequireReceiver);
		
		if(rigid.isKinematic)
			return;
		
		if(other_go.tag == "Obstacle" || other_go.tag == "Diamond"){
			if(Time.time != collisionTime){
				collisionTime = Time.time;
				
				// When both axes changed sign at once, as in a corner hit, the stored direction is
				// reflected on the dominant normal axis only; e.g. tempDir (5,5) with normal (0,1)
				// gives (5,-5).
				if(Mathf.Sign(tempDir.x) != Mathf.Sign(rigid.velocity.x)){
					if(Mathf.Sign(tempDir.y) != Mathf.Sign(rigid.velocity.y)){
						tempDir.x = tempDir.x * Mathf.Sign(Mathf.Abs(other.contacts[0].normal.y) - Mathf.Abs(other.contacts[0].normal.x));
						tempDir.y = tempDir.y * Mathf.Sign(Mathf.Abs(other.contacts[0].normal.x) - Mathf.Abs(other.contacts[0].normal.y));
						
						rigid.velocity = tempDir;
					}
				}
				
				float angleUp = Vector3.Angle(rigid.velocity, Vector3.up);
				float angleRight = Vector3.Angle(rigid.velocity, Vector3.right);
				tempDir = rigid.velocity;
				
				// A path within 15 degrees of vertical gets its x tripled, or a random x in [-3,3]
				// when x is zero, so it stops bouncing straight up and down; Action restores the
				// length, so this tilts the path rather than speeding it up. The next check does
				// the same for near-horizontal paths.
				if(angleUp > 165f || angleUp < 15f){
					tempDir.x = rigid.velocity.x == 0f ? Random.Range(-3f, 3f) : rigid.velocity.x * 3f;
				}
				
				if(angleRight > 165f || angleRight < 15f){
					tempDir.y = rigid.velocity.y == 0f ? Random.Range(-3f, 3f) : rigid.velocity.y * 3f;
				}
				
				// Small jitter so repeated bounces do not retrace the same line.
				tempDir.x += Random.Range(-0.05f, 0.05f);
				tempDir.y += Random.Range(-0.05f, 0.05f);
				rigid.velocity = tempDir;
			}
		}
		
		if(other_go.layer == 10 || other_go.tag == "Monster"){
			if(Time.time != collisionTime){
				collisionTime = Time.time;
				
				// Monster and layer 10 hits reflect the previous direction on the dominant normal
				// axis, as in the corner case above.
				tempDir.x = tempDir.x * Mathf.Sign(Mathf.Abs(other.contacts[0].normal.y) - Mathf.Abs(other.contacts[0].normal.x));
				tempDir.y = tempDir.y * Mathf.Sign(Mathf.Abs(other.contacts[0].normal.x) - Mathf.Abs(other.contacts[0].normal.y));
				tempDir.x = Mathf.Sign(tempDir.x) * Mathf.Clamp(tempDir.x, tempDir.magnitude, Mathf.Abs(tempDir.x) * tempDir.magnitude);
				tempDir.y = Mathf.Sign(tempDir.y) * Mathf.Clamp(tempDir.y, tempDir.magnitude, Mathf.Abs(tempDir.y) * tempDir.magnitude);
				rigid.velocity = tempDir;
				
				float angleUp = Vector3.Angle(rigid.velocity, Vector3.up);
				float angleRight = Vector3.Angle(rigid.velocity, Vector3.right);
				if(angleUp > 165f || angleUp < 15f){
					tempDir.x = rigid.velocity.x == 0f ? Random.Range(-3f, 3f) : rigid.velocity.x * 3f;
				}
				
				if(angleRight > 165f || angleRight < 15f){
					tempDir.y = rigid.velocity.y == 0f ? Random.Range(-3f, 3f) : rigid.velocity.y * 3f;
				}
				rigid.velocity = tempDir;
			}
		}
		
		if(other_go.layer == 9){	//wall collision
			if(Time.time != collisionTime){
				collisionTime = Time.time;
				
				float extentRight = other.collider.bounds.size.x * 0.5f - 1.5f;	//1.5 margin for wall
				float offsetX = 0f;
				
				// The side is chosen from the ball's position in the wall's local space; offsetX
				// is how far past the inner extent it lies, e.g. local x 4 with extentRight 3
				// gives offsetX 1.
				if(other.transform.InverseTransformPoint(rigid.position).x > extentRight){	//right wall
					other.gameObject.BroadcastMessage("RightHit", SendMessageOptions.DontRequireReceiver);
					offsetX = other.transform.InverseTransformPoint(rigid.position).x - extentRight;
				}
				else if(other.transform.InverseTransformPoint(rigid.position).x < -extentRight){	//left wall
					other.gameObject.BroadcastMessage("LeftHit", SendMessageOptions.DontRequireReceiver);
					offsetX = other.transform.InverseTransformPoint(rigid.position).x + extentRight;
				}
				
				// Controller movement wins over the contact point: moving right sends the ball
				// up-right at 45 degrees, moving left sends it up-left. Without movement, an edge
				// hit tilts the path by offsetX, and a centre hit keeps the physics bounce. Action
				// rescales these short vectors to speed.
				if(Life.instance.controllerMoveX > 0)
				{
					tempDir.x = 1f;
					tempDir.y = 1f;
					rigid.velocity = tempDir;
				}
				else if(Life.instance.controllerMoveX < 0)
				{
					tempDir.x = -1f;
					tempDir.y = 1f;	
					rigid.velocity = tempDir;
				}
				else if(offsetX != 0)
				{
					tempDir.x = offsetX + Random.Range(-0.1f, 0.1f);
					tempDir.y = 1f;
					rigid.velocity = tempDir;
				}
			}
		}
		
		// Diamonds add addSpeedPerDiamond, obstacles add nothing, and any other hit adds
		// addSpeedPerCollision; the clamp then also lifts a speed below minSpeed, e.g. after
		// SetSpeed2.
		if(speed < maxSpeed){	//add speed
			if(other_go.tag == "Diamond"){
				speed += addSpeedPerDiamond;
			}
			else if(other_go.tag != "Obstacle"){
				speed += addSpeedPerCollision;
			}
		}
		speed = Mathf.Clamp(speed, minSpeed, maxSpeed);
		
		// On a crab the ball is placed on the crab's top edge and Stay is broadcast to this object
		// and its children. The ball is parented to the crab so it rides along until Action
		// detaches it.
		if(other_go.layer == 9 && other_go.GetComponent<Crab>()){
			transform.position = new Vector3(transform.position.x, other.transform.position.y + other.collider.bounds.size.y * 0.5f + collider.bounds.size.y * 0.5f, transform.position.z);
			other_go.SendMessage("CrabBallSideLimit", collider.bounds, SendMessageOptions.DontRequireReceiver);
			BroadcastMessage("Stay", SendMessageOptions.DontRequireReceiver);
			transform.parent = other.transform;
		}
		
		if(other_go.tag == "Diamond" || other_go.tag == "Obstacle"){
			// Obstacles and diamonds take coralDamage; bubbles and monsters take damage.
			other_go.BroadcastMessage("BeHit", coralDamage, SendMessageOptions.DontRequireReceiver);
		}
		if(other_go.tag == "Bubble" || other_go.tag == "Monster"){
			other_go.BroadcastMessage("BeHit", damage, SendMessageOptions.DontRequireReceiver);
			
			// The first hit makes combo 0; the second makes it 1 and turns onCombo on. Every hit
			// from then on reports OnCombo(1).
			++combo;
			if(combo == 1){
				onCombo = true;
			}
			if(onCombo && Combo.instance != null){
				Combo.instance.OnCombo(1);
			}
			other_go.SendMessage("Deform", other.contacts[0].point, SendMessageOptions.DontRequireReceiver);
		}
		else{
			// Any other collision ends the streak, reporting OnCombo(0) only if a combo was
			// running.
			if(onCombo){
				onCombo = false;
				
				if(Combo.instance != null){
					Combo.instance.OnCombo(0);
				}
			}
			combo = -1;
		}
	}
	
	/// <summary>
	/// Launches the ball along direction and loops until Stay clears enabled. It resets speed to
	/// minSpeed and saves addSpeedPerCollision so Stay can restore it.
	/// </summary>
	private IEnumerator Action(Vector3 direction){
		enabled = true;
		if(rigid == null){
			rigid = rigidbody;
		}
		// Detaching matters after a crab hit, which parented the ball to the crab.
		transform.parent = null;
		rigid.isKinematic = false;
		collider.enabled = true;
		speed = minSpeed;
		oriAddSpeedPerCollision = addSpeedPerCollision;
		downLimit = Life.instance.GetDownLimit();
		
		rigid.velocity = direction;
		tempDir = rigidbody.velocity;
		while(enabled){
			// Restarts a stopped body along the reverse of its last direction.
			if(rigid.velocity == Vector3.zero){
				rigid.velocity = new Vector3(-tempDir.x, -tempDir.y, tempDir.z);
			}
			tempDir = rigidbody.velocity;
			
			float totalVelocity = Vector3.Magnitude(rigid.velocity);
			// Both branches divide by length/speed, which sets the length to speed exactly: length
			// 30 at speed 15 is divided by 2, and length 10 by about 0.667.
			if(totalVelocity > speed){
				float tooHard = totalVelocity / speed;
				rigid.velocity /= tooHard;
			}
			else if(totalVelocity < speed){
				float tooSlowRate = totalVelocity / speed;
				rigid.velocity /= tooSlowRate;
			}
			
			// fail is set first so OnBecameInvisible does not report the same ball a second time.
			if(transform.position.y <= downLimit){
				fail = true;
				if(onCombo){
					onCombo = false;
					if(Combo.instance != null)
						Combo.instance.OnCombo(0);
				}
				Life.instance.Fail(this);
				Destroy(gameObject);
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Parks the ball by ending the Action loop and turning off collisions and physics. It also
	/// resets speed and the per-collision step.
	/// </summary>
	void Stay(){
		enabled = false;
		collider.enabled = false;
		rigid.velocity = Vector3.zero;
		rigid.isKinematic = true;
		speed = minSpeed;
		addSpeedPerCollision = oriAddSpeedPerCollision;
	}
	
	/// <summary>
	/// Adds the argument to the current speed rather than replacing it, then clamps; SetSpeed2 sets
	/// it directly without a clamp.
	/// </summary>
	private void SetSpeed(float speed){
		this.speed = Mathf.Clamp(this.speed + speed, minSpeed, maxSpeed);
	}
	
	/// <summary>
	/// Halves every speed setting; RestoreSpeed doubles them, so one call of each returns to the
	/// starting values.
	/// </summary>
	private void SlowSpeed(){
		minSpeed *= 0.5f;
		maxSpeed *= 0.5f;
		addSpeedPerCollision *= 0.5f;
		addSpeedPerDiamond *= 0.5f;
		speed *= 0.5f;
	}
	
	private void RestoreSpeed(){
		minSpeed *= 2f;
		maxSpeed *= 2f;
		addSpeedPerCollision *= 2f;
		addSpeedPerDiamond *= 2f;
		speed *= 2f;
	}
	
	/// <summary>
	/// Leaving the camera view counts as a failure unless the down-limit check already reported it.
	/// </summary>
	private void OnBecameInvisible()
	{
		if(fail)
			return;
		
		if(onCombo)
		{
			onCombo = false;
			if(Combo.instance != null)
				Combo.instance.OnCombo(0);
		}
		
		Life.instance.Fail(this);
		
		Destroy(gameObject);
	}
	
	public float GetSpeed()
	{
		return speed;
	}
	
	public void SetSpeed2(float speed)
	{
		this.speed = speed;
	}
}
