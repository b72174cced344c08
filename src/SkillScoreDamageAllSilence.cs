/*
 * Scores a silencing hit on all targets. A target counts as lethal if second-effect damage plus
 * poison kills it. It also counts if it is a listed healing unit with at least 9 AP while some
 * living, non-reserve enemy of the user has 150 health or less. One lethal target among two or
 * more gives 0, more than three targets give 0.25, and otherwise 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SkillScoreDamageAllSilence
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
        InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        EffectData[] effects = skill.Effects[skillLevel];
        bool hasInDangerTarget = false;
        InGameCharacter[] enemies = user.Enemies;
        enemies = enemies.Where(e => e.Range != ZenvonixConstants.RANGE_RESERVE && !e.IsDead && e.Health <= 150).ToArray();
        if (enemies.Length > 0)
        {
            hasInDangerTarget = true;
        }
        int lethalTargets = 0;
        int targetCount = affectedTargets.Count;
        for (int i = 0; i < affectedTargets.Count; ++i)
        {
            int dmg = DamageCalculator.CalculateDamage(user.TotalDamage, effects[1].Value, affectedTargets[i].IsDefending,
                ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], affectedTargets[i].GetShield());
            if (affectedTargets[i].IsPoisoned)
            {
                dmg += ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN;
            }
            if (affectedTargets[i].Health - dmg <= 0)
            {
                lethalTargets++;
            }
            else if (ZenvonixAIConstants.UNIT_HAS_HEALING.Contains(affectedTargets[i].BaseChar.ID) && affectedTargets[i].AP >= 9 && hasInDangerTarget)
            {
                lethalTargets++;
            }
        }
        // Unlike the plain all-target rule, one lethal target is enough here, but a lone target
        // never scores 0.
        if (lethalTargets > 0 && targetCount > 1)
        {
            return 0.0f;
        }
        if (targetCount > 3)
        {
            return 0.25f;
        }
        return 1;
    }
}
