/*
 * Tutorial step that moves the world view to the capital, shows root with its pointer hung 50
 * units above marchPos, and hides once InvadeButton reports INVADE_ON. Hiding moves the pointer
 * back under root before root is deactivated.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule68: TutorialModule 
{
	public GameObject root;
	public Transform pointer;
	public Transform marchPos;
	private bool isShown;
	private WorldController world;

	protected override IEnumerator StartShowing ()
	{
		world = FindObjectOfType<WorldController> ();
		world.GoToCapital ();

		root.SetActive (true);
		isShown = true;
		
		InvadeButton.ButtonPressed += HandlePressed;
		pointer.parent = marchPos;
		pointer.localPosition = new Vector3 (0, 50, 0);
		EnableButton (true);

		yield return null;
	}
	
	protected override IEnumerator StartHiding() 
	{
		pointer.parent = root.transform;
		root.SetActive (false);
		isShown = false;
		ThrowFinishedEvent ();

		if (isShown) {
			yield return null;
			
		}
	}

	void HandlePressed (InvadeButton.ACTION act)
	{
		if (act == InvadeButton.ACTION.INVADE_ON) {
			// The handler removes itself only on INVADE_ON; other actions leave it subscribed.
			InvadeButton.ButtonPressed -= HandlePressed;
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
