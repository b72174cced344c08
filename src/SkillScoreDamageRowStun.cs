/*
 * Scores a stunning row hit at 0 when two or more targets are hit and at least one counts;
 * otherwise 1. A target counts when second-effect damage plus poison kills it or when it has
 * Forbidden Adrenaline. It also counts when it is a listed healing unit with 9 or more AP while a
 * living, non-reserve enemy of the user is at 150 health or less.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SkillScoreDamageRowStun
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
        InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        EffectData[] effects = skill.Effects[skillLevel];
        bool hasInDangerTarget = false;
        InGameCharacter[] enemies = user.Enemies;
        // Reserve and dead enemies are excluded, so only active enemies at 150 health or less set
        // the flag.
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
            else if (affectedTargets[i].HasBuff("Forbidden Adrenaline"))
            {
                lethalTargets++;
            }
            else if (ZenvonixAIConstants.UNIT_HAS_HEALING.Contains(affectedTargets[i].BaseChar.ID) && affectedTargets[i].AP >= 9 && hasInDangerTarget)
            {
                lethalTargets++;
            }
        }
        return (lethalTargets > 0 && targetCount > 1) ? 0.0f : 1;
    }
}
