using UnityEngine;

/// <summary>
/// Tutorial step 5 on the world map (its ID fixed by TutorialController): points at the player's
/// fortress, the capital the army gathers in. A hand pointer stands on the fortress while the
/// dialog lines are read; each tap shows the next line, and the tap on the last line hides the
/// dialog and finishes the step.
/// </summary>
public class TutorialWorldFortress : TutorialWorldPointerModule
{
	private Vector3 pointerScale = Vector3.one;

	public TutorialWorldFortress()
	{
		dialogs = new string[] {
			"This is your capital, my lord. Your army gathers here.",
			"Tap a fortress to see its level and how many units it holds."
		};
	}

	protected override void PlacePointer()
	{
		// The fortress is a map object, so the pointer takes a quarter of its scale and sits 50 units
		// above it, as TutorialModule69 places it on a capital; RestorePointer gives the scale back.
		pointerScale = pointer.localScale;
		// The forts come with the stage the world loads, so the capital is looked up here, as
		// TutorialModule69 does.
		pointer.parent = FindObjectOfType<WorldController>().GetPlayerCapital(0).transform;
		pointer.localScale = new Vector3(0.25f, 0.25f, 0.25f);
		pointer.localPosition = new Vector3(0, 50, 0);
	}

	protected override void RestorePointer()
	{
		pointer.localScale = pointerScale;
	}
}
