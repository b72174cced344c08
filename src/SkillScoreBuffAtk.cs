/*
 * Scores an attack buff at 0.2 when at least three allies are affected and two or more of them
 * lack an offensive buff and have 4 AP and 180 health; otherwise 1.
 */
using System.Collections.Generic;
public class SkillScoreBuffAtk
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		int affectedCount = affectedTargets.Count;
		if (affectedCount < 3)
		{
			return 1.0f;
		}
		// The variable is reset and reused as the count of qualifying allies.
		affectedCount = 0;
		for (int i = 0; i < affectedTargets.Count; i++)
		{
			InGameCharacter target = affectedTargets[i];
			if (target.HasOffensiveBuff())
			{
				continue;
			}
			if (target.AP >= 4 && target.Health >= 180)
			{
				affectedCount++;
			}
		}
		return (affectedCount > 1) ? 0.2f : 1;
	}
}
