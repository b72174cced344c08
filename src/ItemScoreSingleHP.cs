using System;
using System.Collections.Generic;

/// <summary>
/// Scores a single-target healing item and returns the ally to heal with its score, or null and 0
/// when none qualifies.
/// </summary>
public class ItemScoreSingleHP
{
    public static KeyValuePair<InGameCharacter, float> CalculateScore(ItemData item, List<InGameCharacter> allies, List<InGameCharacter> enemies)
    {
        float score = 0;
        InGameCharacter target = null;
        int zonedDamage = 0;
        for (int i = 0; i < enemies.Count; i++)
        {
            int damage = enemies[i].TotalDamage;
            if (zonedDamage < damage)
            {
                zonedDamage = damage;
            }
        }
        foreach (InGameCharacter ally in allies)
        {
            float hpLostAdv = 0, ternaryDamageAvoid = 0;
            // A hero at half health or less scores its missing fraction, e.g. 30/100 HP gives 0.7.
            if (ally.BaseChar.IsHero && allies.Count <= 4)
            {
                float hpRatio = (float)ally.Health / (float)ally.MaxHealth;
                if (hpRatio <= 0.5f)
                {
                    hpLostAdv += (1.0f - hpRatio);
                }
            }
            // Only applies when the ally would die to the strongest enemy hit.
            if (ally.Health <= zonedDamage && allies.Count < 4)
            {
                int healthFlip = ally.Health + (int)item.Effect[0].Value;
                // Healing past max health is not counted.
                if (healthFlip > ally.MaxHealth)
                {
                    healthFlip = ally.MaxHealth;
                }
                // Worth healing only if the heal lifts the ally above the killing hit; this
                // replaces the hero bonus.
                if (healthFlip > zonedDamage)
                {
                    hpLostAdv = 0;
                    ternaryDamageAvoid = 1;
                    // Integer division: healing 50 against 60 damage adds 0, against 40 adds 1.
                    // Zero damage cannot reach here because Health must be at most 0.
                    ternaryDamageAvoid += (healthFlip - ally.Health) / zonedDamage;
                    ternaryDamageAvoid += ally.level / 5.0f;
                    ternaryDamageAvoid += ally.AP / 10.0f;
                }

            }
            float score0 = hpLostAdv + ternaryDamageAvoid;

            if (score0 > score)
            {
                target = ally;
                score = score0;
            }
            else if (score0 > 0 && score0 == score)
            {
                target = (AzureRNG.FlipCoin()) ? ally : target;
            }
        }
        return new KeyValuePair<InGameCharacter, float>(target, score);
    }
}
