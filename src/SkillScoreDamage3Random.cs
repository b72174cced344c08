/*
 * Returns 0 or 1 at random. The chance value is 10 plus the missing health percentage, so a user
 * at 70% health gives 40.
 */
using System.Collections.Generic;

public class SkillScoreDamage3Random
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		float currentHealthRatio = (float)user.Health / (float)user.MaxHealth;
		return AzureRNG.TryChance(10 + (1 - currentHealthRatio) * 100) ? 0.0f : 1.0f;
	}
}
