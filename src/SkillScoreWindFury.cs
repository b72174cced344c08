using System.Collections.Generic;

/// <summary>
/// Wind Fury: on one target it scores like a single hit, the remaining health fraction (0 when it
/// would die). On several targets any death gives 0, over three targets 0.3, otherwise 1.
/// </summary>
public class SkillScoreWindFury
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		EffectData[] effects = skill.Effects[skillLevel];
		int lethalTargets = 0;
		float remainHp = 1.0f;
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
			}
			if (target.IsPoisoned)
			{
				dmg += ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN;
			}
			remainHp = target.Health - dmg;
			if (remainHp <= 0)
			{
				remainHp = 0;
				lethalTargets++;
			}
			remainHp = remainHp / target.MaxHealth;
		}
		if (affectedTargets.Count == 1)
		{
			return remainHp;
		}
		if (lethalTargets > 0)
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
