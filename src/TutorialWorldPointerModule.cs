using UnityEngine;
using System.Collections;

/// <summary>
/// A tutorial step on the world map (IDs 4–7, fixed by TutorialController) that points at one
/// element of the map: a hand pointer stands on it while the dialog lines are read; each tap shows
/// the next line, and the tap on the last line hides the dialog and finishes the step.
/// </summary>
public abstract class TutorialWorldPointerModule : TutorialModule
{
	public GameObject root;
	public UILabel dialog;
	public string[] dialogs;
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
		PlacePointer();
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
		RestorePointer();
		pointer.parent = root.transform;
		root.SetActive(false);

		AzureSoundManager2D.PlaySFX("SFX_DialogueClose");

		ThrowFinishedEvent();
		yield break;
	}

	/// <summary>
	/// Puts the pointer on the element the step is about.
	/// </summary>
	protected abstract void PlacePointer();

	/// <summary>
	/// Gives back what PlacePointer changed on the pointer beyond its parent.
	/// </summary>
	protected virtual void RestorePointer()
	{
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
