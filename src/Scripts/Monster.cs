/*
 * Controls a jellyfish-style enemy that hops around the playfield. The monsterType setter scales
 * the object and, unless useMonsterLife is set, gives it a default life by size. The Start
 * coroutine moves non-kinematic monsters in short bursts and removes them once they fall below
 * Life's lower bound. BeHit subtracts damage and, at zero life, adds 100 points and runs Dead.
 * Deform plays a squash animation toward the contact side, and touching the player calls Life.Dead
 * and destroys the monster.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class Monster : MonoBehaviour
{
    Rigidbody rigid;
    tk2dSpriteAnimator anim;

    [SerializeField]
    public BubbleFishDefinition.eMonsterType myMonsterType = BubbleFishDefinition.eMonsterType.Tiny;	
	
	[SerializeField]
	public BubbleFishDefinition.eMonsterType monsterType
	{
		get { return myMonsterType; }
		set
		{
			if (myMonsterType != value)
			{
				myMonsterType = value;
			}

			// The size is reapplied even when the value is unchanged.
			switch (myMonsterType)
			{
			case BubbleFishDefinition.eMonsterType.Magnificent:
				transform.localScale = new Vector3(10f, 10f, 1f);
                // Life runs from 8 for Magnificent down to 1 for Tiny; a life set by hand survives
                // only when useMonsterLife is on.
                if (!useMonsterLife) life = 8;
				break;
			case BubbleFishDefinition.eMonsterType.Huge:
				transform.localScale = new Vector3(8f, 8f, 1f);
                if (!useMonsterLife) life = 5;
				break;
			case BubbleFishDefinition.eMonsterType.Big:
				transform.localScale = new Vector3(5f, 5f, 1f);
                if (!useMonsterLife) life = 4;
				break;
			case BubbleFishDefinition.eMonsterType.Medium:
				transform.localScale = new Vector3(3f, 3f, 1f);
                if (!useMonsterLife) life = 3;
				break;
			case BubbleFishDefinition.eMonsterType.Small:
				transform.localScale = new Vector3(2f, 2f, 1f);
                if (!useMonsterLife) life = 2;
				break;
			case BubbleFishDefinition.eMonsterType.Tiny:
				transform.localScale = new Vector3(1f, 1f, 1f);
                if (!useMonsterLife) life = 1;
                break;
            }
        }
    }

    [SerializeField]
    public bool useMonsterLife = false;
    [SerializeField]
    public int life = 1;
    
    public float activityTime = 5f;
    [SerializeField]
    public bool monsterTypeChanged = true;

    IEnumerator Start()
    {
        rigid = rigidbody;
        anim = GetComponentInChildren<tk2dSpriteAnimator>();

        // Kinematic monsters are left where they are.
        if (rigid.isKinematic)
            yield break;
        
        // The first hop comes after 2 to 3 seconds; later gaps are 3 to 6.
        activityTime = Random.Range(2f, 3f);
        rigid.freezeRotation = true;
        rigid.velocity = new Vector3(Random.value, 1f, 0f);
        float totalVelocity = Vector3.Magnitude(rigid.velocity);
        // Rescales to speed 20: Random.value 0 gives (0,1) with magnitude 1, so tooHard is 0.05
        // and the velocity becomes (0,20).
        float tooHard = totalVelocity / 20f;
        rigid.velocity = rigid.velocity / tooHard;
        float stopTime = 0f;
        float activity = 0f;


        float stop = Random.Range(0.3f, 0.6f);
        while (enabled)
        {
		    // Movement pauses while the scene is hidden.
		    while(GameManager.gameState == BubbleFishDefinition.eGameState.HideScene)
			    yield return null;

            Vector3 tempVelocity = rigid.velocity;
            tempVelocity.x = Mathf.Clamp(tempVelocity.x, -20f, 20f);
            // Vertical speed loses deltaTime each frame and stays within -5 to 20.
            tempVelocity.y = Mathf.Clamp(tempVelocity.y - Time.deltaTime, -5f, 20f);
            rigid.velocity = tempVelocity;

            activity += Time.deltaTime;
            if (activity >= activityTime) {
                activity = 0f;
                activityTime = Random.Range(3f, 6f);
                // A speed-15 hop with a random sideways part; resetting stopTime lets it run a
                // full stop interval.
                rigid.velocity = new Vector3(Random.value * 2f - 1f, 1f, 0f) * 15f;
                stopTime = 0f;
            }
            stopTime += Time.deltaTime;

            // Every 0.3 to 0.6 s, sideways motion and any rise are cut, so hops end as short
            // bursts and the monster sinks between them.
            if (stopTime >= stop) {
                tempVelocity = rigid.velocity;
                tempVelocity.x = 0f;
                if (tempVelocity.y > 0f) {
                    tempVelocity.y = 0f;
                }
                rigid.velocity = tempVelocity;

                stop = Random.Range(0.3f, 0.6f);
                stopTime = 0f;
            }

            if (transform.position.y <= Life.instance.GetDownLimit()) {
                Destroy(gameObject);
            }

            yield return null;
        }
    }

    void BeHit(int damage)
    {
        life -= damage;

        if (life <= 0) {
            AudioManager.instance.Play("Monster_die");
            Score.instance.AddScore(100);
            StartCoroutine(Dead());
        } else {
            AudioManager.instance.Play("Monster_hit");
        }
    }

    IEnumerator Dead()
    {
        // Disabling ends the Start loop and makes Deform do nothing; turning the collider off
        // stops further hits.
        enabled = false;
        collider.enabled = false;

        transform.parent = null;
        rigid.isKinematic = false;
        rigid.velocity = Vector3.down;
        rigid.useGravity = true;
        anim.Play("jellyfish_click_DEATH");

	    yield return new WaitForSeconds(2f);
        Destroy(gameObject);
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Player")
        {
            Life.instance.Dead();
            Destroy(gameObject);
        }
    }

    void Deform(Vector3 contactPoint)
    {
        if (!enabled)
            return;

        // The side is judged in local space: a contact right of centre plays the right-hand
        // animation.
        if (transform.InverseTransformPoint(contactPoint).x > 0f) {
            anim.Play("jellyfish_click_R");
            // A one-shot callback: it clears itself, then returns to the idle loop.
            anim.AnimationCompleted = delegate(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
                anim.AnimationCompleted = null;
                anim.Play("jellyfish_1");
            };
        } else {
            anim.Play("jellyfish_click_L");
            anim.AnimationCompleted = delegate(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
                anim.AnimationCompleted = null;
                anim.Play("jellyfish_1");
            };
        }
    }
}
