/*
 * Follows the plain row rule, but damage uses the second effect. Every target, poisoned or not,
 * also takes the poison minimum times the first effect value, truncated to an int.
 */
using System.Collections.Generic;

public class SkillScoreDamageRowPoison
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		EffectData[] effects = skill.Effects[skillLevel];
		int lethalTargets = 0;
		int targetCount = affectedTargets.Count;
		for (int i = 0; i < affectedTargets.Count; ++i)
		{
			int dmg = DamageCalculator.CalculateDamage(user.TotalDamage, effects[1].Value, affectedTargets[i].IsDefending,
				ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], affectedTargets[i].GetShield());
			dmg += (int)(ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN * effects[0].Value);
			if (affectedTargets[i].Health - dmg <= 0)
			{
				lethalTargets++;
			}
		}
		// Two targets with one kill give 0; a single target gives 1 either way.
		return (lethalTargets > 0 && targetCount > 1) ? 0.0f : 1;
	}
}
