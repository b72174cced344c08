/*
 * Scores a silencing single-target hit as the health fraction left after the second effect's
 * damage, with no poison term. For a surviving target not already silenced, it subtracts 0.5 if
 * currTarget can use either skill and 0.4 if currTarget is a listed healing unit, then clamps at
 * 0.
 */
using System;
using System.Collections.Generic;

public class SkillScoreDamageOneSilence
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
        InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        float remainHp = 0;
        EffectData[] effects = skill.Effects[skillLevel];
        for (int i = 0; i < affectedTargets.Count; ++i)
        {
            int dmg = DamageCalculator.CalculateDamage(user.TotalDamage, effects[1].Value, affectedTargets[i].IsDefending,
                ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], affectedTargets[i].GetShield());
            remainHp = affectedTargets[i].Health - dmg;
            if (remainHp < 0)
            {
                remainHp = 0;
            }
            remainHp = remainHp / affectedTargets[i].MaxHealth;
            // These bonus checks read currTarget, not affectedTargets[i]. A fraction of 0.8 with
            // both bonuses gives 0.8 - 0.5 - 0.4 = -0.1, which is clamped to 0.
            if (remainHp > 0 && !affectedTargets[i].IsSilenced)
            {
                if (currTarget.CanUseSkill(currTarget.Skill1) || currTarget.CanUseSkill(currTarget.Skill2))
                {
                    remainHp -= 0.5f;
                }
                if (ZenvonixAIConstants.UNIT_HAS_HEALING.Contains(currTarget.BaseChar.ID))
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
