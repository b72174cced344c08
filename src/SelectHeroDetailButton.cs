/*
 * Detail-view buttons raise ButtonPressed with their action and then play a sound looked up by
 * that action. The buttons for HIDE and HIDE_EQUIP also register themselves through AssignButton
 * while enabled and release themselves when disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectHeroDetailButton : BaseButtonZenvonix {
	
	public enum ACTION {
		SHOW_EQUIPMENT,
		SHOW_SKILLS,
		HIDE,
		
		SHOW,
		EQUIP_UNEQUIP,
		EQUIP,
		HIDE_EQUIP,
	}
	
	public static event System.Action<ACTION> ButtonPressed;
	
	/// <summary>
	/// Has an entry for each of the seven ACTION values, so the lookup in OnClick finds a sound for
	/// any declared action.
	/// </summary>
	private static readonly Dictionary<ACTION, string> sounds = new Dictionary<ACTION, string> {
		{ ACTION.SHOW_EQUIPMENT, "SFX_TabStatus" },
		{ ACTION.SHOW_SKILLS, "SFX_TabStatus" },
		{ ACTION.SHOW, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button3] },
		{ ACTION.HIDE, "SFX_PopupClose" },
		{ ACTION.EQUIP_UNEQUIP, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2] },
		{ ACTION.EQUIP, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2] },
		{ ACTION.HIDE_EQUIP, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2] },
	};
	
	public ACTION action;
	
	void Start () {
	
	}
	
	void OnClick()
	{
		if(ButtonPressed != null)
			ButtonPressed(action);
		
		AzureSoundManager2D.PlaySFX(sounds[action]);
	}

	/// <summary>
	/// Routes programmatic clicks through the same path as a touch, so listeners and sounds behave
	/// the same.
	/// </summary>
	public override void Click ()
	{
		OnClick ();
	}
	
	void OnEnable()
	{
		// Matches on the enum name, so only actions whose names contain "HIDE" are affected.
		if(action.ToString().Contains("HIDE"))
			AssignButton();
	}
	
	void OnDisable()
	{
		if(action.ToString().Contains("HIDE"))
			ReleaseButton();
	}
}
