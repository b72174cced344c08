/*
 * Scores 0.15 when the user has under 6 AP and more than 200 health, otherwise 1.
 */
using System.Collections.Generic;

public class SkillScoreCannibal
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		float score = 1.0f;
		if (user.AP < 6)
		{
			score = (user.Health > 200) ? 0.15f : 1;
		}
		return score;
	}
}
