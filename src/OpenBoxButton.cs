/*
 * When clicked, raises the static ButtonPressed event if any handler is subscribed.
 */
using UnityEngine;

public class OpenBoxButton : MonoBehaviour {
    public static event System.Action ButtonPressed;

	// Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
        if (ButtonPressed != null)
        {
            ButtonPressed();
        }
    }
}
