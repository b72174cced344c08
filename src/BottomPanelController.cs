using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The info panel at the bottom of the world map for the selected fortress: its name, owner,
/// level, income and troops. It slides in when a fortress is selected (or selected again, which
/// refreshes it, as after an upgrade) and out when the selection is cleared or the map leaves the
/// NORMAL state.
/// </summary>
public class BottomPanelController : MonoBehaviour
{
	public UIPanel panel;
	public AzureTweener tweener;

	public UILabel fortName;
	public UILabel ownerName;
	public UILabel level;
	public UILabel incomeGold;
	public UILabel incomeStone;
	public UILabel troops;
	/// <summary>
	/// One portrait per unit slot of the fortress (six); empty slots are hidden.
	/// </summary>
	public UISprite[] units;
	public UISprite flag;

	/// <summary>
	/// Raised each time the panel has been filled for a fortress and starts showing, so that
	/// badges on the panel (the leprechaun's bonus income) can be placed over it.
	/// </summary>
	public static event Action Showing;

	private WorldController world;
	private Fortress fort;
	private WorldController.STATE state = WorldController.STATE.NORMAL;
	private bool isShowing;
	private bool isAnimating;

	void Start()
	{
		world = WorldController.Instance;
		world.FortressChanged += HandleFortressChanged;
		world.StateChanged += HandleStateChanged;
		Fortress.FortressUpgraded += HandleFortressUpgraded;

		panel.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if (world != null)
		{
			world.FortressChanged -= HandleFortressChanged;
			world.StateChanged -= HandleStateChanged;
		}
		Fortress.FortressUpgraded -= HandleFortressUpgraded;
	}

	void HandleFortressChanged(Fortress selected)
	{
		fort = selected;
		UpdatePanel();
	}

	void HandleStateChanged(WorldController.STATE newState)
	{
		state = newState;
		UpdatePanel();
	}

	void HandleFortressUpgraded(Fortress upgraded)
	{
		if (upgraded == fort && isShowing)
			Fill(fort);
	}

	/// <summary>
	/// Shows the panel for the selected fortress in the NORMAL state, hides it otherwise.
	/// </summary>
	void UpdatePanel()
	{
		if (fort != null && state == WorldController.STATE.NORMAL)
		{
			Fill(fort);
			if (!isShowing)
			{
				isShowing = true;
				StartCoroutine(Animate());
			}

			if (Showing != null)
				Showing();
		}
		else if (isShowing)
		{
			isShowing = false;
			StartCoroutine(Animate());
		}
	}

	void Fill(Fortress f)
	{
		int owner = f.Owner;
		fortName.text = string.IsNullOrEmpty(f.fortName) ? f.CastleName : f.fortName;
		ownerName.text = ZenvonixConstants.TEXT_TINT_COLOR[owner] + ZenvonixConstants.PLAYER_NAME[owner];
		if (flag)
			flag.color = ZenvonixConstants.FLAG_TINT_COLOR[owner];
		level.text = "LEVEL " + f.Level;

		Resource income = f.Income;
		incomeGold.text = income.gold > 0 ? income.gold.ToString() : "-";
		incomeStone.text = income.stone > 0 ? income.stone.ToString() : "-";

		List<Character> slots = f.Units;
		int count = 0;
		for (int i = 0; i < slots.Count; i++)
		{
			bool hasUnit = slots[i] != null;
			if (hasUnit)
				count++;
			if (i < units.Length)
			{
				units[i].gameObject.SetActive(hasUnit);
				if (hasUnit)
					units[i].spriteName = slots[i].PortraitName;
			}
		}
		troops.text = "TROOPS " + count;
	}

	/// <summary>
	/// Runs until the panel matches isShowing, so a change of mind mid-slide is followed at the
	/// end of the running slide.
	/// </summary>
	IEnumerator Animate()
	{
		if (isAnimating)
			yield break;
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
			{
				tweener.TweenBack();
			}

			while (tweener.IsTweening)
				yield return null;

			if (!shown)
				panel.gameObject.SetActive(false);
		}

		isAnimating = false;
	}
}
