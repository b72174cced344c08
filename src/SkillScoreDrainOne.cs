using System.Collections.Generic;

/// <summary>
/// Blood Fang: remaining health fraction of the target after the plain and drained damage, 0 when
/// it would die. While the user is at half health or less, the HP the drain wins back (up to what
/// the user lacks) is taken off the score as a fraction of the user's max health.
/// </summary>
public class SkillScoreDrainOne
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
			int drained = 0;
			for (int j = 0; j < effects.Length; ++j)
			{
				// Effect 5 is plain damage and 15 the drain that heals the user by the same amount.
				if (effects[j].ID != ZenvonixConstants.EFFECT_DMG && effects[j].ID != ZenvonixConstants.EFFECT_DRAINHP)
				{
					continue;
				}
				int hit = DamageCalculator.CalculateDamage(user.TotalDamage, effects[j].Value, target.IsDefending,
					ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], target.GetShield());
				dmg += hit;
				if (effects[j].ID == ZenvonixConstants.EFFECT_DRAINHP)
				{
					drained += hit;
				}
			}
			if (target.IsPoisoned)
			{
				dmg += ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN;
			}
			// As in the other single-target scorers, only the last target counts.
			remainHp = target.Health - dmg;
			if (remainHp < 0)
			{
				remainHp = 0;
			}
			remainHp = remainHp / target.MaxHealth;
			if (remainHp > 0)
			{
				float userRatio = (float)user.Health / (float)user.MaxHealth;
				if (userRatio <= 0.5f)
				{
					int regained = drained;
					if (regained > user.MaxHealth - user.Health)
					{
						regained = user.MaxHealth - user.Health;
					}
					remainHp -= (float)regained / (float)user.MaxHealth;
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
