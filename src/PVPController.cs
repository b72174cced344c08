using UnityEngine;
using System.Collections;

/// <summary>
/// The PvP screen of the main menu. For now it only opens and closes (PVP_SHOW, PVP_CLOSE, and
/// straight after a PvP battle when Communicator.ShouldGoToPVP is set); its pages come with the
/// PvP work.
/// </summary>
public class PVPController : MainMenuGUIController
{
	/// <summary>
	/// The pages of the PvP screen a PVPNavigationButton opens: the ranking of the stored players,
	/// the player's PvP team, and the rival picked from the ranking.
	/// </summary>
	public enum Page
	{
		RANKING,
		TEAM,
		RIVAL,
	}

	public UIPanel panel;

	private const float fadeDuration = 0.2f;

	private bool isAnimating;

	/// <summary>
	/// A Show or Hide that arrives mid-fade is dropped and returns null.
	/// </summary>
	public override Coroutine Show ()
	{
		if (isAnimating)
			return null;

		ThrowMenuShownEvent(this, true);
		return StartCoroutine(Fade(true));
	}

	public override Coroutine Hide ()
	{
		if (isAnimating)
			return null;

		ThrowMenuShownEvent(this, false);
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
