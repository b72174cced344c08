/*
 * Opens the shared confirm window in the state set on this button, then raises Pressed. The window
 * controller is found once and shared by all instances through a static field.
 */
using UnityEngine;

[AddComponentMenu("World/ConfirmShowButton")]
public class ConfirmShowButton : MonoBehaviour
{
    public ConfirmWindowController.STATE state;

    protected static ConfirmWindowController confirmController;
    public static event System.Action Pressed;

    void Awake()
    {
        if (!confirmController)
            confirmController = FindObjectOfType(typeof(ConfirmWindowController)) as ConfirmWindowController;
    }

    void Start ()
    {
	}

    void OnClick()
    {
        confirmController.Show(state);

        if (Pressed != null)
            Pressed ();
    }
}
