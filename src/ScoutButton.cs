using UnityEngine;
using System;

/// <summary>
/// Tactics button: SCOUT_ON enters the scout mode of the world map;
/// SCOUT_OFF, the cancel button of the scout panel, leaves it. WorldController
/// handles both; the button acts on nothing itself.
/// </summary>
public class ScoutButton : BaseButtonZenvonix
{
	public enum ACTION { SCOUT_ON, SCOUT_OFF }
	public ACTION action;

	/// <summary>
	/// A static event shared by every button instance; listeners tell the buttons apart by the
	/// action passed.
	/// </summary>
	public static event Action<ACTION> Pressed;

	void Start()
	{

	}

	void OnClick()
	{
		if (Pressed != null)
			Pressed(action);
	}

	public override void Click()
	{
		OnClick();
	}

	void OnEnable()
	{
		// Only the cancel button answers the Android back button, while it is shown.
		if (action == ACTION.SCOUT_OFF)
		{
			AssignButton();
		}
	}

	void OnDisable()
	{
		if (action == ACTION.SCOUT_OFF)
		{
			ReleaseButton();
		}
	}
}
