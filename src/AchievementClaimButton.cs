/*
 * Passes the parent object's AchievementItem to ButtonPressed subscribers on click, and plays the
 * button sound only if at least one subscriber exists.
 */
using UnityEngine;
using System;

public class AchievementClaimButton : MonoBehaviour
{
    public static event Action<AchievementItem> ButtonPressed;

    void Start()
    {
    
    }

    void OnClick()
    {
        if (ButtonPressed != null)
        {
            AchievementItem item = transform.parent.gameObject.GetComponent<AchievementItem>();
            ButtonPressed(item);
            AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
        }
    }
}
