/*
 * Button that raises Pressed with its configured action when clicked. A CLOSE button calls
 * AssignButton while enabled and ReleaseButton when disabled.
 */
using UnityEngine;

public class MainMenuEventButton : BaseButtonZenvonix
{
	public ACTION action;

	public event System.Action<ACTION> Pressed = delegate {};
	
	void Start ()
	{
	}

	private void OnClick ()
	{     
		Pressed(action);
    }

	public override void Click ()
	{
		OnClick();
	}
	
	void OnEnable ()
	{
		if (action == ACTION.CLOSE)
			AssignButton();
	}
	
	void OnDisable ()
	{
		if (action == ACTION.CLOSE)
			ReleaseButton();
	}
	
	public enum ACTION {
		CLOSE,
	}
}
