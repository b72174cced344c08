using UnityEngine;
using System;

/// <summary>
/// Button of the fortress info panel (EnemyInfoController): SHOW opens the panel for the selected
/// fortress, HIDE closes it and ATTACK sends the shown fortress's attack request.
/// </summary>
public class FortressInfoButton : BaseButtonZenvonix
{
	public enum ACTION { SHOW, HIDE, ATTACK }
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
		// Only HIDE answers the Android back button, while it is shown.
		if (action == ACTION.HIDE)
		{
			AssignButton();
		}
	}

	void OnDisable()
	{
		if (action == ACTION.HIDE)
		{
			ReleaseButton();
		}
	}
}
