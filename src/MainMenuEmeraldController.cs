/*
 * Keeps a label showing the player's emerald count, set once in Start and then updated on each
 * PlayerController.EmeraldChanged.
 */
using UnityEngine;

public class MainMenuEmeraldController : MonoBehaviour
{
	public UILabel emeraldAmount;
	
	void Start ()
	{
		PlayerController pc = FindObjectOfType<PlayerController>();
		HandleEmeraldChanged(pc.Emerald);
		PlayerController.EmeraldChanged += HandleEmeraldChanged;
	}

	void OnDestroy ()
	{
		PlayerController.EmeraldChanged -= HandleEmeraldChanged;
	}
	
	void HandleEmeraldChanged (int amount)
	{
		// Values above 999999 show as 999,999. Zero is handled apart because the format "#,#"
		// turns 0 into an empty string.
		int shown = amount > 999999 ? 999999 : amount;
		emeraldAmount.text = amount == 0 ? "0" : shown.ToString("#,#");
	}
}
