using UnityEngine;
using System.Collections;

/// <summary>
/// The credits window of the main menu (SHOW_CREDITS, HIDE_CREDITS): a panel that fades in and
/// out.
/// </summary>
public class CreditsController : MonoBehaviour
{
	public UIPanel panel;

	private const float fadeDuration = 0.3f;

	private bool isAnimating;

	/// <summary>
	/// A Show or Hide that arrives mid-fade is dropped and returns null.
	/// </summary>
	public Coroutine Show ()
	{
		if (isAnimating)
			return null;

		AzureSoundManager2D.PlaySFX("REV3 pop up");
		return StartCoroutine(Fade(true));
	}

	public Coroutine Hide ()
	{
		if (isAnimating)
			return null;

		AzureSoundManager2D.PlaySFX("SFX_PopupClose");
		return StartCoroutine(Fade(false));
	}

	/// <summary>
	/// Fades the panel in or out over fadeDuration; it stays active only when shown.
	/// </summary>
	IEnumerator Fade (bool show)
	{
		isAnimating = true;
		panel.gameObject.SetActive(true);
		float t = 0;
		while (t < fadeDuration) {
			t += Time.deltaTime;
			if (t > fadeDuration)
				t = fadeDuration;

			panel.alpha = show ? t / fadeDuration : 1f - t / fadeDuration;
			yield return null;
		}
		panel.gameObject.SetActive(show);
		isAnimating = false;
	}
}
