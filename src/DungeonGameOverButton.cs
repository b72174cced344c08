/*
 * A game-over screen button that raises the static Pressed event with its configured ACTION for
 * listeners to act on, and plays a button sound on each click.
 */
using UnityEngine;
using System;

public class DungeonGameOverButton : MonoBehaviour
{
    public enum ACTION
    {
        MAIN_MENU,
        REVIVE,
        SHOW_GAMEOVER,
		BUY_JEWEL
    }

    public ACTION action;

    public static event Action<ACTION> Pressed;

    void Start()
    {
    }

    void OnClick()
    {
        if (Pressed != null) Pressed(action);
		AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
    }
}
