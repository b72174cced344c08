using System.Collections.Generic;

/// <summary>
/// What one side of a campaign battle earns: every enemy hero it killed pays its
/// ZenvonixConstants.KILL_HERO_REWARD and one crown; a win pays one crown more unless the battle
/// ended in a retreat; an attacker that wins takes the fortress's KILL_FORTRESS_REWARD.
/// </summary>
public class BattleRewardCalculator
{
	/// <summary>
	/// The battle's own form: own is the side being paid, opponents the other side; a unit that
	/// exists and is dead counts as killed. The side is the attacker when its units are the
	/// player's (not isEnemy) and the player attacks, or the enemy's and the player defends.
	/// </summary>
	public static BattleReward CalculateRewards(InGameCharacter[] own, InGameCharacter[] opponents, bool win, bool retreat)
	{
		BattleReward reward = new BattleReward();
		Resource resource = new Resource(0, 0);
		int crown = 0;

		for (int i = 0; i < opponents.Length; i++)
		{
			InGameCharacter unit = opponents[i];
			if (unit == null || !unit.IsExist || !unit.IsDead || unit.BaseChar == null)
			{
				continue;
			}
			if (unit.BaseChar.IsHero)
			{
				resource += GetHeroBounty(unit.BaseChar.ID);
				crown++;
			}
		}

		bool isAttacker = false;
		for (int i = 0; i < own.Length; i++)
		{
			if (own[i] != null && own[i].IsExist)
			{
				isAttacker = own[i].isEnemy != Communicator.IsAttacking;
				break;
			}
		}

		AddOutcome(ref resource, ref crown, win, retreat, isAttacker);

		reward.ResourceReward = resource;
		reward.Crown = crown;
		return reward;
	}

	/// <summary>
	/// The world map's form, used before a battle scene opens to save the outcome of a battle that
	/// is left unfinished (a retreat). No unit is known to have died there, so only the outcome
	/// pays. The side is the attacker when it holds the player's units (Communicator.Allies) and
	/// the player attacks, or the enemy's units (Communicator.Enemies) and the player defends.
	/// </summary>
	public static BattleReward CalculateRewards(Character[] own, Character[] opponents, bool win, bool retreat)
	{
		BattleReward reward = new BattleReward();
		Resource resource = new Resource(0, 0);
		int crown = 0;

		bool isAttacker = false;
		List<Character> attackers = Communicator.IsAttacking ? Communicator.Allies : Communicator.Enemies;
		for (int i = 0; i < own.Length && attackers != null; i++)
		{
			if (own[i] != null)
			{
				isAttacker = attackers.Contains(own[i]);
				break;
			}
		}

		AddOutcome(ref resource, ref crown, win, retreat, isAttacker);

		reward.ResourceReward = resource;
		reward.Crown = crown;
		return reward;
	}

	private static void AddOutcome(ref Resource resource, ref int crown, bool win, bool retreat, bool isAttacker)
	{
		if (!win)
		{
			return;
		}
		if (!retreat)
		{
			crown++;
		}
		if (isAttacker)
		{
			Resource[] fortressReward = ZenvonixConstants.KILL_FORTRESS_REWARD[Communicator.FortressType];
			int level = Communicator.FortressLevel;
			if (level >= 0 && level < fortressReward.Length)
			{
				resource += fortressReward[level];
			}
		}
	}

	/// <summary>
	/// KILL_HERO_REWARD holds the first five heroes in unit id order (9 to 13 as keys 1 to 5);
	/// a later hero pays the highest bounty.
	/// </summary>
	private static Resource GetHeroBounty(int heroID)
	{
		int key = heroID - 8;
		if (key < 1)
		{
			key = 1;
		}
		if (!ZenvonixConstants.KILL_HERO_REWARD.ContainsKey(key))
		{
			key = ZenvonixConstants.KILL_HERO_REWARD.Count;
		}
		return ZenvonixConstants.KILL_HERO_REWARD[key];
	}
}
