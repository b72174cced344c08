/*
 * Picks the scorer for an item by its ID and returns that scorer's chosen target and score.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemAIScore
{
	public static KeyValuePair<InGameCharacter, float> CalculateScore (ItemData item, List<InGameCharacter> allies, List<InGameCharacter> enemies)
	{
		KeyValuePair<InGameCharacter, float> best = new KeyValuePair<InGameCharacter, float>();

		switch (item.ID)
		{
			// IDs 1 and 2 share the same single-target HP scoring.
			case 1:case 2:
				best = ItemScoreSingleHP.CalculateScore (item, allies, enemies);
				break;
			case 8:
				best = ItemScoreCurePoison.CalculateScore (item, allies, enemies);
				break;
			case 9:
				best = ItemScoreCureSilence.CalculateScore (item, allies, enemies);
				break;
			case 10:
				best = ItemScoreCureStun.CalculateScore (item, allies, enemies);
				break;
		}
		// Any other ID returns the default pair: a null target with score 0.
		return best;
	}
}
