using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Slide-in panel with the six unit slots of one fortress: the player's own formation (tapping
/// the selected fortress while invading, with the button that takes it as the attackers) or a
/// scouted fortress's units. AssignUnitButton ASSIGN_ATTACKER and CLOSE both close it.
/// </summary>
public class UnitFormationController : MonoBehaviour
{
	public UIPanel panel;
	public AzureTweener tweener;
	public UILabel title;
	public UILabel fortName;
	public UISprite[] circles;
	public UISprite[] sprites;
	public UILabel[] levels;
	/// <summary>
	/// The ASSIGN_ATTACKER button; shown only with the player's own formation.
	/// </summary>
	public GameObject assignButton;

	const string spriteCircle = "unit select.psd";
	const string spriteCircleGlow = "unit select glow.psd";
	const float fadeDuration = 0.2f;

	private bool isShowing;
	private bool isAnimating;

	void Start()
	{
		AssignUnitButton.ButtonPressed += HandleButtonPressed;
		WorldController.Instance.StateChanged += HandleStateChanged;
		if (!isShowing)
			panel.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		AssignUnitButton.ButtonPressed -= HandleButtonPressed;
		if (WorldController.Instance != null)
			WorldController.Instance.StateChanged -= HandleStateChanged;
	}

	void HandleButtonPressed(AssignUnitButton.ACTION action)
	{
		Hide();
	}

	/// <summary>
	/// Leaving the invade and scout modes (cancel, or an attack starting) closes the panel too.
	/// </summary>
	void HandleStateChanged(WorldController.STATE state)
	{
		if (state != WorldController.STATE.INVADE && state != WorldController.STATE.SCOUT)
			Hide();
	}

	/// <summary>
	/// Fills the slots from the fortress and slides the panel in. Levels are those of the owner
	/// ruler (a neutral fortress shows each unit's own level). ownFormation titles the panel as
	/// the player's formation and shows the assign button; otherwise the units are shown as
	/// enemies.
	/// </summary>
	public void ShowUnits(Fortress fort, bool ownFormation)
	{
		title.text = ownFormation ? "FOrmATION" : "ENEmIES";
		if (fortName)
			fortName.text = string.IsNullOrEmpty(fort.fortName) ? fort.CastleName : fort.fortName;
		if (assignButton)
			assignButton.SetActive(ownFormation);

		Ruler owner = WorldController.Instance.GetRuler(fort.Owner - 1);
		List<Character> units = fort.Units;
		for (int i = 0; i < circles.Length; i++)
		{
			bool hasUnit = i < units.Count && units[i] != null;
			circles[i].spriteName = hasUnit ? spriteCircle : spriteCircleGlow;
			sprites[i].gameObject.SetActive(hasUnit);
			levels[i].gameObject.SetActive(hasUnit);
			if (hasUnit)
			{
				sprites[i].spriteName = units[i].PortraitName;
				int level = owner != null ? owner.GetCurrentUnitLevel(units[i].ID) : units[i].Level;
				levels[i].text = "LEVEL " + level;
			}
		}

		if (!isShowing)
		{
			isShowing = true;
			AzureSoundManager2D.PlaySFX("SFX_SlideScreen");
			if (!isAnimating)
				StartCoroutine(Animate());
		}
	}

	void Hide()
	{
		if (isShowing)
		{
			isShowing = false;
			AzureSoundManager2D.PlaySFX("SFX_SlideScreenClose");
			if (!isAnimating)
				StartCoroutine(Animate());
		}
	}

	/// <summary>
	/// Fades and tweens until the panel matches isShowing; a change of mind mid-slide is followed
	/// once the running slide ends.
	/// </summary>
	IEnumerator Animate()
	{
		isAnimating = true;
		bool shown = panel.gameObject.activeSelf;
		while (shown != isShowing)
		{
			shown = isShowing;
			if (shown)
			{
				panel.gameObject.SetActive(true);
				tweener.Reset();
				tweener.Tween();
			}
			else
				tweener.TweenBack();

			float t = 0;
			while (t < fadeDuration)
			{
				t += Time.deltaTime;
				if (t > fadeDuration)
					t = fadeDuration;
				panel.alpha = shown ? t / fadeDuration : 1 - t / fadeDuration;
				yield return null;
			}
			while (tweener.IsTweening)
				yield return null;

			if (!shown)
				panel.gameObject.SetActive(false);
		}
		isAnimating = false;
	}
}
