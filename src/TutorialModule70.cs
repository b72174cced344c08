/*
 * Tutorial step that shows root and its button and hides once FortressInfoButton reports ATTACK;
 * the handler unsubscribes itself on that action only, and hiding raises the finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule70: TutorialModule 
{
	public GameObject root;
	private bool isShown;

	protected override IEnumerator StartShowing ()
	{
		root.SetActive (true);
		isShown = true;

		FortressInfoButton.ButtonPressed += HandlePressed;
		EnableButton (true);

		yield return null;
	}
	
	protected override IEnumerator StartHiding() 
	{
		root.SetActive (false);
		isShown = false;
		ThrowFinishedEvent ();

		if (isShown) {
			yield return null;
			
		}
	}

	private void HandlePressed(FortressInfoButton.ACTION action)
	{
		if (action == FortressInfoButton.ACTION.ATTACK) {
			FortressInfoButton.ButtonPressed -= HandlePressed;
		
			Hide();
		}
	}


	protected override void HandleModuleChanged(int module)
	{
		if (module == moduleID) {
			Show();
		}
	}
}
