using System.Collections.Generic;

/// <summary>
/// Deadly Sweep cuts through a line of enemies: 0 when any target would die, 0.3 when every one of
/// two or more targets would drop to half health or less, otherwise 1.
/// </summary>
public class SkillScoreDeadlySweep
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		EffectData[] effects = skill.Effects[skillLevel];
		int lethalTargets = 0;
		int woundedTargets = 0;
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
			int remain = target.Health - dmg;
			if (remain <= 0)
			{
				lethalTargets++;
			}
			else if ((float)remain / (float)target.MaxHealth <= 0.5f)
			{
				woundedTargets++;
			}
		}
		if (lethalTargets > 0)
		{
			return 0.0f;
		}
		if (affectedTargets.Count > 1 && woundedTargets == affectedTargets.Count)
		{
			return 0.3f;
		}
		return 1;
	}
}
