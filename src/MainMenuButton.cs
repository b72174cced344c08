using UnityEngine;

/// <summary>
/// A main menu button: a tap raises Pressed with its action, which MainMenuController and the
/// tutorial modules handle. The buttons that close a screen (an action with HIDE or CLOSE in its
/// name) take the Android back key while they are enabled.
/// </summary>
public class MainMenuButton : BaseButtonZenvonix
{
	public enum ACTION
	{
		RANK_INFO,
		CLOSE_RANK_INFO,
		SHOW_SHOP_JEWEL,
		HIDE_SHOP_JEWEL,
		SHOW_REDEEM,
		CLOSE_REDEEM,
		SHOW_SHOP_CHEST,
		HIDE_SHOP_CHEST,
		SHOW_SHOP,
		SHOW_SHOP_FROM_MENU,
		HIDE_SHOP,
		SHOW_SELECT_HERO,
		HIDE_SELECT_HERO,
		SHOW_EQUIPMENT,
		HIDE_EQUIPMENT,
		SHOW_MAPS,
		HIDE_MAPS,
		SHOW_BATTLE_TOP,
		HIDE_BATTLE_TOP,
		SHOW_UNLOCK_DUNGEON,
		HIDE_UNLOCK_DUNGEON,
		UNLOCK_DUNGEON,
		SHOW_ASSEMBLE_DUNGEON,
		HIDE_ASSEMBLE_DUNGEON,
		SHOW_ACHIEVEMENT,
		HIDE_ACHIEVEMENT,
		SHOW_CREDITS,
		HIDE_CREDITS,
		FREE_JEWEL,
		FB_LIKE_CONFIRM_SHOW,
		FB_LIKE_CONFIRM_HIDE,
		FB_LIKE_REDIRECT,
		SHOW_FUSION,
		SHOW_FUSION_SPECIAL,
		SHOW_FUSION_SAFE,
		SHOW_FUSION_HELP,
		HIDE_HELP_FUSION,
		SHOW_FUSION_MENU,
		HIDE_FUSION,
		HIDE_FUSION_SPECIAL,
		PVP_SHOW,
		PVP_CLOSE,
		DEBUG_GETGP,
		DEBUG_GETJEWEL,
	}

	public ACTION action;

	public static event System.Action<ACTION> Pressed;

	void Start ()
	{
	}

	private void OnClick ()
	{
		if (Pressed != null)
			Pressed(action);

		AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
	}

	/// <summary>
	/// The Android back key runs the same path as a tap.
	/// </summary>
	public override void Click ()
	{
		OnClick();
	}

	private bool IsBackAction ()
	{
		string name = action.ToString();
		return name.Contains("HIDE") || name.Contains("CLOSE");
	}

	void OnEnable ()
	{
		if (IsBackAction())
			AssignButton();
	}

	void OnDisable ()
	{
		if (IsBackAction())
			ReleaseButton();
	}
}
