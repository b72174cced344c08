/*
 * Fills a shop button's labels from ZenvonixConstants tables keyed by its ACTION, and reports
 * clicks through the static ButtonPressed event with a button sound. Sapphire-to-emerald actions
 * also show their sapphire price, the Key of their ConvertTable entry.
 */
using System;
using UnityEngine;

public class ShopJewelButton : MonoBehaviour {

    public ACTION action;
    public UILabel valueLabel;
    public UILabel priceLabel;

    public enum ACTION {
        JEWEL1 = 1,
        JEWEL2 = 2,
        JEWEL3 = 3,
        JEWEL4 = 4,
        JEWEL5 = 5,
        JEWEL6 = 6,
        SAPPHIRE1 = 7,
        SAPPHIRE2 = 8,
        SAPPHIRE3 = 11,
        SAPPHIRE4 = 12,
        SAPPHIRE5 = 13,
        SAPPHIRE6 = 17,
        SAPPHIRE_TO_EMERALD1 = 9,
        SAPPHIRE_TO_EMERALD2 = 10,
        SAPPHIRE_TO_EMERALD3 = 14,
        SAPPHIRE_TO_EMERALD4 = 15,
        SAPPHIRE_TO_EMERALD5 = 16,
    }

    /// <summary>
    /// Static, so every listener receives presses from all instances and gets the pressing button's
    /// action.
    /// </summary>
    public static event Action<ACTION> ButtonPressed;

    void Start () {
        // The "#,#" format groups thousands, so 12500 shows as "12,500"; a value of 0 formats to
        // an empty string.
        valueLabel.text = ZenvonixConstants.IAPJewel[action].ToString("#,#");
        switch (action)
        {
            case ACTION.SAPPHIRE_TO_EMERALD1:
            case ACTION.SAPPHIRE_TO_EMERALD2:
            case ACTION.SAPPHIRE_TO_EMERALD3:
            case ACTION.SAPPHIRE_TO_EMERALD4:
            case ACTION.SAPPHIRE_TO_EMERALD5:
            {
                priceLabel.text = ZenvonixConstants.ConvertTable[action].Key.ToString("#,#");
                break;
            }
        }
	}

    void OnClick () {
        if (ButtonPressed != null)
        {
            ButtonPressed(action);
        }
        AzureSoundManager2D.PlaySFX( ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
    }

    
}
