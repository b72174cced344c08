/*
 * Raises the static Pressed event with CANCEL or CONFIRM, on a UI click or through the base-class
 * Click override. CANCEL buttons call AssignButton when enabled and ReleaseButton when disabled.
 */
using System;
using UnityEngine;

public class UpgradeBonusConfirmButton : BaseButtonZenvonix {

    public ACTION action;

    public enum ACTION {
        CANCEL,
        CONFIRM
    }

    public static event Action<ACTION> Pressed;

    void Start () {
	
	}

    void OnClick () {
        if (Pressed != null)
        {
            Pressed(action);
        }
    }

    public override void Click () {
        OnClick();
    }

    void OnEnable () {
        if (action == ACTION.CANCEL) AssignButton();
    }

    void OnDisable () {
        if (action == ACTION.CANCEL) ReleaseButton();
    }
}
