using System.Collections.Generic;

/// <summary>
/// Heal and Restoration on one ally: 0 when the ally could die to the strongest enemy hit and the
/// heal lifts it above that hit, the ally's health fraction when it is at half health or less, and
/// 1 otherwise (full health, or no heal in the effects).
/// </summary>
public class SkillScoreHealDamageOne
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		float score = 1.0f;
		EffectData[] effects = skill.Effects[skillLevel];
		// The strongest single hit among the living enemies on the field, as in ItemScoreSingleHP.
		int strongestHit = 0;
		InGameCharacter[] enemies = user.Enemies;
		for (int i = 0; i < enemies.Length; ++i)
		{
			if (enemies[i] == null || !enemies[i].IsExist || enemies[i].IsDead || enemies[i].Range == ZenvonixConstants.RANGE_RESERVE)
			{
				continue;
			}
			if (enemies[i].TotalDamage > strongestHit)
			{
				strongestHit = enemies[i].TotalDamage;
			}
		}
		for (int i = 0; i < affectedTargets.Count; ++i)
		{
			InGameCharacter target = affectedTargets[i];
			if (!target.IsExist || target.IsDead)
			{
				continue;
			}
			int missing = target.MaxHealth - target.Health;
			if (missing <= 0)
			{
				continue;
			}
			// Effect 1 heals a flat amount, 18 a share of the user's damage, and 7 regenerates
			// Value HP for Value2 turns unless the target already has this skill's buff.
			int heal = 0;
			for (int j = 0; j < effects.Length; ++j)
			{
				switch (effects[j].ID)
				{
					case ZenvonixConstants.EFFECT_HP:
						heal += (int)effects[j].Value;
						break;
					case ZenvonixConstants.EFFECT_HEAL:
						heal += (int)((effects[j].Value / 100f) * (float)user.TotalDamage);
						break;
					case ZenvonixConstants.EFFECT_REGEN_HP:
						if (!target.HasBuff(skill.Name))
						{
							heal += (int)(effects[j].Value * effects[j].Value2);
						}
						break;
				}
			}
			if (heal <= 0)
			{
				continue;
			}
			if (heal > missing)
			{
				heal = missing;
			}
			float targetScore = 1.0f;
			float hpRatio = (float)target.Health / (float)target.MaxHealth;
			if (target.Health <= strongestHit && target.Health + heal > strongestHit)
			{
				targetScore = 0.0f;
			}
			else if (hpRatio <= 0.5f)
			{
				targetScore = hpRatio;
			}
			if (targetScore < score)
			{
				score = targetScore;
			}
		}
		return score;
	}
}
