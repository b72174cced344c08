/*
 * Scores a row hit at 0 when at least one of two or more targets would die from the first effect's
 * damage, plus fixed poison damage on poisoned targets; otherwise 1.
 */
using System.Collections.Generic;

public class SkillScoreDamageRow
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		EffectData[] effects = skill.Effects[skillLevel];
		int lethalTargets = 0;
		int targetCount = affectedTargets.Count;
		for (int i = 0; i < affectedTargets.Count; ++i)
		{
			int dmg = DamageCalculator.CalculateDamage(user.TotalDamage, effects[0].Value, affectedTargets[i].IsDefending,
				ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], affectedTargets[i].GetShield());
			if (affectedTargets[i].IsPoisoned)
			{
				dmg += ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN;
			}
			if (affectedTargets[i].Health - dmg <= 0)
			{
				lethalTargets++;
			}
		}
		// A lone target never scores 0, even when the hit kills it: one target at 50 health taking
		// 60 still gives 1.
		return (lethalTargets > 0 && targetCount > 1) ? 0.0f : 1;
	}
}
