/*
 * Follows the all-target damage rule, but damage uses the second effect value. Every target also
 * gains the poison minimum times the first effect value, and large groups score 0.25.
 */
using System.Collections.Generic;

public class SkillScoreDamageAllPoison
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
        InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        EffectData[] effects = skill.Effects[skillLevel];
        int lethalTargets = 0;
        for (int i = 0; i < affectedTargets.Count; ++i)
        {
            int dmg = DamageCalculator.CalculateDamage(user.TotalDamage, effects[1].Value, affectedTargets[i].IsDefending,
                ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], affectedTargets[i].GetShield());
            // The product is cut to an int, so if the minimum were 5 and the first effect 3.5,
            // this would add 17.
            dmg += (int)(ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN * effects[0].Value);
            if (affectedTargets[i].Health - dmg <= 0)
            {
                lethalTargets++;
            }
        }
        if (lethalTargets > 1 && affectedTargets.Count > 2)
        {
            return 0.0f;
        }
        if (affectedTargets.Count > 3)
        {
            return 0.25f;
        }
        return 1;
    }
}
