using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The computer rulers of the campaign map. WorldController.Act runs a computer ruler's turn
/// through it: BeginAI (hire, unlock and fortify), TryAttack while the ruler has EP for a march,
/// AssignDefense (man the forts from the waiting units) and EndAI (train units). Battles between
/// two computer rulers, or a computer ruler and a neutral fort, are settled by SimulateAIBattle
/// without the battle scene.
/// </summary>
public static class ZenvonixAI
{
	/// <summary>
	/// The distance of a fort that no chain of neighbours reaches.
	/// </summary>
	const int UNREACHABLE = 9999;

	static List<Fortress> forts;
	static List<Ruler> rulers;
	/// <summary>
	/// Hops between two forts along neighbour links, by their index in forts.
	/// </summary>
	static int[,] distances;
	static Ruler current;

	#region Distances
	/// <summary>
	/// Works out how many neighbour steps lie between every two forts of the map. WorldController
	/// calls it once the world is set up or loaded.
	/// </summary>
	public static void CalculateFortressDistances(List<Fortress> fortList, List<Ruler> rulerList)
	{
		forts = fortList;
		rulers = rulerList;
		int count = forts.Count;
		distances = new int[count, count];

		for (int from = 0; from < count; from++)
		{
			for (int to = 0; to < count; to++)
				distances[from, to] = UNREACHABLE;
			distances[from, from] = 0;

			Queue<int> open = new Queue<int>();
			open.Enqueue(from);
			while (open.Count > 0)
			{
				int index = open.Dequeue();
				Fortress[] neighbors = forts[index].neighbors;
				if (neighbors == null)
					continue;
				for (int i = 0; i < neighbors.Length; i++)
				{
					int next = forts.IndexOf(neighbors[i]);
					if (next < 0 || distances[from, next] != UNREACHABLE)
						continue;
					distances[from, next] = distances[from, index] + 1;
					open.Enqueue(next);
				}
			}
		}
	}

	/// <summary>
	/// Lets go of the map when the world scene ends.
	/// </summary>
	public static void ClearFortressDistances()
	{
		forts = null;
		rulers = null;
		distances = null;
		current = null;
	}

	static int Distance(Fortress a, Fortress b)
	{
		if (distances == null)
			return UNREACHABLE;
		int i = forts.IndexOf(a);
		int j = forts.IndexOf(b);
		if (i < 0 || j < 0)
			return UNREACHABLE;
		return distances[i, j];
	}

	/// <summary>
	/// Steps from the fort to the nearest fort of another ruler (neutral forts don't count).
	/// </summary>
	static int DistanceToEnemy(Fortress fort, Ruler ruler)
	{
		int best = UNREACHABLE;
		for (int i = 0; i < forts.Count; i++)
		{
			Fortress other = forts[i];
			if (other.Owner == 0 || other.IsOwnedBy(ruler.RulerID))
				continue;
			best = System.Math.Min(best, Distance(fort, other));
		}
		return best;
	}

	/// <summary>
	/// Steps from the fort to the nearest seat of another ruler still in the game.
	/// </summary>
	static int DistanceToEnemyCapital(Fortress fort, Ruler ruler)
	{
		int best = UNREACHABLE;
		for (int i = 0; i < rulers.Count; i++)
		{
			if (rulers[i] == ruler || rulers[i].IsDefeated || rulers[i].Capital == null)
				continue;
			best = System.Math.Min(best, Distance(fort, rulers[i].Capital));
		}
		return best;
	}
	#endregion

