/*
 * Tutorial step that, once the module counter reaches its moduleID, finds the in-game input
 * controller, turns player input off and hides at once; hiding raises the finished event, then
 * turns input back on and clears the hand pointers.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule59: TutorialModule 
{
	private bool isShown;
	private InGameInputController input;
	public BattlePosition pos;
	public Camera mainCam;

	protected override IEnumerator StartShowing ()
	{
		input = FindObjectOfType<InGameInputController> ();
		input.IsInputEnabled = false;

		Hide ();
		yield break;
	}
	
	protected override IEnumerator StartHiding() 
	{
		isShown = false;
		ThrowFinishedEvent ();

		if (isShown) {
			yield return null;
		}
	
		// Input is restored only after ThrowFinishedEvent has run, so whatever handles that event
		// still sees input disabled.
		input.IsInputEnabled = true;
		HandPointersController.Hide ();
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
			if(Input.GetMouseButtonDown(0)) {
				pressed = true;
			}
			else {
				RaycastHit hit;
				if(pressed && Input.GetMouseButtonUp(0)) {
					if(Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, 500.0f, layerMask)) {
						InGameCharacter chara = hit.collider.gameObject.GetComponent<InGameCharacter>();

						if(chara == pos.Character) {
							input.SelectedTarget = chara;
							yield return input.UseItemRoutine();
							Hide();
						}
					}
				}
			}
			
			yield return null;
		}
	}
}
