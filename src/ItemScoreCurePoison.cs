/*
 * Chooses which ally a poison cure should target, returning a null target and score 0 when no ally
 * qualifies.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemScoreCurePoison
{
	public static KeyValuePair<InGameCharacter, float> CalculateScore (ItemData item, List<InGameCharacter> allies, List<InGameCharacter> enemies)
	{
		float bestScore = 0;
		InGameCharacter target = null;
		
		int poisonDamage = ZenvonixConstants.AILMENTS_POISON_DAMAGE_MAX;
		
		//Check your target first
		foreach (InGameCharacter ally in allies)
		{
			float score = 0;
			//if is healable
			if (ally.IsPoisoned && ally.Health <= poisonDamage * ally.PoisonDuration)
			{
				score = 1;
				score += ally.BaseChar.IsHero ? 0.1f : 0;
				// For example, a level 5 hero with 3 AP scores 1 + 0.1 + 1 + 0.3 = 2.4.
				score += ally.level / 5f;
				score += ally.AP / 10f;

				if (score > bestScore)
				{
					target = ally;
					bestScore = score;
				}
				else if (score > 0 && score == bestScore)
				{
					// An equal score replaces the current target on a coin flip.
					target =  AzureRNG.FlipCoin() ? ally : target;
				}
			}
		}
		return new KeyValuePair<InGameCharacter, float>(target, bestScore);
	}
}
