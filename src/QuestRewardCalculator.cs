using System.Collections.Generic;

/// <summary>
/// The reward of a won quest battle that has no reward in the quest table (quest level -1): a
/// bounty for every enemy beaten. A unit pays half of what it costs to hire
/// (ZenvonixConstants.UNIT_COST, nothing for units without a price); a hero pays its
/// KILL_HERO_REWARD (keys 1 to 5 for unit ids 9 to 13, the highest for later heroes).
/// </summary>
public class QuestRewardCalculator
{
	public static BattleReward GenerateReward(List<Character> enemies)
	{
		BattleReward reward = new BattleReward();
		Resource resource = new Resource(0, 0);
		if (enemies != null)
		{
			for (int i = 0; i < enemies.Count; i++)
			{
				Character enemy = enemies[i];
				if (enemy == null)
				{
					continue;
				}
				if (enemy.IsHero)
				{
					int key = enemy.ID - 8;
					if (key < 1)
					{
						key = 1;
					}
					if (!ZenvonixConstants.KILL_HERO_REWARD.ContainsKey(key))
					{
						key = ZenvonixConstants.KILL_HERO_REWARD.Count;
					}
					resource += ZenvonixConstants.KILL_HERO_REWARD[key];
				}
				else if (ZenvonixConstants.UNIT_COST.ContainsKey(enemy.ID))
				{
					resource += ZenvonixConstants.UNIT_COST[enemy.ID] * 0.5f;
				}
			}
		}
		reward.ResourceReward = resource;
		return reward;
	}
}
