/*
 * Teleports a ball or certain fish objects from this entry trigger to a matching exit hole and
 * launches them out again. The exit is chosen by this object's 1-based wormHoleNumber, indexing
 * WormHolePos.instance.outHolePos. On entry the trigger disables its own collider, plays the entry
 * animation and sound, and starts a coroutine. The coroutine moves the object to the exit, hides
 * its mesh while the exit animation plays, and relaunches it. It re-enables the collider after two
 * waits of waitForTime_Shoot.
 */
using UnityEngine;
using System.Collections;

public class WormHoleCollider : MonoBehaviour
{
    private GameObject outWormHoleObj;
    private WormHolePos wormHolePos;
    private tk2dSpriteAnimator in_Anim;
    private tk2dSpriteAnimator out_Anim;

    private WormHole wormHole;
    private WormHole wormHole_Out;

    private FishBuff fishBuff;

    public float waitForTime_Shoot = 0.5f;
    public float ballSpeed = 10f;

    void Awake()
    {
        wormHole = GetComponent<WormHole>();
        // Replaced in Start by the shared WormHolePos.instance, so this local lookup only matters
        // until then.
        wormHolePos = GetComponent<WormHolePos>();
    }

    void Start()
    {
        wormHolePos = WormHolePos.instance;
        in_Anim = GetComponentInChildren<tk2dSpriteAnimator>();
        // Number 1 maps to index 0, so wormHoleNumber 3 uses outHolePos[2]; a number of 0 or above
        // the array length throws here.
        outWormHoleObj = wormHolePos.outHolePos[wormHole.wormHoleNumber - 1].gameObject;
    }

    /// <summary>
    /// Freezes the ball, places it at the exit, keeps it hidden for one wait, then shoots it along
    /// the exit's up axis at ballSpeed.
    /// </summary>
    IEnumerator ShootBall(Collider other)
    {
        other.SendMessage("Stay", SendMessageOptions.DontRequireReceiver);
        other.transform.position = wormHolePos.outHolePos[wormHole.wormHoleNumber - 1].position;
        out_Anim = outWormHoleObj.GetComponentInChildren<tk2dSpriteAnimator>();

        // The mesh stays hidden during the first wait so the ball is not seen sitting at the exit
        // while "pipes_out" plays.
        other.GetComponentInChildren<MeshRenderer>().enabled = false;
        out_Anim.Play("pipes_out");
        yield return new WaitForSeconds(waitForTime_Shoot);
        other.GetComponentInChildren<MeshRenderer>().enabled = true;
        AudioManager.instance.Play("Pipe_out");
        out_Anim.Play("pipes_out_01");
        other.SendMessage("Action", outWormHoleObj.transform.up, SendMessageOptions.DontRequireReceiver); // ShootDir必須為Normalize
        other.SendMessage("SetSpeed", ballSpeed, SendMessageOptions.DontRequireReceiver);
        yield return new WaitForSeconds(waitForTime_Shoot);
        // The collider stays off for two waits in total, 1 second with the default 0.5, so the
        // same object cannot re-enter immediately.
        GetComponent<Collider>().enabled = true;
        
    }

    /// <summary>
    /// Works on the collider's parent, the object carrying FishBuff, because that parent is what
    /// gets stopped, moved and dropped.
    /// </summary>
    IEnumerator ShootFishObj(Collider other)
    {
        other.transform.parent.SendMessage("StopFall", SendMessageOptions.DontRequireReceiver);
        
        
        other.transform.parent.position = wormHolePos.outHolePos[wormHole.wormHoleNumber - 1].position;
        out_Anim = outWormHoleObj.GetComponentInChildren<tk2dSpriteAnimator>();
        other.GetComponentInChildren<MeshRenderer>().enabled = false;
        out_Anim.Play("pipes_out");
        yield return new WaitForSeconds(waitForTime_Shoot);
        
        AudioManager.instance.Play("Pipe_out");
        out_Anim.Play("pipes_out_01");
        // TransformDirection rotates the offset, so the fish ends 2 units along the exit's own up
        // direction before it falls.
        other.transform.parent.position += outWormHoleObj.transform.TransformDirection(new Vector3(0, 2, 0));
        other.transform.parent.SendMessage("FallDown", SendMessageOptions.DontRequireReceiver);
        other.GetComponentInChildren<MeshRenderer>().enabled = true;
        yield return new WaitForSeconds(waitForTime_Shoot);
        GetComponent<Collider>().enabled = true;
    }
    

    /// <summary>
    /// The Ball tag check and the FishBuff check are independent, so one collider could satisfy
    /// both.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Ball")
        {
            // Disabled first so further triggers are ignored while the coroutine runs; the
            // coroutine turns it back on.
            GetComponent<Collider>().enabled = false;
            in_Anim.Play("pipes_in_ball");
            AudioManager.instance.Play("Pipe_in");
            StartCoroutine(ShootBall(other));
        }

        if (other.transform.parent != null)
        {
            fishBuff = other.transform.parent.GetComponent<FishBuff>();

            if (fishBuff != null)
            {
                // All five listed types get identical handling; any other fish type enters the
                // trigger with no effect.
                switch (fishBuff.type)
                {

                    case BubbleFishDefinition.eFishType.Conch:
                        GetComponent<Collider>().enabled = false;
                        in_Anim.Play("pipes_in_ball");
                        AudioManager.instance.Play("Pipe_in");
                        StartCoroutine(ShootFishObj(other));
                        break;

                    case BubbleFishDefinition.eFishType.Crab:
                        GetComponent<Collider>().enabled = false;
                        in_Anim.Play("pipes_in_ball");
                        AudioManager.instance.Play("Pipe_in");
                        StartCoroutine(ShootFishObj(other));
                        break;

                    case BubbleFishDefinition.eFishType.Moray:
                        GetComponent<Collider>().enabled = false;
                        in_Anim.Play("pipes_in_ball");
                        AudioManager.instance.Play("Pipe_in");
                        StartCoroutine(ShootFishObj(other));
                        break;

                    case BubbleFishDefinition.eFishType.SeaUrchin:
                        GetComponent<Collider>().enabled = false;
                        in_Anim.Play("pipes_in_ball");
                        AudioManager.instance.Play("Pipe_in");
                        StartCoroutine(ShootFishObj(other));
                        break;

                    case BubbleFishDefinition.eFishType.Starfish:
                        GetComponent<Collider>().enabled = false;
                        in_Anim.Play("pipes_in_ball");
                        AudioManager.instance.Play("Pipe_in");
                        StartCoroutine(ShootFishObj(other));
                        break;
                }
            }
        }
    }

}
