using UnityEngine;
using System.Collections;
using Azure.Tween.Function;

/// <summary>
/// The world map's turn banner ("PLAYEr TUrN", "ENEmY TUrN"): it slides in from the left,
/// holds, and slides out to the right. Show returns a coroutine the caller waits on; IsAnimating
/// is true meanwhile.
/// </summary>
public class TurnTransitionController : MonoBehaviour
{
	public UIPanel panel;
	public UILabel label;

	/// <summary>
	/// How far left of its place the banner enters and how far right it leaves (local units).
	/// </summary>
	public float slideDistance = 1200f;
	public float slideDuration = 0.35f;
	public float holdDuration = 1f;

	private bool isAnimating;
	private Vector3 restPosition;

	public bool IsAnimating
	{
		get { return isAnimating; }
	}

	void Awake()
	{
		restPosition = label.transform.localPosition;
		panel.alpha = 0;
		SetShown(false);
	}

	public Coroutine Show(string text)
	{
		StopAllCoroutines();
		return StartCoroutine(Showing(text));
	}

	private IEnumerator Showing(string text)
	{
		isAnimating = true;

		label.text = text;
		SetShown(true);

		Vector3 left = restPosition - new Vector3(slideDistance, 0, 0);
		Vector3 right = restPosition + new Vector3(slideDistance, 0, 0);
		float t = 0;

		while (t < slideDuration)
		{
			t += Time.deltaTime;
			float p = Easing.QuadOut(t / slideDuration);
			panel.alpha = p;
			label.transform.localPosition = Vector3.Lerp(left, restPosition, p);
			yield return null;
		}

		panel.alpha = 1;
		label.transform.localPosition = restPosition;

		yield return new WaitForSeconds(holdDuration);

		t = 0;
		while (t < slideDuration)
		{
			t += Time.deltaTime;
			float p = Easing.QuadInOut(t / slideDuration);
			panel.alpha = 1f - p;
			label.transform.localPosition = Vector3.Lerp(restPosition, right, p);
			yield return null;
		}

		panel.alpha = 0;
		label.transform.localPosition = restPosition;
		SetShown(false);

		isAnimating = false;
	}

	/// <summary>
	/// Shows or hides the banner's panel; a panel on this object itself is only faded, so the
	/// component keeps running.
	/// </summary>
	private void SetShown(bool isShown)
	{
		if (panel.gameObject != gameObject)
			panel.gameObject.SetActive(isShown);
	}
}
