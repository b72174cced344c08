using System.Collections.Generic;

/// <summary>
/// Soul Breaker drains AP from an enemy row: 0 when any of several targets would die, 0.2 when the
/// drain leaves enemies unable to pay for a skill they could use now (a healer counts twice, so
/// one healer is enough), otherwise 1.
/// </summary>
public class SkillScoreMinAPRow
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		EffectData[] effects = skill.Effects[skillLevel];
		// SkillResolver applies effect 2 as ReduceAP(-Value), so a drain is a negative Value.
		int apLoss = 0;
		for (int j = 0; j < effects.Length; ++j)
		{
			if (effects[j].ID == ZenvonixConstants.EFFECT_AP && effects[j].Value < 0)
			{
				apLoss += (int)(-effects[j].Value);
			}
		}
		int lethalTargets = 0;
		int deniedWeight = 0;
		int targetCount = affectedTargets.Count;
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
			if (dmg > 0 && target.IsPoisoned)
			{
				dmg += ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN;
			}
			if (dmg > 0 && target.Health - dmg <= 0)
			{
				lethalTargets++;
				continue;
			}
			if (apLoss <= 0)
			{
				continue;
			}
			int[] skillIDs = {target.Skill1, target.Skill2};
			for (int k = 0; k < skillIDs.Length; ++k)
			{
				if (skillIDs[k] <= 0 || !target.CanUseSkill(skillIDs[k]))
				{
					continue;
				}
				if (target.AP - apLoss < ZenvonixData.SkillDictionary[skillIDs[k]].APCost)
				{
					deniedWeight += ZenvonixAIConstants.UNIT_HAS_HEALING.Contains(target.BaseChar.ID) ? 2 : 1;
					break;
				}
			}
		}
		if (lethalTargets > 0 && targetCount > 1)
		{
			return 0.0f;
		}
		return (deniedWeight >= 2) ? 0.2f : 1;
	}
}
