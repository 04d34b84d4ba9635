// Stand-in for 2D Toolkit's tk2dSprite, tk2dSpriteDefinition and tk2dSpriteCollectionData: the sprite shown, its colour and scale.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	tk2dSpriteDefinition current;

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return current; }
	}

	public void SetSprite(string name)
	{
		current = new tk2dSpriteDefinition();
		current.name = name;
	}
}

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
}
