/*
 * Drives a fish once it is released. Fall detaches it and picks one of two paths by type: four
 * types fade out and are destroyed, and any other type becomes a physics body that drops and then
 * slides along surfaces in FallDown until StopFall disables the component. Start and BeHit play
 * extra clips found by offset from the default clip id, then return to the default clip. The
 * fields enabled, slideDirection and fallDirection are shared: FallDown and the CanGo checks
 * update the directions, and OnCollisionEnter reads them when something pushes from below.
 */
using UnityEngine;
using System.Collections;

public class FishBuff : MonoBehaviour {
	Vector3 fallDirection, slideDirection, jumpRight, jumpLeft;
	public BubbleFishDefinition.eFishType type;
	tk2dSpriteAnimator animated;
	/// <summary>
	/// Start stores the default clip id here, and the idle, hit and fall-swim clips are looked up
	/// at ids +1, +2 and +3 from it, so the animator's clip list must keep that order; if BeHit
	/// runs before Start, the base id is still 0.
	/// </summary>
	int clipId;
	Vector3 downPoint = new Vector3(0.0f, -0.5f, 0.0f);
	Vector3 rightPoint = new Vector3(0.5f, 0.0f, 0.0f);
	Rigidbody rigid;
	BoxCollider box;
	/// <summary>
	/// These are corner offsets from transform.position, inset 0.1 from the collider bounds and set
	/// in FallDown; for bounds of 1 by 1, leftDownPoint is (-0.4, -0.4, 0).
	/// </summary>
	Vector3 leftDownPoint, rightUpPoint, leftUpPoint, rightDownPoint;
	int layerMask;

	IEnumerator Start() {
		if (animated == null) {
			animated = GetComponentInChildren<tk2dSpriteAnimator>();
		}
		clipId = animated.DefaultClipId;
		// Disabling the component, as StopFall does, ends this idle loop after its current wait.
		while (enabled) {
			yield return new WaitForSeconds(Random.Range(3.0f, 10.0f));
			animated.Play(animated.GetClipById(clipId + 1));
			// The handler clears itself before playing the default clip, so the idle clip runs
			// once and is not chained.
			animated.AnimationCompleted = delegate(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
				animated.AnimationCompleted = null;
				animated.Play(animated.DefaultClip);
			};
		}
	}

	void BeHit() {
		if (animated == null) {
			animated = GetComponentInChildren<tk2dSpriteAnimator>();
		}
		if (animated) {
			animated.Play(animated.GetClipById(clipId + 2));
			animated.AnimationCompleted = delegate(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
				animated.AnimationCompleted = null;
				animated.Play(animated.DefaultClip);
			};
		}
	}

	void StopFall() {
		// Setting enabled to false also ends the FallDown loop on its next frame, because that
		// loop checks enabled.
		enabled = false;
		if (rigid == null) {
			rigid = gameObject.AddComponent<Rigidbody>();
		}
		rigid.velocity = Vector3.zero;
		rigid.isKinematic = true;
	}

	void Fall() {
		// Detaching puts the fish in world space, so the parent's movement no longer carries it.
		transform.parent = null;
		enabled = true;
		if (type == BubbleFishDefinition.eFishType.Blowfish
			|| type == BubbleFishDefinition.eFishType.Clownfish
			|| type == BubbleFishDefinition.eFishType.Squid
			|| type == BubbleFishDefinition.eFishType.TropicalFish
		) {
			StartCoroutine(Disappear());
		
		// medal fish
		}
		else {
			rigid = gameObject.GetComponent<Rigidbody>();
			if (rigid == null) {
				rigid = gameObject.AddComponent<Rigidbody>();
			}
			if (animated == null) {
				animated = GetComponentInChildren<tk2dSpriteAnimator>();
			}
			if (animated) {
				// if fish hasn't collider add collider
				if (box == null) {
					box = animated.gameObject.AddComponent<BoxCollider>();
					// Keeps the x and y size the collider starts with and gives it a depth of 1 on
					// z.
					box.size = new Vector3(box.size.x, box.size.y, 1.0f);
				}
				animated.Play(animated.GetClipById(clipId + 3)); // fall swim
			}
			StartCoroutine(FallDown());
		}
	}
	
