using UnityEngine;

/// <summary>
/// Base of the battle command buttons (skills, skip). It holds the battle controller and the
/// button's sprite, and follows the controller's state: by default the button takes taps only
/// while the player may give a command (NONE or ACTION). Subclasses replace that rule.
/// </summary>
public class ButtonInGame : MonoBehaviour
{
	protected InGameInputController inputController;

	/// <summary>
	/// The sprite of the button; when the scene sets none, the sprite on the same object.
	/// </summary>
	public UISprite buttonSprite;

	protected virtual void Start()
	{
		inputController = InGameInputController.Instance;

		if (buttonSprite == null)
		{
			buttonSprite = GetComponent<UISprite>();
		}

		if (inputController != null)
		{
			inputController.StateChanged += StateChangedHandler;
			StateChangedHandler(inputController.State);
		}
	}

	protected virtual void OnDestroy()
	{
		if (inputController != null)
		{
			inputController.StateChanged -= StateChangedHandler;
		}
	}

	protected virtual void StateChangedHandler(InGameInputController.STATE state)
	{
		Collider buttonCollider = GetComponent<Collider>();
		if (buttonCollider == null)
			return;

		switch (state)
		{
			case InGameInputController.STATE.NONE:
			case InGameInputController.STATE.ACTION:
				buttonCollider.enabled = true;
				break;
			default:
				buttonCollider.enabled = false;
				break;
		}
	}
}
