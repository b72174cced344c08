/*
 * Raises the static Pressed event with this button's YES or NO action on click, reaching every
 * subscriber at once; NO buttons also call AssignButton on enable and ReleaseButton on disable.
 */
using UnityEngine;
using System;

public class RandomEventButton : BaseButtonZenvonix
{
    public enum ACTION { YES, NO }

    public static event Action<ACTION> Pressed;

    public ACTION action;

    void Start() { }

    void OnClick()
    {
        if (Pressed != null)
            Pressed(action);
    }

    override public void Click()
    {
        OnClick();
    }

    void OnEnable()
    {
        if (action == ACTION.NO)
        {
            AssignButton();
        }
    }

    void OnDisable()
    {
        if (action == ACTION.NO)
        {
            ReleaseButton();
        }
    }
}
