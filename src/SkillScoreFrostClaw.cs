using System.Collections.Generic;

/// <summary>
/// Frost Claw: remaining health fraction after the hit, 0 when the target would die. A surviving
/// target that is not yet stunned is worth freezing: Forbidden Adrenaline gives 0 at once, and the
/// score is cut by 0.5 when it can attack and by 0.4 when it holds an active buff.
/// </summary>
public class SkillScoreFrostClaw
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		float remainHp = 0;
		EffectData[] effects = skill.Effects[skillLevel];
		bool canStun = false;
		for (int j = 0; j < effects.Length; ++j)
		{
			if (effects[j].ID == ZenvonixConstants.EFFECT_STUN && effects[j].Value > 0 && effects[j].Value2 > 0)
			{
				canStun = true;
			}
		}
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
			if (remainHp > 0 && canStun && !target.IsStunned)
			{
				if (target.HasBuff("Forbidden Adrenaline"))
				{
					remainHp = 0;
					continue;
				}
				if (target.CanAttack())
				{
					remainHp -= 0.5f;
				}
				if (target.HasActiveBuff())
				{
					remainHp -= 0.4f;
				}
				if (remainHp < 0)
				{
					remainHp = 0;
				}
			}
		}
		return remainHp;
	}
}
