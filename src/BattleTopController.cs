using UnityEngine;
using System.Collections;

/// <summary>
/// The battle screen of the main menu: skirmish maps, dungeon and PvP. The dungeon entry shows
/// its unlock button until the dungeon is unlocked (Data.IsStageUnlocked), and the unlock panel
/// asks for the sapphire price before MainMenuController unlocks it.
/// </summary>
public class BattleTopController : MainMenuGUIController
{
	public UIPanel panel;
	public UIPanel unlockPanel;
	public UILabel unlockText;
	/// <summary>
	/// The dungeon button while the dungeon is locked (SHOW_UNLOCK_DUNGEON) and once it is
	/// unlocked (SHOW_ASSEMBLE_DUNGEON); one of the two is active.
	/// </summary>
	public GameObject dungeonLocked;
	public GameObject dungeonUnlocked;

	private const float fadeDuration = 0.2f;

	private bool isAnimating;
	private bool isUnlockAnimating;

	void Start ()
	{
		UpdateDungeon();
	}

	/// <summary>
	/// A Show or Hide that arrives mid-fade is dropped and returns null.
	/// </summary>
	public override Coroutine Show ()
	{
		if (isAnimating)
			return null;

		UpdateDungeon();
		ThrowMenuShownEvent(this, true);
		return StartCoroutine(Fade(panel, true));
	}

	public override Coroutine Hide ()
	{
		if (isAnimating)
			return null;

		ThrowMenuShownEvent(this, false);
		return StartCoroutine(Fade(panel, false));
	}

	/// <summary>
	/// Opens the panel that asks to unlock the dungeon for DUNGEON_UNLOCK_COST sapphire.
	/// </summary>
	public Coroutine ShowUnlock ()
	{
		if (isUnlockAnimating)
			return null;

		unlockText.text = ZenvonixConstants.DUNGEON_UNLOCK_TEXT;
		AzureSoundManager2D.PlaySFX("REV3 pop up");
		return StartCoroutine(FadeUnlock(true));
	}

	public Coroutine HideUnlock ()
	{
		if (isUnlockAnimating)
			return null;

		AzureSoundManager2D.PlaySFX("SFX_PopupClose");
		return StartCoroutine(FadeUnlock(false));
	}

	/// <summary>
	/// Shows the dungeon as unlocked, after MainMenuController has saved the unlock and taken the
	/// sapphire: the unlock panel closes and the dungeon button replaces the unlock button.
	/// </summary>
	public Coroutine Unlock ()
	{
		return StartCoroutine(StartUnlocking());
	}

	IEnumerator StartUnlocking ()
	{
		while (isUnlockAnimating)
			yield return null;

		if (unlockPanel.gameObject.activeSelf)
			yield return StartCoroutine(FadeUnlock(false));

		AzureSoundManager2D.PlaySFX("SFX_Unlocked");
		UpdateDungeon();
	}

	void UpdateDungeon ()
	{
		bool unlocked = Data.IsStageUnlocked(ZenvonixConstants.STAGES.DUNGEON);
		dungeonLocked.SetActive(!unlocked);
		dungeonUnlocked.SetActive(unlocked);
	}

	IEnumerator FadeUnlock (bool show)
	{
		isUnlockAnimating = true;
		yield return StartCoroutine(FadePanel(unlockPanel, show));
		isUnlockAnimating = false;
	}

	IEnumerator Fade (UIPanel target, bool show)
	{
		isAnimating = true;
		yield return StartCoroutine(FadePanel(target, show));
		isAnimating = false;
	}

	/// <summary>
	/// Fades the panel in or out over fadeDuration; it stays active only when shown.
	/// </summary>
	IEnumerator FadePanel (UIPanel target, bool show)
	{
		target.gameObject.SetActive(true);
		float t = 0;
		while (t < fadeDuration) {
			t += Time.deltaTime;
			if (t > fadeDuration)
				t = fadeDuration;

			target.alpha = show ? t / fadeDuration : 1f - t / fadeDuration;
			yield return null;
		}
		target.gameObject.SetActive(show);
	}
}
