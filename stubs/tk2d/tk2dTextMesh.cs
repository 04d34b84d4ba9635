// Stand-in for 2D Toolkit's tk2dTextMesh: holds the text it shows.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";

	public void Commit()
	{
	}
}
