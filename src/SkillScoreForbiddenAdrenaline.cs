using System.Collections.Generic;

/// <summary>
/// Forbidden Adrenaline is a self buff paid for in HP: 0.15 when the user lacks the buff, can
/// attack, and keeps at least 180 HP and half its health after the HP cost; otherwise 1.
/// </summary>
public class SkillScoreForbiddenAdrenaline
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
		InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		if (user.HasBuff(skill.Name) || !user.CanAttack())
		{
			return 1.0f;
		}
		int hpCost = skill.isHPPercentage ? (int)((float)user.Health * skill.HPCost / 100f) : skill.HPCost;
		int hpLeft = user.Health - hpCost;
		if (hpLeft < 180 || hpLeft < user.MaxHealth * 0.5f)
		{
			return 1.0f;
		}
		return 0.15f;
	}
}
