/*
 * Scores a self buff at 0.2 when at least three targets are affected, the user lacks the buff,
 * keeps 4 AP after paying the cost, and has 180 health or more; otherwise 1.
 */
using System.Collections.Generic;

public class SkillScoreBuffEvaAtk
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
        InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        if (affectedTargets.Count < 3)
        {
            return 1.0f;
        }
        float score = 1.0f;
        if (!user.HasBuff(skill.Name) && user.AP - skill.APCost >= 4)
        {
            score = user.Health < 180 ? 1.0f : 0.2f;
        }
        return score;
    }
}
