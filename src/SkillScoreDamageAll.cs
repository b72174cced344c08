/*
 * Scores a hit on all targets by counting those the first effect's damage would kill, adding fixed
 * poison damage for poisoned targets. It returns 0 when more than one dies among at least three
 * targets, 0.3 when over three targets are hit, and 1 otherwise.
 */
using System.Collections.Generic;

public class SkillScoreDamageAll
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
        InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        EffectData[] effects = skill.Effects[skillLevel];
        int lethalTargets = 0;
        for (int i = 0; i < affectedTargets.Count; ++i)
        {
            int dmg = DamageCalculator.CalculateDamage(user.TotalDamage, effects[0].Value, affectedTargets[i].IsDefending,
                ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], affectedTargets[i].GetShield());
            if (affectedTargets[i].IsPoisoned)
            {
                dmg += ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN;
            }
            if (affectedTargets[i].Health - dmg <= 0)
            {
                lethalTargets++;
            }
        }
        // Two kills among only two targets fail this check and fall through to 1.
        if (lethalTargets > 1 && affectedTargets.Count > 2)
        {
            return 0.0f;
        }
        if (affectedTargets.Count > 3)
        {
            return 0.3f;
        }
        return 1;
    }
}
