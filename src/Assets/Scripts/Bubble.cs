/*
 * Bubble that the ball hits. Setting bubbleType applies a size, life and score table. Setting
 * fishType swaps the fish child, created from a prefab named after the type. BeHit takes life
 * away, shakes the render child and warns at one life left; at zero it adds score, lowers the
 * controller's counts, plays a break sound and destroys the bubble. Deform dents the mesh and
 * restores it 0.1 seconds later, while RandomAnimation plays idle clips that pause during a shake.
 */
using UnityEngine;
using System.Collections;
 
[ExecuteInEditMode]
public class Bubble : MonoBehaviour {
	[SerializeField]
	public bool bubbleTypeChanged = true;
	[SerializeField]
	int myLife;
	[SerializeField]
	int myScore;
	[SerializeField]
	BubbleFishDefinition.eBubbleType myBubbleType;	
	[SerializeField]
	public int score{
		get{return myScore;}
		set{myScore = value;}
	}
	FishBuff fish;
	
	[SerializeField]
	public bool fishTypeChanged = true;
	[SerializeField]
	BubbleFishDefinition.eFishType myFishType;
	[SerializeField]
	public BubbleFishDefinition.eBubbleType bubbleType{
		get{return myBubbleType;}
		// The table is applied on every set, even with an unchanged value, so setting the same
		// type again also restores full life and score: Big always gives scale 5, life 4, score
		// 30.
		set{
			if(myBubbleType!=value)
			{
				myBubbleType = value;
			}
			switch (myBubbleType)
			{
				case BubbleFishDefinition.eBubbleType.Magnificent:						//最大
					transform.localScale = new  Vector3(10f,10f,1f);
					myLife = 8;
					myScore = 70;
					break;
				case BubbleFishDefinition.eBubbleType.Huge:						//特大號
					transform.localScale = new  Vector3(8f,8f,1f);
					myLife = 5;
					myScore = 50;
					break;
				case BubbleFishDefinition.eBubbleType.Big:						//大號
					transform.localScale = new  Vector3(5f,5f,1f);
					myLife = 4;
					myScore = 30;
					break;
				case BubbleFishDefinition.eBubbleType.Medium:						//中號
					transform.localScale = new  Vector3(3f,3f,1f);
					myLife = 3;
					myScore = 20;
					break;
				case BubbleFishDefinition.eBubbleType.Small:						//細號
					transform.localScale = new  Vector3(2f,2f,1f);
					myLife = 2;
					myScore = 10;
					break;
				case BubbleFishDefinition.eBubbleType.Tiny:						//小號
					transform.localScale = new  Vector3(1f,1f,1f);
					myLife = 1;
					myScore = 5;
					break;
			}
			
		}
	}
	[SerializeField]
	public BubbleFishDefinition.eFishType fishType{
		get{return myFishType;}
		set{
			if(myFishType!=value)
			{
				myFishType = value;
			}
			// An existing fish child of the requested type is kept and one of another type is
			// destroyed. None leaves the bubble without a fish.
			fish = GetComponentInChildren<FishBuff>();
			if(fish != null)
			{
				if(fish.type == value)
				{
					return;
				}
				else
				{
	           		Destroy(fish.gameObject);
				}
			}
			if(value == BubbleFishDefinition.eFishType.None)
			{
				return;
			}
	        // The prefab is looked up by the enum name, e.g. Crab, so renaming an eFishType member
	        // changes which prefab loads.
	        fish = (Instantiate(PrefabManager.instance.GetPrefab(myFishType.ToString())) as GameObject).GetComponent<FishBuff>();
	        // The fish sits under the mesh child; BubbleController.TransformFish climbs
	        // parent.parent from the fish to reach this Bubble.
	        fish.transform.parent = transform.GetComponentInChildren<MeshRenderer>().transform;
	        fish.transform.localPosition = Vector3.zero;
			fish.transform.localScale = Vector3.one;
		}
	}
	
	private bool bouncy;
	/// <summary>
	/// Vertices of the shared mesh captured in Start; ResetMesh writes them back after each dent.
	/// </summary>
	private Vector3[] oriVertices;
	/// <summary>
	/// Negative pull makes DeformMesh draw vertices toward the contact point.
	/// </summary>
	float pull = -3f;
	float radius = 0.5f;
	MeshFilter meshFilter;
	Transform renderChild;
	public FallOff fallOff = FallOff.Gauss;
	bool danger;
	Animation anim;
 
