using UnityEngine;

/// <summary>
/// The assassinate marks of the world map and the assassinate animation: on success the fortress
/// flashes with the sword sound.
/// </summary>
public class AssassinateAnimationController : TacticAnimationController
{
	protected override Coroutine Flash(Fortress f)
	{
		return f.BlinkWhite();
	}

	protected override string SuccessText
	{
		get { return "SUCCESS"; }
	}
}
