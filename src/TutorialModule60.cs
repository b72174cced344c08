/*
 * Tutorial step that points a hand at the character in pos and waits for the player to tap that
 * character. Showing opens the panel and, one frame later, shows the pointer and starts a polling
 * loop. A tap on the right character puts the controller in ACTION, selects the character, steps
 * it forward and hides.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule60: TutorialModule 
{
	private bool isShown;
	private InGameInputController input;
	public BattlePosition pos;
	public Camera mainCam;
	
	protected override IEnumerator StartShowing ()
	{
		HandPointersController.Hide ();

		input = FindObjectOfType<InGameInputController> ();
		panel.gameObject.SetActive (true);
		isShown = true;

		yield return null;
		
		HandPointersController.ShowSingle (pos.Character);
		StartCoroutine (EnableInput());
	}
	
	protected override IEnumerator StartHiding() 
	{
		panel.gameObject.SetActive (false);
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

	private IEnumerator EnableInput()
	{
		bool pressed = false;
		int layerMask = 1 << LayerMask.NameToLayer("Character");
		
		while(isShown) {
			// Set again on every frame, so anything that turns input on while the step is shown is
			// overridden on the next frame.
			input.IsInputEnabled = false;

			if(Input.GetMouseButtonDown(0)) {
				pressed = true;
			}
			else {
				RaycastHit hit;
				if(pressed && Input.GetMouseButtonUp(0)) {
					if(Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, 500.0f, layerMask)) {
						InGameCharacter chara = hit.collider.gameObject.GetComponent<InGameCharacter>();
						
						if(chara == pos.Character) {
							input.ChangeState(InGameInputController.STATE.ACTION);
							input.SelectedCharacter = chara;
							input.SelectedCharacter.StepForward();
							
							Hide();
						}
					}
				}
			}
			
			yield return null;
		}
		
		// Reached once hiding clears isShown and ends the loop.
		input.IsInputEnabled = true;
	}
}
