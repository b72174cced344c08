/*
 * Chooses which ally a silence cure should target, returning a null target and score 0 when no
 * ally qualifies.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemScoreCureSilence
{
	public static KeyValuePair<InGameCharacter, float> CalculateScore (ItemData item, List<InGameCharacter> allies, List<InGameCharacter> enemies)
	{
		float bestScore = 0;
		InGameCharacter target = null;

		int strongestHit = 0;
		// strongestHit becomes the largest enemy TotalDamage, or 0 with no enemies.
		for (int i = 0; i < enemies.Count; i++)
		{
			int dmg = enemies[i].TotalDamage;
			if (strongestHit < dmg)
			{
				strongestHit = dmg;
			}
		}
		
		//Check your target first
		foreach (InGameCharacter ally in allies)
		{
			float score = 0;
			//if is healable
			if (ally.Health > strongestHit && ally.SilenceDuration > 1)
			{
				// Uses the same formula as the poison cure; for example, a level 10 non-hero with
				// 0 AP scores 1 + 2 = 3.
				score = 1;
				score += ally.BaseChar.IsHero ? 0.1f : 0;
				score += ally.level / 5f;
				score += ally.AP / 10f;
			}
			// Allies that are not candidates score 0, and since bestScore starts at 0 they never
			// become the target.
			if (score > bestScore)
			{
				target = ally;
				bestScore = score;
			}
			else if (score > 0 && score == bestScore)
			{
				target =  AzureRNG.FlipCoin() ? ally : target;
			}
		}
		return new KeyValuePair<InGameCharacter, float>(target, bestScore);
	}
}
