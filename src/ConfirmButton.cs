/*
 * A button in the confirm window. Clicking runs Confirm or Cancel on the single
 * ConfirmWindowController shared through a static field, then raises Pressed with the action. The
 * background sprite is swapped while the button is held. Only a cancel button calls AssignButton
 * while enabled and ReleaseButton when disabled.
 */
using UnityEngine;

[AddComponentMenu("World/ConfirmButton")]
public class ConfirmButton : BaseButtonZenvonix
{
    protected static ConfirmWindowController confirmController;
    public static event System.Action<ACTION> Pressed;

    public UISprite bgr;
    public string pressedSprite;
    /// <summary>
    /// Read from bgr in Awake and restored when the press ends.
    /// </summary>
    private string defaultSprite;

    public ACTION action = ACTION.CANCEL;

    void Awake()
    {
        if (!confirmController)
            confirmController = FindObjectOfType(typeof(ConfirmWindowController)) as ConfirmWindowController;

        if (bgr)
            defaultSprite = bgr.spriteName;
    }

    void Start()
    {
    }
    
    void OnClick()
    {
        switch (action)
        {
            case ACTION.CONFIRM:
                confirmController.Confirm();
                break;

            case ACTION.CANCEL:
                confirmController.Cancel();
                break;
        }

        if (Pressed != null)
            Pressed (action);
    }

    void OnPress(bool isDown)
    {
        if (bgr)
            bgr.spriteName = isDown ? pressedSprite : defaultSprite;
    }

    /// <summary>
    /// Lets the base class trigger the same path as a real click.
    /// </summary>
    public override void Click ()
    {
        OnClick ();
    }

    void OnEnable()
    {
        if (action == ACTION.CANCEL)
            AssignButton ();
    }

    void OnDisable()
    {
        if (action == ACTION.CANCEL)
            ReleaseButton ();
    }

    public enum ACTION
    {
        CONFIRM,
        CANCEL
    }
}
