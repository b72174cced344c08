/*
 * Scores a critical rate buff at 0.2 when at least three targets are affected and two or more of
 * them lack the buff, have 4 AP and 180 health, and would reach 40 critical rate with the skill's
 * first effect added; otherwise 1.
 */
using System.Collections.Generic;

public class SkillScoreCR
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
        InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        int affectedCount = affectedTargets.Count;
        if (affectedCount < 3)
        {
            return 1.0f;
        }
        affectedCount = 0;
        for (int i = 0; i < affectedTargets.Count; ++i)
        {
            InGameCharacter target = affectedTargets[i];
            if (target.HasBuff(skill.Name))
            {
                continue;
            }
            if (target.AP >= 4)
            {

                // A target at 25 critical rate with an effect value of 15 sums to 40, which
                // counts.
                bool reachesCrit = (target.TotalCR + skill.Effects[skillLevel][0].Value) >= 40;
                if (target.Health < 180)
                {
                    continue;
                }
                if (reachesCrit)
                {
                    affectedCount++;
                }
            }
        }
        return (affectedCount > 1) ? 0.2f : 1;
    }
}
