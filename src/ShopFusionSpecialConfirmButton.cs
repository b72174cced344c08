/*
 * Shares the pattern of ShopFusionFuseButton, with its own four actions and the static
 * ConfirmPressed event. A click raises the event with the instance's action and plays the mapped
 * sound. A CONFIRM click also switches off the back-button controller. HIDE_CONFIRM instances call
 * AssignButton while enabled and ReleaseButton while disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopFusionSpecialConfirmButton : BaseButtonZenvonix
{
    public enum ACTION
    {
        SHOW_CONFIRM,
        HIDE_CONFIRM,
        CONFIRM,
        CLOSE_FUSION
    }

    public static event System.Action<ACTION> ConfirmPressed;

    public ACTION action;

    /// <summary>
    /// Has one entry for each ACTION value, because OnClick looks up the sound with the action
    /// directly.
    /// </summary>
    private static readonly Dictionary<ACTION, string> sounds = new Dictionary<ACTION, string>()
    {
        { ACTION.SHOW_CONFIRM, "REV3 pop up" },
        { ACTION.HIDE_CONFIRM, "SFX_PopupClose" },
        { ACTION.CONFIRM, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1] },
        { ACTION.CLOSE_FUSION, "SFX_PopupClose" }
    };

    private void Start()
    {

    }

    private void OnClick()
    {
        if (action == ACTION.CONFIRM)
            AndroidBackButtonController.instance.isActive = false;
        if (ConfirmPressed != null)
            ConfirmPressed(action);

        AzureSoundManager2D.PlaySFX(sounds[action]);
    }

    public override void Click()
    {
        OnClick();
    }

    private void OnEnable()
    {
        if (action == ACTION.HIDE_CONFIRM)
            AssignButton();
    }

    private void OnDisable()
    {
        if (action == ACTION.HIDE_CONFIRM)
            ReleaseButton();
    }
}
