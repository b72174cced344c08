using UnityEngine;

/// <summary>
/// Marks the main menu's pop-up layer: MainMenuController finds it with FindObjectOfType. It holds
/// the root object the menu pop-ups sit under.
/// </summary>
public class MainMenuPopupController : MonoBehaviour
{
	public GameObject root;
}
