using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial step 5 on the world map (its ID fixed by TutorialController): points at the player's
/// fortress, the capital the army gathers in. A hand pointer stands on the fortress while the
/// dialog lines are read; each tap shows the next line, and the tap on the last line hides the
/// dialog and finishes the step.
/// </summary>
public class TutorialWorldFortress : TutorialModule
{
	public GameObject root;
	public UILabel dialog;
	public string[] dialogs = {
		"This is your capital, my lord. Your army gathers here.",
		"Tap a fortress to see its level and how many units it holds."
	};

	public Transform pointer;

	private bool isShown;
	private int line;

	private Vector3 pointerScale = Vector3.one;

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
		// The fortress is a map object, so the pointer takes a quarter of its scale and sits 50 units
		// above it, as TutorialModule69 places it on a capital; StartHiding gives the scale back.
		pointerScale = pointer.localScale;
		// The forts come with the stage the world loads, so the capital is looked up here, as
		// TutorialModule69 does.
		pointer.parent = FindObjectOfType<WorldController>().GetPlayerCapital(0).transform;
		pointer.localScale = new Vector3(0.25f, 0.25f, 0.25f);
		pointer.localPosition = new Vector3(0, 50, 0);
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
		pointer.localScale = pointerScale;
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
