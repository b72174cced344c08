using UnityEngine;
using System.Collections;
using Azure.Tween.Function;

/// <summary>
/// The banner across the middle of the battle ("BATTLE START", "wAVE 2", "VICTORIOUS",
/// "RETREAT"): it grows in, holds, then fades out. There is one in the battle scene, reached
/// through the static Play and IsPlaying; without one, Play shows nothing and IsPlaying stays
/// false.
/// </summary>
public class BattleMiddleTextAnimation : MonoBehaviour
{
	public UIPanel panel;
	public UILabel label;

	public float showDuration = 0.3f;
	public float holdDuration = 1.2f;
	public float hideDuration = 0.3f;

	private bool isPlaying;

	private static BattleMiddleTextAnimation instance;

	public static bool IsPlaying
	{
		get { return instance != null && instance.isPlaying; }
	}

	void Awake()
	{
		instance = this;
		panel.alpha = 0;
		SetShown(false);
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// Shows text; a banner still showing is replaced by the new one.
	/// </summary>
	public static void Play(string text)
	{
		if (instance == null)
			return;

		instance.StopAllCoroutines();
		instance.StartCoroutine(instance.Playing(text));
	}

	private IEnumerator Playing(string text)
	{
		isPlaying = true;

		label.text = text;
		SetShown(true);

		Vector3 scale = Vector3.one;
		float t = 0;

		while (t < showDuration)
		{
			t += Time.deltaTime;
			float p = Easing.QuadOut(t / showDuration);
			panel.alpha = p;
			label.transform.localScale = scale * (1.5f - 0.5f * p);
			yield return null;
		}

		panel.alpha = 1;
		label.transform.localScale = scale;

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
