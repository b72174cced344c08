using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial step 4 on the world map (its ID fixed by TutorialController): explains the resource
/// bar, the gold and stone the player spends. A hand pointer stands on the bar while the dialog
/// lines are read; each tap shows the next line, and the tap on the last line hides the dialog and
/// finishes the step.
/// </summary>
public class TutorialWorldResources : TutorialModule
{
	public GameObject root;
	public UILabel dialog;
	public string[] dialogs = {
		"Welcome to the world map, my lord! Up here you can see your gold and stone.",
		"Your fortresses bring in gold and stone every turn. Spend them to hire units and upgrade your fortresses."
	};

	/// <summary>
	/// The resource bar of the map (gold and stone), set by the scene.
	/// </summary>
	public Transform resourceBar;
	public Transform pointer;

	private bool isShown;
	private int line;

	protected override void HandleModuleChanged(int module)
	{
		if (module == moduleID) {
			Show();
		}
	}

	/// <summary>
	/// The step can arrive while the map is still loading, so the dialog waits for the loading
	/// screen to go, as TutorialModule1 does.
	/// </summary>
	protected override IEnumerator StartShowing()
	{
		while (LoadingController.IsLoading) {
			yield return new WaitForSeconds(0.1f);
		}

		line = 0;
		dialog.text = dialogs[line];
		root.SetActive(true);
		// The bar is at the top of the screen, so the pointer sits 50 units below it.
		pointer.parent = resourceBar;
		pointer.localPosition = new Vector3(0, -50, 0);
		pointer.gameObject.SetActive(true);

		AzureSoundManager2D.PlaySFX("SFX_ShowDialog");

		isShown = true;
		StartCoroutine(EnableInput());
	}

	/// <summary>
	/// Puts the pointer back under root, so it hides with it, and reports the step finished only
	/// after that.
	/// </summary>
	protected override IEnumerator StartHiding()
	{
		isShown = false;
		pointer.parent = root.transform;
		root.SetActive(false);

		AzureSoundManager2D.PlaySFX("SFX_DialogueClose");

		ThrowFinishedEvent();
		yield break;
	}

	/// <summary>
	/// A tap is a press then a release seen here, so the release that ended the previous step
	/// does not skip a line.
	/// </summary>
	private IEnumerator EnableInput()
	{
		bool pressed = false;

		while (isShown) {
			if (Input.GetMouseButtonDown(0)) {
				pressed = true;
			}
			else if (pressed && Input.GetMouseButtonUp(0)) {
				pressed = false;
				line++;

				if (line >= dialogs.Length) {
					Hide();
					yield break;
				}

				dialog.text = dialogs[line];
				AzureSoundManager2D.PlaySFX("SFX_Assign");
			}

			yield return null;
		}
	}
}