	#region Turn
	/// <summary>
	/// Starts the ruler's turn: it unlocks the units of its favourite army it has crowns for,
	/// raises its seat when the population is full, hires units and strengthens its forts.
	/// </summary>
	public static void BeginAI(Ruler ai)
	{
		current = ai;
		if (ai == null || ai.IsDefeated)
			return;

		int[] favorite = Favorite(ai);

		for (int i = 0; i < favorite.Length; i++)
		{
			int unitID = favorite[i];
			if (ai.CanUnlockUnit(unitID))
			{
				ai.UnlockUnit(unitID);
				ai.Crown -= ZenvonixConstants.UNLOCK_CROWN_REQUIREMENT[unitID];
			}
		}

		// A full army needs a bigger seat before it can grow.
		if (ai.IsPopulationMaxed && ai.Capital != null && CanAfford(ai, ai.Capital))
			ai.UpgradeFortress(ai.Capital);

		Hire(ai, favorite);

		// One fort a turn, those facing an enemy first, while the treasury stays above the reserve.
		List<Fortress> owned = ai.Forts.Where(f => !f.IsLevelMaxed())
			.OrderBy(f => forts != null ? DistanceToEnemy(f, ai) : 0).ToList();
		for (int i = 0; i < owned.Count; i++)
		{
			if (CanAfford(ai, owned[i]))
			{
				ai.UpgradeFortress(owned[i]);
				break;
			}
		}
	}

	/// <summary>
	/// Hires units of the favourite army, the kind it has fewest of first, while the population
	/// allows and the treasury stays above the reserve. It stops at UNITS_PER_FORT per fort plus a
	/// full march, so the rest of the treasury trains units (EndAI).
	/// </summary>
	static void Hire(Ruler ai, int[] favorite)
	{
		int wanted = ai.Forts.Count * ZenvonixAIConstants.UNITS_PER_FORT + ZenvonixConstants.MAX_UNIT_FORMATION;
		List<int> choices = favorite.Where(id => ai.IsUnitUnlocked(id) && ZenvonixConstants.UNIT_COST.ContainsKey(id)).ToList();
		while (choices.Count > 0 && !ai.IsPopulationMaxed && ai.Population < wanted)
		{
			int unitID = choices.OrderBy(id => ai.GetTotalUnitCount(id)).First();
			Resource cost = ZenvonixConstants.UNIT_COST[unitID];
			if (!ai.CanBuyUnit(unitID) || !Resource.BiggerOrEqualThan(ai.TotalResources - cost, ZenvonixAIConstants.RESERVE))
			{
				// Too dear now; a cheaper kind of the army may still fit.
				choices.Remove(unitID);
				continue;
			}
			ai.AddNewUnit(unitID, false);
			ai.SpendResources(cost);
		}
	}

	static bool CanAfford(Ruler ai, Fortress fort)
	{
		if (fort.IsLevelMaxed())
			return false;
		return Resource.BiggerOrEqualThan(ai.TotalResources - fort.GetLevelUpCost(), ZenvonixAIConstants.RESERVE);
	}

	/// <summary>
	/// The ruler's march, if one is worth it: a fort next to its own, held by another ruler or
	/// neutral, that a group of its waiting units can take. The units leave the pool with the
	/// request. Null when there is nothing to attack or nothing to attack with.
	/// </summary>
	public static AttackRequest TryAttack()
	{
		return PlanAttack(true);
	}

	/// <summary>
	/// The march of a computer ruler while the tutorial runs: it never marches on the player, only
	/// on neutral or other computer rulers' forts.
	/// </summary>
	public static AttackRequest TryAttackTutorial()
	{
		return PlanAttack(false);
	}

