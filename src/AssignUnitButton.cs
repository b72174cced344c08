using UnityEngine;
using System;

/// <summary>
/// Button of the formation panel (UnitFormationController): ASSIGN_ATTACKER takes the shown
/// formation as the attacking units, CLOSE closes the panel. ConfirmWindowController and
/// WorldActionButtonController listen as well.
/// </summary>
public class AssignUnitButton : BaseButtonZenvonix
{
	public enum ACTION { ASSIGN_ATTACKER, CLOSE }
	public ACTION action;

	/// <summary>
	/// A static event shared by every button instance; listeners tell the buttons apart by the
	/// action passed.
	/// </summary>
	public static event Action<ACTION> ButtonPressed;

	void Start()
	{

	}

	void OnClick()
	{
		if (ButtonPressed != null)
			ButtonPressed(action);
	}

	public override void Click()
	{
		OnClick();
	}

	void OnEnable()
	{
		// Only CLOSE answers the Android back button, while it is shown.
		if (action == ACTION.CLOSE)
		{
			AssignButton();
		}
	}

	void OnDisable()
	{
		if (action == ACTION.CLOSE)
		{
			ReleaseButton();
		}
	}
}
