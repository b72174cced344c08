using System.Collections.Generic;

/// <summary>
/// Soul Feeding gives AP to allies: 0.2 when the AP lets at least one other ally reach a skill it
/// cannot pay for yet, and the user keeps 180 HP after the HP cost; otherwise 1.
/// </summary>
public class SkillScoreHealAP
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		EffectData[] effects = skill.Effects[skillLevel];
		int gain = 0;
		for (int j = 0; j < effects.Length; ++j)
		{
			if (effects[j].ID == ZenvonixConstants.EFFECT_AP && effects[j].Value > 0)
			{
				gain += (int)effects[j].Value;
			}
		}
		if (gain <= 0)
		{
			return 1.0f;
		}
		int hpCost = skill.isHPPercentage ? (int)((float)user.Health * skill.HPCost / 100f) : skill.HPCost;
		if (user.Health - hpCost < 180)
		{
			return 1.0f;
		}
		int enabledCount = 0;
		for (int i = 0; i < affectedTargets.Count; ++i)
		{
			InGameCharacter target = affectedTargets[i];
			if (target == user || !target.IsExist || target.IsDead || target.IsStunned || target.IsSilenced)
			{
				continue;
			}
			int[] skillIDs = {target.Skill1, target.Skill2};
			for (int k = 0; k < skillIDs.Length; ++k)
			{
				if (skillIDs[k] <= 0)
				{
					continue;
				}
				int cost = ZenvonixData.SkillDictionary[skillIDs[k]].APCost;
				if (target.AP < cost && target.AP + gain >= cost)
				{
					enabledCount++;
					break;
				}
			}
		}
		return (enabledCount > 0) ? 0.2f : 1;
	}
}