	static AttackRequest PlanAttack(bool mayAttackPlayer)
	{
		Ruler ai = current;
		if (ai == null || ai.IsDefeated || ai.EP < ZenvonixConstants.ACTION_ATTACK_COST || forts == null)
			return null;

		List<Character> pool = ai.FreeUnits.Where(u => u != null).OrderByDescending(u => Power(u)).ToList();
		if (pool.Count == 0)
			return null;

		List<Fortress> targets = new List<Fortress>();
		ai.GetAttackableFortress(ref targets);

		Fortress bestTarget = null;
		List<Character> bestGroup = null;
		float bestScore = float.MinValue;

		for (int i = 0; i < targets.Count; i++)
		{
			Fortress target = targets[i];
			if (!mayAttackPlayer && target.IsOwnedByPlayer)
				continue;

			float defense = DefensePower(target);
			List<Character> group = ChooseGroup(pool, defense * ZenvonixAIConstants.ATTACK_POWER_MARGIN, target.IsEmpty);
			if (group == null)
				continue;

			float score = TargetValue(target, ai);
			// Weak defenders cost fewer units; a little chance keeps rulers from being predictable.
			score -= defense / (GroupPower(group) + 1f);
			score += Random.Range(0f, 0.5f);
			if (score > bestScore)
			{
				bestScore = score;
				bestTarget = target;
				bestGroup = group;
			}
		}

		if (bestTarget == null)
			return null;

		AttackRequest req = new AttackRequest();
		req.target = bestTarget;
		req.attackerFort = bestTarget.neighbors.Where(f => f != null && f.IsOwnedBy(ai.RulerID))
			.OrderBy(f => Distance(f, ai.Capital)).FirstOrDefault();
		req.attackingRuler = ai;
		req.attackingUnits = Formation(ai, bestGroup);
		req.isPlayerAttacking = false;
		req.isPlayerInvolved = bestTarget.IsOwnedByPlayer;
		return req;
	}

	/// <summary>
	/// What taking the fort is worth to the ruler: its income, more for a seat, more near the
	/// other rulers' seats.
	/// </summary>
	static float TargetValue(Fortress target, Ruler ai)
	{
		float value = (target.Income.gold + target.Income.stone) / 25f;
		if (target.IsCapital)
			value += 3f;
		if (target.Owner != 0)
			value += 1f;
		int distance = DistanceToEnemyCapital(target, ai);
		if (distance < UNREACHABLE)
			value += 2f / (1f + distance);
		return value;
	}

	/// <summary>
	/// The strongest waiting units until their strength passes what is needed, within six slots and
	/// a fort's capacity; an empty fort takes one unit, the weakest. Two units stay home when the
	/// pool allows. Null when the pool can't reach the strength.
	/// </summary>
	static List<Character> ChooseGroup(List<Character> pool, float needed, bool isEmptyTarget)
	{
		if (isEmptyTarget)
			return new List<Character>{pool[pool.Count - 1]};

		int keep = pool.Count >= 4 ? 2 : 0;
		List<Character> group = new List<Character>();
		int cost = 0;
		float power = 0;
		for (int i = 0; i < pool.Count - keep && group.Count < ZenvonixConstants.MAX_UNIT_FORMATION; i++)
		{
			if (cost + pool[i].DeployCost > ZenvonixConstants.FORTRESS_CAPACITY)
				continue;
			group.Add(pool[i]);
			cost += pool[i].DeployCost;
			power += Power(pool[i]);
			if (power >= needed)
				return group;
		}
		return null;
	}

	/// <summary>
	/// Takes the group's units out of the ruler's pool and lines them up in six slots: melee in the
	/// front row (0, 1), ranged in the back row (2, 3), the rest wherever a slot is free.
	/// </summary>
	static List<Character> Formation(Ruler ai, List<Character> group)
	{
		List<Character> slots = new List<Character>{null, null, null, null, null, null};
		List<Character> rest = new List<Character>();
		for (int i = 0; i < group.Count; i++)
		{
			Character unit = ai.PickUnit(group[i].ID);
			if (unit == null)
				continue;
			int slot = PreferredSlot(slots, unit);
			if (slot < 0)
				rest.Add(unit);
			else
				slots[slot] = unit;
		}
		for (int i = 0; i < rest.Count; i++)
			slots[slots.IndexOf(null)] = rest[i];
		return slots;
	}

