using UnityEngine;

/// <summary>
/// Tutorial step 4 on the world map (its ID fixed by TutorialController): explains the resource
/// bar, the gold and stone the player spends. A hand pointer stands on the bar while the dialog
/// lines are read; each tap shows the next line, and the tap on the last line hides the dialog and
/// finishes the step.
/// </summary>
public class TutorialWorldResources : TutorialWorldPointerModule
{
	/// <summary>
	/// The resource bar of the map (gold and stone), set by the scene.
	/// </summary>
	public Transform resourceBar;

	public TutorialWorldResources()
	{
		dialogs = new string[] {
			"Welcome to the world map, my lord! Up here you can see your gold and stone.",
			"Your fortresses bring in gold and stone every turn. Spend them to hire units and upgrade your fortresses."
		};
	}

	protected override void PlacePointer()
	{
		// The bar is at the top of the screen, so the pointer sits 50 units below it.
		pointer.parent = resourceBar;
		pointer.localPosition = new Vector3(0, -50, 0);
	}
}
