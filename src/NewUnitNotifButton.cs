/*
 * When clicked, raises the static Pressed event if any handler is subscribed.
 */
using UnityEngine;

public class NewUnitNotifButton : MonoBehaviour
{
    public static event System.Action Pressed;
    // Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
        if (Pressed != null)
        {
            Pressed();
        }
    }
}