	IEnumerator FallDown() {
		// initialize
		rigid.isKinematic = false;
		rigid.useGravity = false;
		// With gravity off and rotation and z frozen, the fish moves only through the velocities
		// this loop sets, and only in the x-y plane.
		rigid.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;

		jumpRight = Vector3.up + Vector3.right;
		jumpLeft = Vector3.up + Vector3.left;
		fallDirection = Vector3.down;
		slideDirection = Vector3.left;
		rigid.velocity = fallDirection;

		float distance = 0.45f;
		float fallTime = 0;

		leftDownPoint = new Vector3(-box.bounds.size.x * 0.5f + 0.1f, -box.bounds.size.y * 0.5f + 0.1f, 0.0f);
		rightUpPoint = new Vector3(box.bounds.size.x * 0.5f - 0.1f, box.bounds.size.y * 0.5f - 0.1f, 0.0f);
		leftUpPoint = new Vector3(leftDownPoint.x, rightUpPoint.y, 0.0f);
		rightDownPoint = new Vector3(rightUpPoint.x, leftDownPoint.y, 0.0f);

		// The mask has every bit set except bits 0 and 9, so the CanGo line checks ignore layers 0
		// and 9.
		layerMask = ~((1 << 9) + (1 << 0));

		RaycastHit hit;
		while (enabled) {
			// This waits while the scene is hidden without advancing fallTime, so the fall speeds
			// up again only after the state changes.
			while (GameManager.gameState == BubbleFishDefinition.eGameState.HideScene) {
				yield return null;
			}
			if (rigid.SweepTest(Vector3.down, out hit, distance)) {
				// A hit on the player or on a trigger does not count as ground, and the frame is
				// skipped without advancing fallTime.
				if (hit.collider.tag == "Player" || hit.collider.isTrigger) {
					yield return null;
					continue;
				}
				// Only the first frame of a landing resets the state and starts a slide at speed 1
				// in slideDirection, so later grounded frames keep their current velocity.
				if (fallDirection != Vector3.zero) {
					fallDirection = Vector3.zero;
					fallTime = 0;
					rigid.velocity = slideDirection;
				}
				if (rigid.SweepTest(slideDirection, out hit, distance)) {
					if (hit.collider.isTrigger) {
						yield return null;
						continue;
					}
					// The direction flips only when a ray from the center also hits something
					// within 10 units. The new slide runs at speed 3 and fallTime restarts.
					if (Physics.Raycast(transform.position, slideDirection, 10.0f)) {
						slideDirection = slideDirection == Vector3.left ? Vector3.right : Vector3.left;
						rigid.velocity = slideDirection * 3.0f;
						fallTime = 0;
					}
				}
			}
			else {
				fallDirection = Vector3.down;
				// Lerp clamps fallTime to the range 0 to 1, so the speed starts at -10 and eases
				// to -2. Because fallTime grows by 0.1 per second, the speed is about -6 after 5
				// seconds and stays at -2 from 10 seconds on.
				fallDirection.y = Mathf.Lerp(-10, -2, fallTime);
				rigid.velocity = fallDirection;
			}
			fallTime += Time.deltaTime * 0.1f;
			yield return null;
		}
	}

	bool CanGoLeft() {
		// if left side hit something
		if (Physics.Linecast(transform.position + leftDownPoint, transform.position + leftDownPoint - rightPoint, layerMask)) {
			slideDirection = Vector3.right;
			return false;
		}
		else if (Physics.Linecast(transform.position + leftUpPoint, transform.position + leftUpPoint - rightPoint, layerMask)) {
			slideDirection = Vector3.right;
			return false;
		}
		else if (slideDirection != Vector3.right) {
			return true;
		}
		return false;
	}

	bool CanGoRight() {
		// if right side hit something
		if (Physics.Linecast(transform.position + rightDownPoint, transform.position + rightDownPoint + rightPoint, layerMask)) {
			slideDirection = Vector3.left;
			return false;
		}
		else if (Physics.Linecast(transform.position + rightUpPoint, transform.position + rightUpPoint + rightPoint, layerMask)) {
			slideDirection = Vector3.left;
			return false;
		}
		else if (slideDirection != Vector3.left) {
			return true;
		}
		return false;
	}

	IEnumerator Disappear() {
		// start playing animation
		if (animated == null) {
			animated = GetComponentInChildren<tk2dSpriteAnimator>();
		}
		if (animated) {
			animated.Play(animated.GetClipById(clipId + 3)); // fall swim
		}
		float animationTime = 1.0f;

		tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();
		Color color = sprite.color;

		// Alpha equals the time left, so the sprite fades from 1 to 0 over one second of scaled
		// game time before the object is destroyed.
		while (animationTime > 0) {
			color.a = animationTime;
			sprite.color = color;
			animationTime -= Time.deltaTime;
			yield return null;
		}
		Destroy(gameObject);
	}

	void OnCollisionEnter(Collision other) {
		if (other.gameObject.tag == "Player") {
			Score.instance.AddScore(20);
			// Only these five types attach a matching component to the player; other types still
			// give the 20 points and are destroyed.
			switch (type) {
				case BubbleFishDefinition.eFishType.Conch:
					other.gameObject.AddComponent<Conch>();
					break;
				case BubbleFishDefinition.eFishType.Crab:
					other.gameObject.AddComponent<Crab>();
					break;
				case BubbleFishDefinition.eFishType.Moray:
					other.gameObject.AddComponent<Moray>();
					break;
				case BubbleFishDefinition.eFishType.SeaUrchin:
					other.gameObject.AddComponent<SeaUrchin>();
					break;
				case BubbleFishDefinition.eFishType.Starfish:
					other.gameObject.AddComponent<Starfish>();
					break;
			}
			Destroy(gameObject);
		} else if (transform.InverseTransformPoint(other.contacts[0].point).y < 0) {
			if (transform.InverseTransformPoint(other.transform.position).x < 0) {
				rigid.AddForce(fallDirection * 50);
			} else {
				rigid.AddForce(slideDirection * 50);
			}
		}
	}
}
