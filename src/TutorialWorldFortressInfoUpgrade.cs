using UnityEngine;

/// <summary>
/// Tutorial step 6 on the world map (its ID fixed by TutorialController): points at the fortress
/// info button, where a fortress is looked at and upgraded. A hand pointer stands on the button
/// while the dialog lines are read; each tap shows the next line, and the tap on the last line
/// hides the dialog and finishes the step.
/// </summary>
public class TutorialWorldFortressInfoUpgrade : TutorialWorldPointerModule
{
	/// <summary>
	/// Where the fortress info/upgrade button shows, set by the scene.
	/// </summary>
	public Transform infoButton;

	public TutorialWorldFortressInfoUpgrade()
	{
		dialogs = new string[] {
			"Tap this button to see the info of your fortress.",
			"Upgrade a fortress with gold and stone to raise its level and its income."
		};
	}

	protected override void PlacePointer()
	{
		// The pointer sits 50 units above the button.
		pointer.parent = infoButton;
		pointer.localPosition = new Vector3(0, 50, 0);
	}
}