	static int PreferredSlot(List<Character> slots, Character unit)
	{
		int[] order = unit.Type == ZenvonixConstants.UNIT_TYPE_MELEE ? new int[]{0, 1} : new int[]{2, 3};
		for (int i = 0; i < order.Length; i++)
		{
			if (order[i] < slots.Count && slots[order[i]] == null)
				return order[i];
		}
		return -1;
	}

	/// <summary>
	/// Puts the waiting units back into the ruler's forts: first one in every fort, so none lies
	/// open, then the forts nearest an enemy are filled, the seat first among equals, then the rest.
	/// Units that fit nowhere keep waiting.
	/// </summary>
	public static void AssignDefense()
	{
		Ruler ai = current;
		if (ai == null || ai.IsDefeated)
			return;

		List<Fortress> order = ai.Forts
			.OrderBy(f => forts != null ? DistanceToEnemy(f, ai) : 0)
			.ThenBy(f => f == ai.Capital ? 0 : 1)
			.ToList();
		List<Character> pool = ai.FreeUnits.Where(u => u != null).OrderByDescending(u => Power(u)).ToList();
		int index = 0;

		// One each.
		for (int i = 0; i < order.Count && index < pool.Count; i++)
		{
			if (Garrison(ai, order[i], pool[index]))
				index++;
		}

		// The front line and the seat, round after round.
		List<Fortress> front = order.Where(f => f == ai.Capital || forts == null || DistanceToEnemy(f, ai) <= 1).ToList();
		FillRoundRobin(ai, front, pool, ref index);
		FillRoundRobin(ai, order, pool, ref index);

		for (int i = 0; i < order.Count; i++)
			order[i].OrganizeUnits();
	}

	static void FillRoundRobin(Ruler ai, List<Fortress> targets, List<Character> pool, ref int index)
	{
		bool placed = true;
		while (placed && index < pool.Count)
		{
			placed = false;
			for (int i = 0; i < targets.Count && index < pool.Count; i++)
			{
				if (Garrison(ai, targets[i], pool[index]))
				{
					index++;
					placed = true;
				}
			}
		}
	}

