/*
 * Scores a poisoning single-target hit as the health fraction left after the second effect's
 * damage and the extra poison ticks. The first effect value is compared with the target's
 * remaining poison duration. Only the last target's value is returned.
 */
using System.Collections.Generic;

public class SkillScoreDamageOnePoison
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
            // A killing hit skips the poison term and ends at 0. Otherwise, a new duration of 4
            // against 1 turn left subtracts 3 ticks of the poison minimum.
            if (remainHp > 0)
            {
                // A longer poison already on the target adds nothing.
                remainHp -= System.Math.Max(0f, effects[0].Value - affectedTargets[i].PoisonDuration) * ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN;
                // The added point means poison that brings health to exactly 0 still leaves a
                // small positive fraction.
                remainHp += 1;
            }
            if (remainHp < 0)
            {
                remainHp = 0;
            }
            remainHp = remainHp / affectedTargets[i].MaxHealth;
        }
        return remainHp;
    }
}
