/*
 * Picks the ally a single-target healing item should go to and returns the ally with its score, or
 * null and 0 if none scores above zero. Each ally's score is a low-health term for heroes plus a
 * survival term for allies the strongest enemy hit could kill. The item's first effect value is
 * used as the heal amount.
 */
using System;
using System.Collections.Generic;

public class ItemScoreSingleHP
{
    public static KeyValuePair<InGameCharacter, float> CalculateScore(ItemData item, List<InGameCharacter> allies, List<InGameCharacter> enemies)
    {
        float score = 0;
        InGameCharacter target = null;
        int strongestHit = 0;
        for (int i = 0; i < enemies.Count; i++)
        {
            int damage = enemies[i].TotalDamage;
            if (strongestHit < damage)
            {
                strongestHit = damage;
            }
        }
        foreach (InGameCharacter ally in allies)
        {
            float hpLostScore = 0, damageAvoidScore = 0;
            // At most four allies are needed here; a hero at 30 of 100 health scores 0.7.
            if (ally.BaseChar.IsHero && allies.Count <= 4)
            {
                float hpRatio = (float)ally.Health / (float)ally.MaxHealth;
                if (hpRatio <= 0.5f)
                {
                    hpLostScore += (1.0f - hpRatio);
                }
            }
            // This needs fewer than four allies, one less than the hero check above allows.
            if (ally.Health <= strongestHit && allies.Count < 4)
            {
                int healedHealth = ally.Health + (int)item.Effect[0].Value;
                if (healedHealth > ally.MaxHealth)
                {
                    healedHealth = ally.MaxHealth;
                }
                // Survival replaces the low-health term only if the capped heal lifts the ally
                // above the strongest hit.
                if (healedHealth > strongestHit)
                {
                    hpLostScore = 0;
                    damageAvoidScore = 1;
                    // Integer division adds whole multiples only: healing 50 against a hit of 60
                    // adds 0, and healing 120 adds 2.
                    damageAvoidScore += (healedHealth - ally.Health) / strongestHit;
                    damageAvoidScore += ally.level / 5.0f;
                    damageAvoidScore += ally.AP / 10.0f;
                }

            }
            float allyScore = hpLostScore + damageAvoidScore;

            if (allyScore > score)
            {
                target = ally;
                score = allyScore;
            }
            else if (allyScore > 0 && allyScore == score)
            {
                target = (AzureRNG.FlipCoin()) ? ally : target;
            }
        }
        return new KeyValuePair<InGameCharacter, float>(target, score);
    }
}
