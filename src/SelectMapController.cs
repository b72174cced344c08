using UnityEngine;
using System.Collections;

/// <summary>
/// The skirmish map list of the main menu (SHOW_MAPS, HIDE_MAPS). Choosing and starting a map
/// comes with the campaign work; here the list only opens and closes.
/// </summary>
public class SelectMapController : MonoBehaviour
{
	public UIPanel panel;

	private const float fadeDuration = 0.2f;

	private bool isAnimating;
	private bool isShowing;

	/// <summary>
	/// A Show that arrives mid-fade is dropped and returns null.
	/// </summary>
	public Coroutine Show ()
	{
		if (isAnimating)
			return null;

		isShowing = true;
		return StartCoroutine(Fade(true));
	}

	/// <summary>
	/// Null when the list did not hide: it was not shown, or a fade is running. MainMenuController
	/// then leaves the battle screen closed.
	/// </summary>
	public Coroutine Hide ()
	{
		if (isAnimating || !isShowing)
			return null;

		isShowing = false;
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
