/*
 * Tints a bubble's mesh through vertex colours. While the component is enabled, Danger sets every
 * vertex to one colour each frame, swinging back and forth between dangerColor and gray.
 */
using UnityEngine;
using System.Collections;

public class BubbleAnimation : MonoBehaviour {
	
	Mesh mesh;
	Color dangerColor = new Color(1f, 0f, 0.611f, 1f);
	
	void Start()
	{
		mesh = GetComponent<MeshFilter>().mesh;
	}
	
	IEnumerator Danger()
	{
		Vector3[] vertices = mesh.vertices;
		Color[] colors = new Color[vertices.Length];
		int i = 0;
		float time = 0f;
		bool foward = true;
		while(enabled)
		{
			i = 0;
		    while (i < vertices.Length) {
		    	colors[i] = Color.Lerp(dangerColor, Color.gray, time);
		        i++;
		    }
		    mesh.colors = colors;
			// The blend value moves 10 per second, so one sweep takes about 0.1 s; Color.Lerp
			// clamps any overshoot past 0 or 1.
			if(foward)
				time += Time.deltaTime * 10f;
			else
				time -= Time.deltaTime * 10f;
			if(time >= 1f)
				foward = false;
			if(time <= 0f)
				foward = true;
			yield return null;
		}
	}
}
