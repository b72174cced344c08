/*
 * Scores a self shield at 0.15 when the user lacks the buff and some living, non-reserve enemy has
 * an offensive buff; otherwise 1, including when the user already has the buff.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillScoreBuffShield
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		float score = 1.0f;
		if (!user.HasBuff(skill.Name))
		{
			bool opponentHasBuff = false;
			for (int i = 0; i < user.Enemies.Length; ++i)
			{
				// Null slots are skipped, and the loop stops at the first buffed enemy.
				if (user.Enemies[i] == null)
				{
					continue;
				}
				if (user.Enemies[i].IsDead)
				{
					continue;
				}
				if (user.Enemies[i].Range == ZenvonixConstants.RANGE_RESERVE)
				{
					continue;
				}
				if (user.Enemies[i].HasOffensiveBuff())
				{
					opponentHasBuff = true;
					break;
				}
			}
			score = (opponentHasBuff) ? 0.15f : 1.0f;
		}
		return score;
	}
}
