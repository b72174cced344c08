// Stand-in for NGUI's UICenterOnChild: springs the scroll view above it so that one of its children sits at the view's centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	GameObject mCenteredObject;

	/// <summary>
	/// The child last centred on, or null.
	/// </summary>
	public GameObject centeredObject
	{
		get
		{
			return mCenteredObject;
		}
	}

	/// <summary>
	/// Centres on the active child nearest to the view's centre.
	/// </summary>
	public void Recenter()
	{
		UIScrollView scroll = FindScrollView();
		if (scroll == null)
			return;
		Vector3 centre = scroll.Origin - scroll.transform.localPosition;
		Transform nearest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
				continue;
			float distance = (OffsetIn(scroll, child) - centre).sqrMagnitude;
			if (distance < best)
			{
				best = distance;
				nearest = child;
			}
		}
		if (nearest != null)
			CenterOn(nearest);
	}

	/// <summary>
	/// Springs the scroll view so that target sits where the view's centre was at rest.
	/// </summary>
	public void CenterOn(Transform target)
	{
		UIScrollView scroll = FindScrollView();
		if (scroll == null || target == null)
			return;
		mCenteredObject = target.gameObject;
		SpringPanel.Begin(scroll.gameObject, scroll.Origin - OffsetIn(scroll, target), springStrength).onFinished = onFinished;
	}

	UIScrollView FindScrollView()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			UIScrollView scroll = t.GetComponent<UIScrollView>();
			if (scroll != null)
				return scroll;
		}
		return null;
	}

	/// <summary>
	/// The position of child in the scroll view's local space (positions and scales; no rotation).
	/// </summary>
	static Vector3 OffsetIn(UIScrollView scroll, Transform child)
	{
		Vector3 p = child.localPosition;
		for (Transform t = child.parent; t != null && t != scroll.transform; t = t.parent)
		{
			Vector3 s = t.localScale;
			p = new Vector3(p.x * s.x, p.y * s.y, p.z * s.z) + t.localPosition;
		}
		return p;
	}
}
