using UnityEngine;
using System;

/// <summary>
/// Tactics button: ASSASSINATE_ON enters the assassinate mode of the world map;
/// ASSASSINATE_OFF, the cancel button of the assassinate panel, leaves it. WorldController
/// handles both; the button acts on nothing itself.
/// </summary>
public class AssassinateButton : BaseButtonZenvonix
{
	public enum ACTION { ASSASSINATE_ON, ASSASSINATE_OFF }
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
		if (action == ACTION.ASSASSINATE_OFF)
		{
			AssignButton();
		}
	}

	void OnDisable()
	{
		if (action == ACTION.ASSASSINATE_OFF)
		{
			ReleaseButton();
		}
	}
}
