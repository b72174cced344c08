/*
 * One button class serves all four fusion actions; each instance's public action field decides
 * which. A click raises the static ButtonPressed event with that action and plays the sound mapped
 * to it. A confirm click also switches off the back-button controller. Instances set to
 * CANCEL_FUSE call AssignButton while enabled and ReleaseButton while disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopFusionFuseButton : BaseButtonZenvonix
{
    public enum ACTION
    {
        TRY_FUSE,
        CANCEL_FUSE,
        CONFIRM_FUSE,
        CLOSE_FUSION
    }

    public static event System.Action<ACTION> ButtonPressed;

    public ACTION action;

    /// <summary>
    /// Has one entry for each ACTION value; OnClick indexes it directly.
    /// </summary>
    private static readonly Dictionary<ACTION, string> sounds = new Dictionary<ACTION, string>()
    {
        { ACTION.TRY_FUSE, "REV3 pop up" },
        { ACTION.CANCEL_FUSE, "SFX_PopupClose" },
        { ACTION.CONFIRM_FUSE, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1] },
        { ACTION.CLOSE_FUSION, "SFX_PopupClose" }
    };

    private void Start()
    {
    }

    private void OnClick()
    {
        // Switched off on confirm; the fusion controller's Interpolate switches it back on after
        // the menu is shown again.
        if (action == ACTION.CONFIRM_FUSE)
            AndroidBackButtonController.instance.isActive = false;
        if (ButtonPressed != null)
            ButtonPressed(action);

        AzureSoundManager2D.PlaySFX(sounds[action]);
    }

    public override void Click()
    {
        OnClick();
    }

    private void OnEnable()
    {
        if (action == ACTION.CANCEL_FUSE)
            AssignButton();
    }

    private void OnDisable()
    {
        if (action == ACTION.CANCEL_FUSE)
            ReleaseButton();
    }
}
