using UnityEngine;
using System;

/// <summary>
/// Tactics button: RIOT_ON enters the riot mode of the world map;
/// RIOT_OFF, the cancel button of the riot panel, leaves it. WorldController
/// handles both; the button acts on nothing itself.
/// </summary>
public class RiotButton : BaseButtonZenvonix
{
	public enum ACTION { RIOT_ON, RIOT_OFF }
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
		if (action == ACTION.RIOT_OFF)
		{
			AssignButton();
		}
	}

	void OnDisable()
	{
		if (action == ACTION.RIOT_OFF)
		{
			ReleaseButton();
		}
	}
}
