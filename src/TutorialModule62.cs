/*
 * Tutorial step that shows root and its button, then hides as soon as the in-game input controller
 * reports the TARGETING state. The StateChanged handler is subscribed on show and removed first
 * thing when hiding, before root is deactivated and the finished event is raised.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule62: TutorialModule 
{
	public GameObject root;
	private bool isShown;
	private InGameInputController input;
	
	protected override IEnumerator StartShowing ()
	{
		input = FindObjectOfType<InGameInputController> ();

		root.SetActive (true);
		isShown = true;
		input.StateChanged += HandleStateChanged;
		EnableButton (true);
		yield return null;

		HandPointersController.Hide ();
	}

	void HandleStateChanged (InGameInputController.STATE state)
	{
		if (state == InGameInputController.STATE.TARGETING) {
			Hide();
		}
	}
	
	protected override IEnumerator StartHiding() 
	{
		input.StateChanged -= HandleStateChanged;
		root.SetActive (false);
		isShown = false;
		ThrowFinishedEvent ();
		
		if (isShown) {
			yield return null;
			
		}
	}

	protected override void HandleModuleChanged(int module)
	{
		if (module == moduleID) {
			Show();
		}
	}
}
