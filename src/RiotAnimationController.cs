using UnityEngine;

/// <summary>
/// The riot marks of the world map and the riot animation: on success the fortress turns to its
/// rioted look at the peak of its flash.
/// </summary>
public class RiotAnimationController : TacticAnimationController
{
	protected override Coroutine Flash(Fortress f)
	{
		// UpdateSprite shows its riot mark.
		return f.BlinkTransform();
	}

	protected override string SuccessText
	{
		get { return "RIOT"; }
	}
}
