// Stand-in for NGUI's UITable: keeps its children sorted by name and lays them out in a column, top down.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public delegate void OnReposition();

	public Vector2 padding;
	public bool repositionNow;
	public OnReposition onReposition;
	List<Transform> mChildren = new List<Transform>();

	public List<Transform> children
	{
		get
		{
			if (mChildren.Count == 0)
			{
				foreach (Transform child in transform)
				{
					mChildren.Add(child);
				}
				mChildren = mChildren.OrderBy(t => t.name, StringComparer.Ordinal).ToList();
			}
			return mChildren;
		}
	}

	public void Reposition()
	{
		mChildren.Clear();
		float y = 0f;
		foreach (Transform child in children)
		{
			BoxCollider box = child.GetComponent<BoxCollider>();
			// Row height here is the BoxCollider's y size times local scale, unlike NGUI's
			// UITable, which measures each child's widget bounds.
			float height = box != null ? box.size.y * child.localScale.y : 0f;
			child.localPosition = new Vector3(padding.x, y - padding.y, child.localPosition.z);
			y -= height + padding.y * 2f;
		}
		if (onReposition != null)
		{
			onReposition();
		}
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}
}
