using System.Collections.Generic;

/// <summary>
/// Killer Instinct: when its effects deal damage it scores like a single hit, the remaining health
/// fraction of the target (0 when it would die). As a buff it gives 0.2 when it lands on a lone
/// target, or on two or more, that lack it, can attack and have at least 180 HP; otherwise 1.
/// </summary>
public class SkillScoreKillerInstinct
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		EffectData[] effects = skill.Effects[skillLevel];
		bool isDamage = false;
		for (int j = 0; j < effects.Length; ++j)
		{
			if (effects[j].ID == ZenvonixConstants.EFFECT_DMG || effects[j].ID == ZenvonixConstants.EFFECT_DRAINHP)
			{
				isDamage = true;
			}
		}
		if (isDamage)
		{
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
				if (remainHp < 0)
				{
					remainHp = 0;
				}
				remainHp = remainHp / target.MaxHealth;
			}
			return remainHp;
		}
		int gainCount = 0;
		for (int i = 0; i < affectedTargets.Count; ++i)
		{
			InGameCharacter target = affectedTargets[i];
			if (target.HasBuff(skill.Name) || !target.CanAttack())
			{
				continue;
			}
			if (target.Health >= 180)
			{
				gainCount++;
			}
		}
		bool worth = (affectedTargets.Count == 1) ? gainCount == 1 : gainCount > 1;
		return worth ? 0.2f : 1;
	}
}
