using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial step 7 on the world map (its ID fixed by TutorialController): points at the guild
/// button, where heroes are sent on quests. The controller goes on to step 42 after it. A hand
/// pointer stands on the button while the dialog lines are read; each tap shows the next line, and
/// the tap on the last line hides the dialog and finishes the step.
/// </summary>
public class TutorialWorldGuild : TutorialModule
{
	public GameObject root;
	public UILabel dialog;
	public string[] dialogs = {
		"This is the guild. Here you can send one of your heroes on a quest.",
		"Each quest costs 1 EP. Heroes can come back with great rewards!"
	};

	/// <summary>
	/// The guild (quest) button of the map, set by the scene.
	/// </summary>
	public Transform guildButton;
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
		// The pointer sits 50 units above the button.
		pointer.parent = guildButton;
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
