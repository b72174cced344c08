// Stand-in for NGUI's SpringPanel: moves an object's local position to a target over frames, then calls onFinished.
using System;
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target;
	public float strength = 10f;
	public OnFinished onFinished;

	/// <summary>
	/// Starts (or retargets) the spring on go towards the local position pos.
	/// </summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel spring = go.GetComponent<SpringPanel>();
		if (spring == null)
			spring = go.AddComponent<SpringPanel>();
		spring.target = pos;
		spring.strength = strength;
		spring.onFinished = null;
		spring.enabled = true;
		return spring;
	}

	/// <summary>
	/// Closes a share of the distance that grows with strength and time; snaps when close.
	/// </summary>
	void Update()
	{
		Vector3 pos = transform.localPosition;
		float share = 1f - (float)Math.Exp(-strength * Time.deltaTime);
		pos = Vector3.Lerp(pos, target, share);
		if ((target - pos).magnitude < 0.01f)
		{
			transform.localPosition = target;
			enabled = false;
			if (onFinished != null)
				onFinished();
		}
		else
		{
			transform.localPosition = pos;
		}
	}
}
