/*
 * Scores the skill as the user's health fraction, so a user at 40 of 200 health scores 0.2.
 */
using System.Collections.Generic;

public class SkillScoreBlindfulRam
{
	public static float CalculateSkillScore(InGameCharacter user,
		List<InGameCharacter> affectedTargets)
	{
		float selfHealthRatio = (float)user.Health / (float)user.MaxHealth;
		return selfHealthRatio;
	}
}
