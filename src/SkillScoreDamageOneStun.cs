/*
 * Scores a stunning single-target hit as the health fraction left after the second effect's
 * damage. For a surviving target it reads currTarget: Forbidden Adrenaline forces 0. Otherwise 0.5
 * is subtracted if it can attack and 0.4 if it has an active buff, then the result is clamped at
 * 0.
 */
using System.Collections.Generic;

public class SkillScoreDamageOneStun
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
            if (remainHp > 0)
            {
                // The score becomes 0, the best value, and continue skips the remaining
                // subtractions and the clamp.
                bool hasFA = currTarget.HasBuff("Forbidden Adrenaline");
                if (hasFA)
                {
                    remainHp = 0;
                    continue;
                }
                if (currTarget.CanAttack())
                {
                    remainHp -= 0.5f;
                }
                // A fraction of 0.6 with both conditions gives 0.6 - 0.5 - 0.4 = -0.3, which is
                // clamped to 0; a killing hit skips this block.
                if (currTarget.HasActiveBuff())
                {
                    remainHp -= 0.4f;
                }
            }
            if (remainHp < 0)
            {
                remainHp = 0;
            }
        }
        // As in the other single-target scorers, only the last target's value survives the loop.
        return remainHp;
    }
}