	/// <summary>
	/// Moves the unit from the pool into a free slot of the fort if the fort's capacity allows:
	/// melee to the front row first, ranged to the back row first.
	/// </summary>
	static bool Garrison(Ruler ai, Fortress fort, Character unit)
	{
		List<Character> units = fort.Units;
		if (fort.Capacity - fort.CurrentCapacity < unit.DeployCost)
			return false;

		int[] order = unit.Type == ZenvonixConstants.UNIT_TYPE_MELEE ? new int[]{0, 1, 2, 3, 4, 5} : new int[]{2, 3, 0, 1, 4, 5};
		for (int i = 0; i < order.Length; i++)
		{
			if (order[i] < units.Count && units[order[i]] == null)
			{
				Character picked = ai.PickUnit(unit.ID);
				if (picked == null)
					return false;
				fort.AssignUnit(picked, order[i]);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Ends the ruler's turn: what the treasury holds above the reserve trains its heroes and the
	/// units of its favourite army, the cheapest step first.
	/// </summary>
	public static void EndAI()
	{
		Ruler ai = current;
		current = null;
		if (ai == null || ai.IsDefeated)
			return;

		List<int> candidates = new List<int>();
		if (ai.Hero1ID > 0 && !ai.Hero1.IsDead())
			candidates.Add(ai.Hero1ID);
		if (ai.Hero2ID > 0 && !ai.Hero2.IsDead())
			candidates.Add(ai.Hero2ID);
		int[] favorite = Favorite(ai);
		for (int i = 0; i < favorite.Length; i++)
		{
			if (ai.GetTotalUnitCount(favorite[i]) > 0)
				candidates.Add(favorite[i]);
		}

		while (true)
		{
			int best = -1;
			Resource bestCost = new Resource(0, 0);
			for (int i = 0; i < candidates.Count; i++)
			{
				int unitID = candidates[i];
				if (ai.IsUnitMaxed(unitID))
					continue;
				Resource cost = ZenvonixConstants.UNIT_UPGRADE_COST[unitID][ai.GetCurrentUnitLevel(unitID)];
				if (!Resource.BiggerOrEqualThan(ai.TotalResources - cost, ZenvonixAIConstants.RESERVE))
					continue;
				if (best < 0 || cost.gold + cost.stone < bestCost.gold + bestCost.stone)
				{
					best = unitID;
					bestCost = cost;
				}
			}
			if (best < 0)
				break;
			ai.SpendResources(bestCost);
			ai.UpgradeUnit(best);
		}
	}

	static int[] Favorite(Ruler ai)
	{
		int count = ZenvonixAIConstants.FAVORITES.Count;
		int index = ((ai.Favorite % count) + count) % count;
		return ZenvonixAIConstants.FAVORITES[index];
	}
	#endregion

	#region Strength
	/// <summary>
	/// A rough worth of a unit in a fight: health times damage, weighed by how often it hits.
	/// </summary>
	static float Power(Character unit)
	{
		if (unit == null)
			return 0;
		float hit = System.Math.Clamp(unit.Accuracy, 10f, 100f) / 100f;
		return unit.MaxHealth * unit.Damage * hit / 100f;
	}

	static float GroupPower(List<Character> group)
	{
		float power = 0;
		for (int i = 0; i < group.Count; i++)
			power += Power(group[i]);
		return power;
	}

	/// <summary>
	/// The defenders' worth, raised by the fort's damage reduction (none while rioted).
	/// </summary>
	static float DefensePower(Fortress fort)
	{
		float power = 0;
		for (int i = 0; i < fort.Units.Count; i++)
			power += Power(fort.Units[i]);
		return power * 100f / (100f - Reduction(fort));
	}

	static float Reduction(Fortress fort)
	{
		float[] table = ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[fort.type];
		int level = fort.IsRioted ? 0 : System.Math.Clamp(fort.Level, 0, table.Length - 1);
		return table[level];
	}
	#endregion

	#region Simulation
	class Fighter
	{
		public Character unit;
		public int slot;
		public float health;
		public bool isDefender;

		public bool IsAlive { get { return health > 0; } }
		public int Row { get { return slot / 2; } }
	}

	/// <summary>
	/// Settles a battle without the battle scene, by rounds in which every standing unit strikes
	/// once: melee units the nearest row, ranged units anyone, hits and critical hits rolled from
	/// the units' accuracy, evasion and critical rate, defenders shielded by the fort's damage
	/// reduction. A side falls when no unit stands; if both still stand after
	/// SIMULATION_MAX_ROUNDS, the defenders hold and the attackers retreat to their fort.
	/// The rewards of both sides are saved for WorldController.ApplyBattleResult. The result keeps
	/// survivors by slot and no inventory (the player's items are not involved).
	/// </summary>
	public static BattleResult SimulateAIBattle(AttackRequest req, int fortIndex)
	{
		Fortress target = req.target;
		float reduction = Reduction(target);

		List<Fighter> attackers = MakeFighters(req.attackingUnits, false);
		List<Fighter> defenders = MakeFighters(target.Units, true);

		int round = 0;
		while (attackers.Any(f => f.IsAlive) && defenders.Any(f => f.IsAlive) && round < ZenvonixAIConstants.SIMULATION_MAX_ROUNDS)
		{
			round++;
			// Sides take turns slot by slot, the attackers first.
			for (int slot = 0; slot < ZenvonixConstants.MAX_UNIT_FORMATION; slot++)
			{
				Strike(attackers, slot, defenders, reduction);
				Strike(defenders, slot, attackers, 0);
			}
		}

		bool attackerWin = !defenders.Any(f => f.IsAlive);
		bool attackerRetreat = !attackerWin && attackers.Any(f => f.IsAlive);

		WorldController world = WorldController.Instance;
		Fortress attackerFort = req.attackerFort;
		if (attackerFort == null && target.neighbors != null)
			attackerFort = target.neighbors.FirstOrDefault(f => f != null && f.IsOwnedBy(req.attackingRuler.RulerID));
		int attackerIndex = attackerFort != null && world != null ? world.GetFortressIndex(attackerFort) : -1;
		// Without a fort to fall back to, the standing attackers return to their ruler's pool.
		if (attackerIndex < 0)
			attackerRetreat = false;

		List<Character> survivorAttacker = Survivors(attackers, req.attackingUnits.Count);
		List<Character> survivorDefender = Survivors(defenders, target.Units.Count);
		List<Character> killedAttackerHero = attackers.Where(f => !f.IsAlive && f.unit.IsHero).Select(f => f.unit).ToList();
		// Neutral forts have no ruler to lose a hero.
		List<Character> killedDefenderHero = target.Owner == 0 ? new List<Character>()
			: defenders.Where(f => !f.IsAlive && f.unit.IsHero).Select(f => f.unit).ToList();

		Character[] attackerUnits = req.attackingUnits.ToArray();
		Character[] defenderUnits = target.Units.ToArray();
		BattleReward attackerReward = BattleRewardCalculator.CalculateRewards(attackerUnits, defenderUnits, attackerWin, attackerRetreat);
		BattleReward defenderReward = BattleRewardCalculator.CalculateRewards(defenderUnits, attackerUnits, !attackerWin, false);
		Data.SaveBattleRewards(attackerReward, defenderReward);

		return new BattleResult(attackerWin, survivorAttacker, survivorDefender, killedAttackerHero, killedDefenderHero,
			fortIndex, attackerIndex, false, attackerRetreat, null);
	}

	static List<Fighter> MakeFighters(List<Character> units, bool isDefender)
	{
		List<Fighter> fighters = new List<Fighter>();
		for (int i = 0; i < units.Count; i++)
		{
			if (units[i] == null)
				continue;
			Fighter f = new Fighter();
			f.unit = units[i];
			f.slot = i;
			f.health = units[i].MaxHealth;
			f.isDefender = isDefender;
			fighters.Add(f);
		}
		return fighters;
	}

	static void Strike(List<Fighter> side, int slot, List<Fighter> enemies, float enemyReduction)
	{
		Fighter striker = side.FirstOrDefault(f => f.slot == slot && f.IsAlive);
		if (striker == null)
			return;

		List<Fighter> standing = enemies.Where(f => f.IsAlive).ToList();
		if (standing.Count == 0)
			return;

		// Melee reaches the nearest row still standing; ranged picks anyone.
		if (striker.unit.Type == ZenvonixConstants.UNIT_TYPE_MELEE)
		{
			int nearest = standing.Min(f => f.Row);
			standing = standing.Where(f => f.Row == nearest).ToList();
		}
		Fighter target = standing[AzureRNG.PickRandomIndex(standing.Count)];

		float hitChance = System.Math.Clamp(striker.unit.Accuracy - target.unit.Evasion, 10f, 100f);
		if (!AzureRNG.TryChance(hitChance))
			return;

		float damage = striker.unit.Damage;
		if (AzureRNG.TryChance(striker.unit.CriticalRate))
			damage *= 1f + striker.unit.CriticalDamage;

		target.health -= System.Math.Max(1, DamageCalculator.CalculateDamage((int)damage, 100f, target.isDefender, enemyReduction, 0f));
	}

	/// <summary>
	/// The standing units by slot, null where a unit fell or no unit stood.
	/// </summary>
	static List<Character> Survivors(List<Fighter> fighters, int slots)
	{
		List<Character> survivors = new List<Character>();
		for (int i = 0; i < slots; i++)
			survivors.Add(null);
		for (int i = 0; i < fighters.Count; i++)
		{
			if (fighters[i].IsAlive && fighters[i].slot < slots)
				survivors[fighters[i].slot] = fighters[i].unit;
		}
		return survivors;
	}
	#endregion
}
