/*
 * Tutorial step that waits for the player to tap a valid enemy and then runs a full attack on it.
 * One frame after the panel shows, a loop keeps input disabled and raycasts, up to 500 units on
 * the Enemy layer, on each release after a press. A target the controller accepts hides top, is
 * attacked by the selected character and has its attack played back before the step hides.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule63: TutorialModule 
{
	private bool isShown;
	private InGameInputController input;
	public Camera mainCam;
	public GameObject top;
	
	protected override IEnumerator StartShowing ()
	{
		input = FindObjectOfType<InGameInputController> ();
		panel.gameObject.SetActive (true);
		isShown = true;
		
		yield return null;
		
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
		int layerMask = 1 << LayerMask.NameToLayer("Enemy");
		
		while(isShown) {
			input.IsInputEnabled = false;
			if(Input.GetMouseButtonDown(0)) {
				pressed = true;
			}
			else {
				RaycastHit hit;
				if(pressed && Input.GetMouseButtonUp(0)) {
					if(Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, 500.0f, layerMask)) {
						InGameCharacter chara = hit.collider.gameObject.GetComponent<InGameCharacter>();

						if(input.IsTargetValid(chara)) {
							top.SetActive(false);
							input.SelectedTarget = chara;
							AttackResult result = input.SelectedCharacter.Attack(input.SelectedTarget);
							// The playback coroutine starts before the state switches to BATTLE
							// and is awaited only afterwards.
							Coroutine routine = input.PlayerAttack(result);
							
							input.ChangeState(InGameInputController.STATE.BATTLE);
							
							yield return routine;
							Hide();
						}
					}
				}
			}
			
			yield return null;
		}
		
		input.IsInputEnabled = true;
	}
}
