/*
 * Scores a single-target hit as the fraction of max health the target keeps after the first
 * effect's damage. Fixed poison damage is added if the target is poisoned, and the result is
 * clamped at 0, so lower means a better hit.
 */
using System.Collections.Generic;

public class SkillScoreDamageOne
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
        InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        float remainHp = 0;
        EffectData[] effects = skill.Effects[skillLevel];
        for (int i = 0; i < affectedTargets.Count; ++i)
        {
            int dmg = DamageCalculator.CalculateDamage(user.TotalDamage, effects[0].Value, affectedTargets[i].IsDefending,
                ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], affectedTargets[i].GetShield());
            if (affectedTargets[i].IsPoisoned)
            {
                dmg += ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN;
            }
            // Each pass overwrites remainHp, so with several targets only the last one's fraction
            // is returned; with no targets the result is 0.
            remainHp = affectedTargets[i].Health - dmg;
            if (remainHp < 0)
            {
                remainHp = 0;
            }
            // A target at 300 of 400 health taking 100 damage keeps 200, giving 0.5.
            remainHp = remainHp / affectedTargets[i].MaxHealth;
        }
        return remainHp;
    }
}
