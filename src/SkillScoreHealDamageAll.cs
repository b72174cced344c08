using System.Collections.Generic;

/// <summary>
/// Cardinal and Dylan Blessing on all allies: 0 when the heal lifts an ally out of reach of the
/// strongest enemy hit, 0.2 when two or more allies are at half health or less or carry an ailment
/// the blessing cures, otherwise 1.
/// </summary>
public class SkillScoreHealDamageAll
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		EffectData[] effects = skill.Effects[skillLevel];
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
		int savedCount = 0;
		int helpedCount = 0;
		for (int i = 0; i < affectedTargets.Count; ++i)
		{
			InGameCharacter target = affectedTargets[i];
			if (!target.IsExist || target.IsDead)
			{
				continue;
			}
			int heal = 0;
			bool cures = false;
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
					case ZenvonixConstants.EFFECT_CURE:
						// 999 cures every ailment, any other value the one kind.
						int kind = (int)effects[j].Value;
						bool all = kind == 999;
						if ((all || kind == ZenvonixConstants.AILMENTS_POISON) && target.IsPoisoned)
						{
							cures = true;
						}
						if ((all || kind == ZenvonixConstants.AILMENTS_SILENCE) && target.IsSilenced)
						{
							cures = true;
						}
						if ((all || kind == ZenvonixConstants.AILMENTS_STUN) && target.IsStunned)
						{
							cures = true;
						}
						break;
				}
			}
			int missing = target.MaxHealth - target.Health;
			if (heal > missing)
			{
				heal = missing;
			}
			if (heal > 0 && target.Health <= strongestHit && target.Health + heal > strongestHit)
			{
				savedCount++;
			}
			float hpRatio = (float)target.Health / (float)target.MaxHealth;
			if ((heal > 0 && hpRatio <= 0.5f) || cures)
			{
				helpedCount++;
			}
		}
		if (savedCount > 0)
		{
			return 0.0f;
		}
		return (helpedCount >= 2) ? 0.2f : 1;
	}
}
