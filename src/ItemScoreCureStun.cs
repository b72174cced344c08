/*
 * Picks the ally that a stun-curing item should target and returns that ally with its score, or
 * null and 0 when no ally scores above zero. It first checks whether any ally can still attack and
 * finds the largest TotalDamage among enemies. It then scores each ally and keeps the highest.
 */
using System.Collections.Generic;

public class ItemScoreCureStun
{
    public static KeyValuePair<InGameCharacter, float> CalculateScore(ItemData item, List<InGameCharacter> allies, List<InGameCharacter> enemies)
    {
        float score = 0;
        InGameCharacter target = null;
        // Check if no ally can attack
        bool noneCanAttack = true;
        foreach (InGameCharacter ally in allies)
        {
            if (ally.CanAttack())
            {
                noneCanAttack = false;
                break;
            }
        }
        // Stays 0 when there are no enemies, so the one-hit check then matches only allies at 0
        // health or less.
        int strongestHit = 0;
        for (int i = 0; i < enemies.Count; i++)
        {
            int damage = enemies[i].TotalDamage;
            if (strongestHit < damage)
            {
                strongestHit = damage;
            }
        }
        for (int i = 0; i < allies.Count; i++)
        {
            InGameCharacter ally = allies[i];
            float curScore = 0;
            bool hasFA = ally.HasBuff("Forbidden Adrenaline");
            bool killableInOneHit = ally.Health <= strongestHit;
            // Branch order lets a stunned ally with this buff take the flat 5 before the other two
            // cases are tried.
            if (ally.IsStunned && hasFA)
            {
                curScore = 5;
            }
            else if (ally.IsStunned && noneCanAttack)
            {
                curScore = 1;

                curScore += (ally.BaseChar.IsHero) ? 0.1f : 0;
                curScore += ally.level / 5.0f;
                curScore += ally.AP / 10.0f;
                int lostHp = ally.MaxHealth - ally.Health;
                if (lostHp < 0)
                {
                    lostHp = 0;
                }
                // Lost health is added as whole points, so it usually dominates: a hero at level
                // 10 with 6 AP missing 30 health scores 1 + 0.1 + 2 + 0.6 + 30 = 33.7, well above
                // the flat 5.
                curScore += lostHp;
            }
            else if (ally.IsStunned && killableInOneHit)
            {
                // With 0 AP this stays 0, so such an ally is never picked.
                curScore = ally.AP / 10.0f;
            }
            if (curScore > score)
            {
                target = ally;
                score = curScore;
            }
            else if (curScore > 0 && curScore == score)
            {
                target = (AzureRNG.FlipCoin()) ? ally : target;
            }
        }

        return new KeyValuePair<InGameCharacter, float>(target, score);
    }
}
