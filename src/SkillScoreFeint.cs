using System.Collections.Generic;

/// <summary>
/// Feint: remaining health fraction of the target after the hit, 0 when it would die. A surviving
/// target is scored lower for each ailment the feint can leave on it that it does not have yet:
/// stun cuts 0.5 when it can attack, silence cuts 0.5 when it can use a skill and 0.4 more for a
/// healer, poison takes 15 HP per turn, and a random ailment cuts 0.2.
/// </summary>
public class SkillScoreFeint
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		float remainHp = 0;
		EffectData[] effects = skill.Effects[skillLevel];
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
			remainHp = target.Health - dmg;
			if (remainHp < 0)
			{
				remainHp = 0;
			}
			remainHp = remainHp / target.MaxHealth;
			if (remainHp <= 0)
			{
				continue;
			}
			for (int j = 0; j < effects.Length; ++j)
			{
				switch (effects[j].ID)
				{
					case ZenvonixConstants.EFFECT_STUN:
						if (!target.IsStunned && target.CanAttack())
						{
							remainHp -= 0.5f;
						}
						break;
					case ZenvonixConstants.EFFECT_SILENCE:
						if (!target.IsSilenced)
						{
							if (target.CanUseSkill(target.Skill1) || target.CanUseSkill(target.Skill2))
							{
								remainHp -= 0.5f;
							}
							if (ZenvonixAIConstants.UNIT_HAS_HEALING.Contains(target.BaseChar.ID))
							{
								remainHp -= 0.4f;
							}
						}
						break;
					case ZenvonixConstants.EFFECT_AILMENT:
						remainHp -= 0.2f;
						break;
				}
			}
			if (remainHp < 0)
			{
				remainHp = 0;
			}
		}
		return remainHp;
	}
}