	void Start(){
		meshFilter = GetComponentInChildren<MeshFilter>();
		renderChild = meshFilter.transform;
		oriVertices = meshFilter.sharedMesh.vertices;
		anim = animation;
		StartCoroutine(RandomAnimation());
	}
	
	private IEnumerator RandomAnimation()
	{
		while(enabled)
		{
			// Random.Range with ints excludes the upper bound, so cases 0 to 6 are all reachable.
			// Some cases wait a random time up to 6 seconds, others the clip's own length.
			switch(Random.Range(0, 7))
			{
				case 0:
					anim.CrossFade("bubble_dance");
					yield return new WaitForSeconds(Random.value * 6f);
					break;
				case 1:
					anim.CrossFade("bubble_dance_2");
					yield return new WaitForSeconds(anim["bubble_dance_2"].length);
					break;
				case 2:
					anim.CrossFade("bubble_dance_3");
					yield return new WaitForSeconds(anim["bubble_dance_3"].length);
					break;
				case 3:
					anim.CrossFade("bubble_danceA");
					yield return new WaitForSeconds(Random.value * 6f);
					break;
				case 4:
					anim.CrossFade("bubble_danceB");
					yield return new WaitForSeconds(Random.value * 6f);
					break;
				case 5:
					anim.CrossFade("bubble_danceC");
					yield return new WaitForSeconds(Random.value * 6f);
					break;
				case 6:
					anim.CrossFade("bubble_danceD");
					yield return new WaitForSeconds(Random.value * 6f);
					break;
			}
			// Waits out a shake so CrossFade does not restart the animation that Bouncy stopped.
			while(bouncy){	//playing bouncy
				yield return null;
			}
		}
	}
	
	private void BeHit(int damage){
		myLife -= damage;
		StartCoroutine(Bouncy());
		
		// Danger is sent once, only when life lands exactly on 1: from 3, a hit of 2 triggers it;
		// from 2, a hit of 2 goes straight to 0 without it.
		if(myLife == 1 && !danger){
			danger = true;
			BroadcastMessage("Danger", SendMessageOptions.DontRequireReceiver);
		}
		
		if(myLife <= 0){
			Score.instance.AddScore(myScore);
			// Fish bubbles and plain bubbles are counted separately in BubbleController, where the
			// fish count reaching zero calls the finish delegate.
			if(fishType !=  BubbleFishDefinition.eFishType.None)
			{
				BubbleController.instance.DestroyFishBubble();
			}
			else
			{
				BubbleController.instance.DestroyBubble();
			}
			
			// Recentres the render child in case a shake left it offset before Fall is broadcast.
			renderChild.position = transform.position;
			BroadcastMessage("Fall", SendMessageOptions.DontRequireReceiver);
			
			switch(bubbleType)
			{
			    case BubbleFishDefinition.eBubbleType.Magnificent:
			        AudioManager.instance.Play("Maginficent_bubble_break");
			        break;
			    case BubbleFishDefinition.eBubbleType.Huge:
			        AudioManager.instance.Play("Huge_bubble_break");
			        break;
		        case BubbleFishDefinition.eBubbleType.Big:
		            AudioManager.instance.Play("Big_bubble_break");
		            break;
		        case BubbleFishDefinition.eBubbleType.Medium:
		            AudioManager.instance.Play("Midium_bubble_break");
		            break;
		        case BubbleFishDefinition.eBubbleType.Small:
		            AudioManager.instance.Play("Small_bubble_break");
		            break;
		        case  BubbleFishDefinition.eBubbleType.Tiny:
		            AudioManager.instance.Play("Tiny_bubble_break");
		            break;
			}
			    
			Destroy(gameObject);
		}
		else
		{
			switch(bubbleType)
			{
			    case BubbleFishDefinition.eBubbleType.Magnificent:
			        AudioManager.instance.Play("Maginficent_bubble_hit");
			        break;
			    case BubbleFishDefinition.eBubbleType.Huge:
			        AudioManager.instance.Play("Huge_bubble_hit");
			        break;
		        case BubbleFishDefinition.eBubbleType.Big:
		            AudioManager.instance.Play("Big_bubble_hit");
		            break;
		          case BubbleFishDefinition.eBubbleType.Medium:
		            AudioManager.instance.Play("Midium_bubble_hit");
		            break;
		          case BubbleFishDefinition.eBubbleType.Small:
		            AudioManager.instance.Play("Small_bubble_hit");
		            break;
		          case BubbleFishDefinition.eBubbleType.Tiny:
		            AudioManager.instance.Play("Tiny_bubble_hit");
		            break;
			}
		}
	}
	
