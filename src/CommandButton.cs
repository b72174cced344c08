/*
 * Raises the static Pressed event with this button's configured action when clicked;
 * CommandPanelController listens for it.
 */
using UnityEngine;

public class CommandButton : MonoBehaviour
{
    public ACTION action;

    public static event System.Action<ACTION> Pressed;

    void Start()
    {
    }

    void OnClick()
    {
        if (Pressed != null)
            Pressed (action);
    }

    public enum ACTION
    {
        GUILD,
        TACTICS,
    }
}
