/*
 * Tutorial step that waits for the player to tap a valid enemy and then fires the selected
 * character's skill at it. One frame after the panel shows, a loop turns input off once and
 * raycasts against the Enemy layer on each release after a press.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule66: TutorialModule 
{
	private bool isShown;
	private InGameInputController input;
	public Camera mainCam;
	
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
		input.IsInputEnabled = false;
		bool pressed = false;
		int layerMask = 1 << LayerMask.NameToLayer("Enemy");
		
		while(isShown) {
			if(Input.GetMouseButtonDown(0)) {
				pressed = true;
			}
			else {
				RaycastHit hit;
				if(pressed && Input.GetMouseButtonUp(0)) {
					if(Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, 500.0f, layerMask)) {
						InGameCharacter chara = hit.collider.gameObject.GetComponent<InGameCharacter>();
					
						if(input.IsTargetValid(chara)) {
							input.SelectedTarget = chara;
							SkillResult result = input.SelectedCharacter.UseSkill(input.SelectedTarget, input.SkillIndex);

							// The finished event and Hide run before the skill playback is
							// awaited; StartHiding here does not raise the event itself.
							ThrowFinishedEvent();
							Hide();

							yield return input.PlayerAttack(result);
						}
					}
				}
			}
			
			yield return null;
		}
		
		// Because the playback is awaited inside the loop, input comes back only after it ends.
		input.IsInputEnabled = true;
	}
}
