using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A button of the dungeon team screen: raises Pressed with its action and plays the sound mapped
/// to that action. Same pattern as ShopFusionFuseButton.
/// </summary>
public class SelectUnitDungeonButton : BaseButtonZenvonix
{
	public enum ACTION
	{
		BEGIN,
		HELP,
		REWARD_SHOW,
		REWARD_HIDE,
		REWARD_CLAIM
	}

	public static event System.Action<ACTION> Pressed;

	public ACTION action;

	private static readonly Dictionary<ACTION, string> sounds = new Dictionary<ACTION, string>()
	{
		{ ACTION.BEGIN, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1] },
		{ ACTION.HELP, "REV3 pop up" },
		{ ACTION.REWARD_SHOW, "REV3 pop up" },
		{ ACTION.REWARD_HIDE, "SFX_PopupClose" },
		{ ACTION.REWARD_CLAIM, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1] }
	};

	private void OnClick()
	{
		if (Pressed != null)
			Pressed(action);

		AzureSoundManager2D.PlaySFX(sounds[action]);
	}

	/// <summary>
	/// Lets the back key run the same path as an NGUI click.
	/// </summary>
	public override void Click()
	{
		OnClick();
	}

	private void OnEnable()
	{
		// Only the button that closes the reward list takes the back key, and only while it is
		// enabled.
		if (action == ACTION.REWARD_HIDE)
			AssignButton();
	}

	private void OnDisable()
	{
		if (action == ACTION.REWARD_HIDE)
			ReleaseButton();
	}
}
