using UnityEngine;
using System.Collections;
using Azure.Tween.Function;

/// <summary>
/// The dungeon's "wave cleared" banner, shown while the victory anthem plays between waves: it
/// drops in from above, holds, then fades. One sits in the battle scene, reached through the
/// static Play and IsPlaying; without one, Play shows nothing and IsPlaying stays false.
/// </summary>
public class BattleWaveClearedAnimation : MonoBehaviour
{
	public UIPanel panel;
	public UILabel label;
	public string text = "wAVE CLEArED";

	/// <summary>
	/// How far above its place the banner starts (local units).
	/// </summary>
	public float dropHeight = 200f;
	public float showDuration = 0.4f;
	public float holdDuration = 1.5f;
	public float hideDuration = 0.4f;

	private bool isPlaying;
	private Vector3 restPosition;

	private static BattleWaveClearedAnimation instance;

	public static bool IsPlaying
	{
		get { return instance != null && instance.isPlaying; }
	}

	void Awake()
	{
		instance = this;
		restPosition = label.transform.localPosition;
		panel.alpha = 0;
		SetShown(false);
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public static void Play()
	{
		if (instance == null)
			return;

		instance.StopAllCoroutines();
		instance.StartCoroutine(instance.Playing());
	}

	private IEnumerator Playing()
	{
		isPlaying = true;

		label.text = text;
		SetShown(true);

		Vector3 above = restPosition + new Vector3(0, dropHeight, 0);
		float t = 0;

		while (t < showDuration)
		{
			t += Time.deltaTime;
			float p = Easing.QuadOut(t / showDuration);
			panel.alpha = p;
			label.transform.localPosition = Vector3.Lerp(above, restPosition, p);
			yield return null;
		}

		panel.alpha = 1;
		label.transform.localPosition = restPosition;

		yield return new WaitForSeconds(holdDuration);

		t = 0;
		while (t < hideDuration)
		{
			t += Time.deltaTime;
			panel.alpha = 1f - Easing.QuadInOut(t / hideDuration);
			yield return null;
		}

		panel.alpha = 0;
		SetShown(false);

		isPlaying = false;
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
