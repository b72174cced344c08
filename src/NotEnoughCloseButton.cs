/*
 * Raises ButtonPressed when clicked or when Click is called, and registers with the base button
 * handling only while enabled.
 */
using UnityEngine;
using System;

public class NotEnoughCloseButton : BaseButtonZenvonix
{
	public static event Action ButtonPressed;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	void OnClick()
	{
		if(ButtonPressed != null)
			ButtonPressed();
	}
	
	public override void Click ()
	{
		OnClick();
	}
	
	void OnEnable() 
	{
		AssignButton();
	}
	
	void OnDisable()
	{
		ReleaseButton();
	}
}
