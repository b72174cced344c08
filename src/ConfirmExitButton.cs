/*
 * A button in the exit prompt: NO hides the prompt through ExitController and YES calls its Exit.
 * Only the NO button calls AssignButton while enabled and ReleaseButton when disabled. Click runs
 * the same path as a real click.
 */
using UnityEngine;

public class ConfirmExitButton : BaseButtonZenvonix
{
    public ACTION action;

    // Use this for initialization
    void Start ()
    {
    }

    void OnClick()
    {
        switch (action)
        {
            case ACTION.NO:
                ExitController.Instance.Hide ();
                break;

            case ACTION.YES:
                ExitController.Instance.Exit ();
                break;
        }
    }

    public override void Click ()
    {
        OnClick ();
    }

    void OnEnable()
    {
        if (action == ACTION.NO)
            AssignButton ();
    }

    void OnDisable()
    {
        if (action == ACTION.NO)
            ReleaseButton ();
    }

    public enum ACTION
    {
        NO, YES
    }
}
