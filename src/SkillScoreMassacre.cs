using System.Collections.Generic;

/// <summary>
/// Massacre strikes every enemy at a cost in HP: two deaths, or one death among at most two
/// targets, give 0. Without a death it is kept for later (1) when the HP cost would leave the
/// user under 30% health; over three targets give 0.25; otherwise 1.
/// </summary>
public class SkillScoreMassacre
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
		int hpCost = skill.isHPPercentage ? (int)((float)user.Health * skill.HPCost / 100f) : skill.HPCost;
		if (user.Health - hpCost < user.MaxHealth * 0.3f)
		{
			return 1.0f;
		}
		if (affectedTargets.Count > 3)
		{
			return 0.25f;
		}
		return 1;
	}
}
