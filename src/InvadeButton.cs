/*
 * Raises ButtonPressed with its configured action on click or through Click. Only the INVADE_OFF
 * button registers with the base button handling, and only while it is enabled.
 */
using UnityEngine;
using System;

public class InvadeButton : BaseButtonZenvonix 
{
	public enum ACTION{INVADE_ON, INVADE_OFF}
	public ACTION action;
	
	public static event Action<ACTION> ButtonPressed;
	
	void Start() 
	{
		
	}
	
	void OnClick()
	{
		if(ButtonPressed != null)
			ButtonPressed(action);
	}
	
	public override void Click ()
	{
		OnClick();
	}
	
	void OnEnable() 
	{
		if(action == ACTION.INVADE_OFF)
		{
			AssignButton();
		}
	}
	
	void OnDisable()
	{
		if(action == ACTION.INVADE_OFF)
		{
			ReleaseButton();
		}
	}
}
