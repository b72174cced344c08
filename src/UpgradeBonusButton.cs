/*
 * A plus button for one stat. Clicks raise the static Pressed event, or play a fail sound once the
 * stat is maxed. Its normal sprite switches between "GUI_Max" and "GUI_Plus" from
 * UpgradeBonus.CanUpgrade at the saved level, checked at Start and after every
 * UpgradeBonusController.Upgraded.
 */
using System;
using UnityEngine;

public class UpgradeBonusButton : MonoBehaviour {
    public static event Action<UpgradeBonus.STATS> Pressed;
    public UpgradeBonus.STATS stat;
    public UIButton spr;
    /// <summary>
    /// Starts false, so the sprite is changed on the first update only when the stat is already
    /// maxed.
    /// </summary>
    bool isMaxed;

    void Start () {
        if (!spr)
        {
            spr = GetComponent<UIButton>();
        }
        UpgradeBonusController.Upgraded += UpdateButton;
        UpdateButton();
	}

    void OnDestroy () {
        UpgradeBonusController.Upgraded -= UpdateButton;
    }

    void OnClick () {
        if (isMaxed)
        {
            AzureSoundManager2D.PlaySFX("SFX_NextFail");
        }
        else
        {
            if (Pressed != null)
            {
                Pressed(stat);
                // The click sound plays only when some listener received the event.
                AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
            }
        }
    }

    void UpdateButton () {
        bool maxed = !UpgradeBonus.CanUpgrade(stat, Data.GetUpgradeBonusLevel(stat));
        if (isMaxed != maxed)
        {
            spr.normalSprite = maxed ? "GUI_Max" : "GUI_Plus";
            isMaxed = maxed;
        }
    }
}
