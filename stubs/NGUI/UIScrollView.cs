// Stand-in for NGUI's UIScrollView: its transform is the content's offset; ResetPosition moves it back to where it started.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	bool mHasOrigin;
	Vector3 mOrigin;

	/// <summary>
	/// The local position the scroll view started at (its rest position), taken on first use.
	/// </summary>
	internal Vector3 Origin
	{
		get
		{
			if (!mHasOrigin)
			{
				mOrigin = transform.localPosition;
				mHasOrigin = true;
			}
			return mOrigin;
		}
	}

	void Start()
	{
		// Takes the rest position once the scene has placed the scroll view.
		_ = Origin;
	}

	/// <summary>
	/// Stops any spring on the scroll view and puts the content back at its start.
	/// </summary>
	public void ResetPosition()
	{
		SpringPanel spring = GetComponent<SpringPanel>();
		if (spring != null)
			spring.enabled = false;
		transform.localPosition = Origin;
	}
}
