/*
 * Reports this button's ACTION through the static ButtonPressed event when clicked. Click sends
 * base-class calls to the same handler. Only CLOSE buttons call AssignButton on enable and
 * ReleaseButton on disable.
 */
using UnityEngine;

public class NotEnoughJewelButton : BaseButtonZenvonix {
    public enum ACTION
    {
        CLOSE,
        GO_TO_STORE
    }

    public ACTION action;

    public static event System.Action<ACTION> ButtonPressed;

    // Use this for initialization
    void Start () {
	
	}

    void OnClick()
    {
        if (ButtonPressed != null)
        {
            ButtonPressed(action);
        }
    }

    public override void Click()
    {
        OnClick();
    }

    void OnEnable()
    {
        if (action == ACTION.CLOSE)
        {
            AssignButton();
        }
    }

    void OnDisable()
    {
        if (action == ACTION.CLOSE)
        {
            ReleaseButton();
        }
    }
}
