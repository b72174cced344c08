using System.Collections.Generic;

/// <summary>
/// Dragon Breath burns many enemies: poison adds 15 HP per turn to the estimate. Two deaths, or one
/// death among at most two targets, give 0; over three targets give 0.3; otherwise 1.
/// </summary>
public class SkillScoreDragonBreath
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		EffectData[] effects = skill.Effects[skillLevel];
		int lethalTargets = 0;
		for (int i = 0; i < affectedTargets.Count; ++i)
		{
			InGameCharacter target = affectedTargets[i];
			int dmg = 0;
			for (int j = 0; j < effects.Length; ++j)
			{
				if (effects[j].ID == ZenvonixConstants.EFFECT_DMG || effects[j].ID == ZenvonixConstants.EFFECT_DRAINHP)
				{
					dmg += DamageCalculator.CalculateDamage(user.TotalDamage, effects[j].Value, target.IsDefending,
						ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], target.GetShield());
				}
				else if (effects[j].ID == ZenvonixConstants.EFFECT_POISON && !target.IsPoisoned)
				{
					dmg += (int)(ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN * effects[j].Value);
				}
			}
			if (target.IsPoisoned)
			{
				dmg += ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN;
			}
			if (target.Health - dmg <= 0)
			{
				lethalTargets++;
			}
		}
		if (lethalTargets > 1 || (lethalTargets > 0 && affectedTargets.Count <= 2))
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
