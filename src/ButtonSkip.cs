/*
 * A button that calls the input controller's Skip and plays a command sound; its collider is
 * enabled only in the NONE, ACTION and TARGETING input states.
 */
using UnityEngine;

public class ButtonSkip: ButtonInGame {

	void OnClick ()
	{
		inputController.Skip();
        AzureSoundManager2D.PlaySFX("SFX_IngameCommand");
	}
	
	protected override void StateChangedHandler (InGameInputController.STATE state)
	{
		switch (state)
		{
			case InGameInputController.STATE.NONE:
			case InGameInputController.STATE.ACTION:
			case InGameInputController.STATE.TARGETING:
				GetComponent<Collider>().enabled = true;
				break;
			default:
				GetComponent<Collider>().enabled = false;
				break;
		}
	}
}
