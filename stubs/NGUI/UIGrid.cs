// Stand-in for NGUI's UIGrid: Reposition lays the active children out in rows or columns of cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	public bool hideInactive = true;

	void Start()
	{
		Reposition();
	}

	/// <summary>
	/// Places the children (only the active ones when hideInactive, by name when sorted) on cells
	/// from the grid's origin: left to right then down (Horizontal), or down then right (Vertical),
	/// maxPerLine to a line when it is above zero. Each child keeps its z.
	/// </summary>
	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
				children.Add(child);
		}
		if (sorted)
			children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int x = 0;
		int y = 0;
		for (int i = 0; i < children.Count; i++)
		{
			Transform child = children[i];
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, 0f - cellHeight * y, z)
				: new Vector3(cellWidth * y, 0f - cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				y++;
			}
		}
	}
}
