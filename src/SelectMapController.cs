using UnityEngine;
using System.Collections;

/// <summary>
/// The skirmish map list of the main menu (SHOW_MAPS, HIDE_MAPS). Picking an unlocked map
/// continues the campaign saved on it, or starts a new one there, and loads the world map.
/// </summary>
public class SelectMapController : MonoBehaviour
{
	public UIPanel panel;

	private const float fadeDuration = 0.2f;

	private bool isAnimating;
	private bool isShowing;
	private bool isLoading;

	void Awake ()
	{
		SelectMapItemButton.ButtonPressed += HandleMapPressed;
	}

	void OnDestroy ()
	{
		SelectMapItemButton.ButtonPressed -= HandleMapPressed;
	}

	/// <summary>
	/// A locked map does nothing. The saved campaign goes on when it was played on this map;
	/// otherwise it ends and a new one starts with the chosen heroes (Data.GetLastStage tells the
	/// world which map to build).
	/// </summary>
	void HandleMapPressed (SelectMapItemButton.ACTION action, SelectMapItem item)
	{
		if (isLoading || !item.IsUnlocked)
			return;

		isLoading = true;
		if (!Data.HasCampaign() || Data.GetLastStage() != (int)item.stage) {
			Data.DeleteCampaignData();
			Data.SaveLastStage(item.stage);
			Data.SaveCampaignHero(0, Data.GetCampaignHero(0));
			Data.SaveCampaignHero(1, Data.GetCampaignHero(1));
		}
		LoadingController.LoadLevel(ZenvonixConstants.SCENE_WORLD);
	}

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
