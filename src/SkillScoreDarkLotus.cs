/*
 * Scores Dark Lotus with the all-target damage rule, applying second-effect damage plus the poison
 * minimum times the first effect to every target. More than one kill among three or more targets
 * gives 0, over three targets gives 0.3, and otherwise 1.
 */
using System.Collections.Generic;

public class SkillScoreDarkLotus
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		EffectData[] effects = skill.Effects[skillLevel];
		int lethalTargets = 0;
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
		// Two kills among exactly two targets give 1, since this check needs at least three
		// targets.
		if (lethalTargets > 1 && affectedTargets.Count > 2)
		{
			return 0.0f;
		}
		if (affectedTargets.Count > 3)
		{
			return 0.3f;
		}
		return 1;
	}
}
