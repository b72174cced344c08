using UnityEngine;

/// <summary>
/// A button of a map entry: a tap raises ButtonPressed with its action and its entry. TUTORIAL is
/// the tutorial's own map, SELECT any other entry of the list.
/// </summary>
public class SelectMapItemButton : MonoBehaviour
{
	public enum ACTION
	{
		TUTORIAL,
		SELECT,
	}

	public ACTION action;
	public SelectMapItem item;

	public static event System.Action<ACTION, SelectMapItem> ButtonPressed;

	void Start ()
	{
	}

	void OnClick ()
	{
		if (ButtonPressed != null)
			ButtonPressed(action, item);

		AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
	}
}
