/*
 * Scores an accuracy buff at 0.2 when at least two affected allies would benefit, otherwise 1.
 * Fewer than three affected targets always give 1.
 */
using System.Collections.Generic;

public class SkillScoreBuffAcc
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		int affectedCount = affectedTargets.Count;
		if (affectedCount < 3)
		{
			return 1.0f;
		}
		InGameCharacter[] enemies = user.Enemies;
		// Highest evasion among living, non-reserve enemies, or 0 if there are none.
		float highestEvaRate = 0;
		for (int i = 0; i < enemies.Length; i++)
		{
			if (enemies[i].Range == ZenvonixConstants.RANGE_RESERVE || enemies[i].IsDead)
			{
				continue;
			}
			float evasion = enemies[i].TotalEvasion;
			if (evasion > highestEvaRate)
			{
				highestEvaRate = evasion;
			}
		}
		int scoreCount = 0;
		for (int i = 0; i < affectedCount; i++)
		{
			InGameCharacter target = affectedTargets[i];
			if (target.HasBuff(skill.Name))
			{
				continue;
			}
			if (target.AP >= 4)
			{
				// An ally with 90 accuracy facing 25 evasion has a gap of 65, which is at most 70,
				// so it counts.
				bool needsAccuracy = target.TotalAccuracy - highestEvaRate <= 70;
				if (target.Health > 180 && needsAccuracy)
				{
					scoreCount++;
				}
			}
		}
		return (scoreCount >= 2) ? 0.2f : 1;
	}
}
