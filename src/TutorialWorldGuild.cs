using UnityEngine;

/// <summary>
/// Tutorial step 7 on the world map (its ID fixed by TutorialController): points at the guild
/// button, where heroes are sent on quests. The controller goes on to step 42 after it. A hand
/// pointer stands on the button while the dialog lines are read; each tap shows the next line, and
/// the tap on the last line hides the dialog and finishes the step.
/// </summary>
public class TutorialWorldGuild : TutorialWorldPointerModule
{
	/// <summary>
	/// Where the guild (quest) button shows, set by the scene.
	/// </summary>
	public Transform guildButton;

	public TutorialWorldGuild()
	{
		dialogs = new string[] {
			"This is the guild. Here you can send one of your heroes on a quest.",
			"Each quest costs 1 EP. Heroes can come back with great rewards!"
		};
	}

	protected override void PlacePointer()
	{
		// The pointer sits 50 units above the button.
		pointer.parent = guildButton;
		pointer.localPosition = new Vector3(0, 50, 0);
	}
}
