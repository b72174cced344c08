using UnityEngine;
using System.Collections;

public class TutorialModule69 : TutorialModule 
{
	public GameObject root;
	public Transform pointer;
	public GameObject touchArea;

	private WorldController world;
	private bool isShown;
	public Camera mainCam;
	private Fortress capital;
	
	protected override void Start ()
	{
		base.Start ();
		world = FindObjectOfType<WorldController>();
	}

	protected override IEnumerator StartShowing ()
	{
		root.SetActive (true);
		// Capital of player 1.
		capital = world.GetPlayerCapital (1);
		// The pointer follows the capital at quarter scale, 50 units above it. StartHiding returns
		// it to root.
		pointer.parent = capital.transform;
		pointer.localScale = new Vector3 (0.25f, 0.25f, 0.25f);
		pointer.localPosition = new Vector3 (0, 50, 0);
		isShown = true;

		StartCoroutine (EnableInput ());
		yield return null;
	}
	
	protected override IEnumerator StartHiding() 
	{
		pointer.parent = root.transform;
		root.SetActive (false);
		isShown = false;
		
		if (isShown) {
			yield return null;
			
		}
		
		// Raised only after root is hidden.
		ThrowFinishedEvent ();
	}

	protected override void HandleModuleChanged(int module)
	{
		if (module == moduleID) {
			Show();
		}
	}

	IEnumerator EnableInput()
	{
		int mask = 1 << LayerMask.NameToLayer("GUI");
		bool pressed = false;

		while (isShown) {
			// A press then a release seen here, so the release of the tap that ended the previous
			// step does not count. Only a hit on touchArea, on the GUI layer within 100 units, counts.
			if(Input.GetMouseButtonDown(0)) pressed = true;
			else if(pressed && Input.GetMouseButtonUp(0)) {
				RaycastHit hit;
				if(Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, 100f, mask) && hit.collider.gameObject == touchArea) {
				
					// The target is set before the enemies are shown.
					world.TargetFortress = capital;
					EnemyInfoController.ShowEnemies(capital);

					Hide();
				}
			}

			yield return null;
		}
	}
}