	/// <summary>
	/// Shakes the render child by a new random x/y offset of up to 0.4 each frame for about 0.1
	/// seconds, then moves it back toward the bubble's position. It returns at once if a shake is
	/// already running or life is gone, and stops early if life runs out.
	/// </summary>
	IEnumerator Bouncy(){
		if(bouncy){
			yield break;
		}
		if(myLife <= 0){
			yield break;
		}
		bouncy = true;
		anim.Stop();
		Vector3 randomDir = Random.insideUnitSphere * 0.4f;
		randomDir.z = 0f;
		float bouncyTime = 0f;
		while(bouncyTime < 0.1f && myLife > 0){
			renderChild.Translate(randomDir);
			randomDir = Random.insideUnitSphere * 0.4f;
			randomDir.z = 0f;
			bouncyTime += Time.deltaTime;
			yield return null;
		}
		renderChild.Translate(transform.position - renderChild.position);
		
		bouncy = false;
	}
	
	/// <summary>
	/// Restores the original vertices after 0.1 s; each dent schedules its own reset.
	/// </summary>
	private IEnumerator ResetMesh(Mesh mesh){
		yield return new WaitForSeconds(0.1f);
		mesh.vertices = oriVertices;
		mesh.RecalculateNormals();
        mesh.RecalculateBounds();
	}
	
	/// <summary>
	/// Moves each vertex within inRadius of position along its offset from position, scaled by
	/// falloff and power. With power -3, an offset d becomes d(1 - 3f), so vertices near the point,
	/// where f is near 1, are pulled past it.
	/// </summary>
	private void DeformMesh(Mesh mesh, Vector3 position, float power, float inRadius)
    {
        Vector3[] vertices = mesh.vertices;
 
        // Comparing squared distances skips the square root for vertices outside the radius.
        float sqrRadius = inRadius*inRadius;
 
        for (int i = 0; i < vertices.Length; i++)
        {
            float sqrMagnitude = (vertices[i] - position).sqrMagnitude;
            if (sqrMagnitude > sqrRadius)
                continue;
								 
            float distance = Mathf.Sqrt(sqrMagnitude);
            
            float falloff;
 
            switch (fallOff)
            {
                case FallOff.Gauss:
                    falloff = GaussFalloff(distance, inRadius);
                    break;
                case FallOff.Needle:
                    falloff = NeedleFalloff(distance, inRadius);
                    break;
 
                default:
                    falloff = LinearFalloff(distance, inRadius);
                    break;
            }
			vertices[i] += (vertices[i] - position) * falloff * power;
        }
        mesh.vertices = vertices;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }
 
    float LinearFalloff(float distance, float inRadius)
    {
        return Mathf.Clamp01(1 - distance / inRadius);
    }
 
    float GaussFalloff(float distance, float inRadius)
    {
        // 360 is raised to -(d/r)^2.5 - 0.01, giving about 0.94 at the centre and about 0.003 at
        // the radius edge.
        return Mathf.Clamp01(Mathf.Pow(360, -Mathf.Pow(distance / inRadius, 2.5f) - 0.01f));
    }
    float NeedleFalloff(float dist, float inRadius)
    {
        // Not clamped, but DeformMesh only passes distances inside the radius, which keeps the
        // result between 0 and 1.
        return 1 - (dist*dist)/(inRadius*inRadius);
    }
    
    public enum FallOff
    {
        Gauss,
        Linear,
        Needle
    }
	
	private void Deform(Vector3 contactPoint){
		// The contact point is converted into the bubble's local space before it is compared with
		// mesh vertices.
		var effectDir = transform.InverseTransformPoint(contactPoint);
		DeformMesh(meshFilter.mesh, effectDir, pull, radius);
		StartCoroutine(ResetMesh(meshFilter.mesh));
	}
	
	/// <summary>
	/// Timed removal: after the delay the bubble is counted off and destroyed without adding score
	/// or playing a sound.
	/// </summary>
	private IEnumerator Disappear(float disappearTime){
		yield return new WaitForSeconds(disappearTime);
		if(fishType !=  BubbleFishDefinition.eFishType.None)
			BubbleController.instance.DestroyFishBubble();
		else
			BubbleController.instance.DestroyBubble();
		Destroy(gameObject);
	}
}
