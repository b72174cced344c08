using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A ruler of the campaign map: the player (ruler index 0, RulerID 1) or a computer opponent.
/// It holds the ruler's forts and capital, its two heroes, EP, resources, crowns, items, the
/// units waiting unassigned (the pool) and the levels of its units and skills.
/// Units are Character records: each one is either in the pool or in a slot of one of the
/// ruler's forts, and the population counts both.
/// </summary>
public class Ruler
{
	/// <summary>
	/// Raised, at once and inside RemoveFortress, when a ruler loses its last fort.
	/// </summary>
	public static event System.Action<Ruler> RulerDefeated;

	/// <summary>
	/// Raised when gold or stone change through AddResources, SpendResources or TotalResources
	/// (not AddResourcesNoUpdate, whose caller animates the change itself).
	/// </summary>
	public event System.Action<Resource> ResourcesChanged;
	public event System.Action<int> EPChanged;
	public event System.Action<int> CrownChanged;
	/// <summary>
	/// Population and its maximum, raised by OnPopulationChanged.
	/// </summary>
	public event System.Action<int, int> PopulationChanged;

	/// <summary>
	/// Separators of the saved record. None of them is "^" or "&lt;/ru&gt;", which split the world's
	/// save, nor a character of the records nested inside (Resource '*', Character '|' and
	/// "&lt;/ch&gt;", items "|" and "&lt;/it&gt;").
	/// </summary>
	const char FieldSeparator = '~';
	const char HeroSeparator = ';';
	const char ListSeparator = ',';
	const char KeyValueSeparator = ':';

	int rulerID;
	List<Fortress> forts = new List<Fortress>();
	Fortress capital;
	int capitalIndex = -1;
	HashSet<Fortress> connectedForts = new HashSet<Fortress>();

	HeroPair hero1;
	HeroPair hero2;

	int ep = ZenvonixConstants.EP_DEFAULT;
	int maxEP = ZenvonixConstants.EP_DEFAULT;

	Resource totalResources;
	int crown;
	int accumulatedCrown;
	int favorite;

	Dictionary<int, int> items = new Dictionary<int, int>();
	List<Character> freeUnits = new List<Character>();
	/// <summary>
	/// The starting units 1 to 4 are open to every ruler; heroes open with SetHero, units 5 to 8
	/// with crowns (UnlockUnit), others through quests.
	/// </summary>
	List<int> unlockedUnits = new List<int>{1, 2, 3, 4};

	private Dictionary<int, int> unitLevels = new Dictionary<int, int>();
	private Dictionary<int, int> skill1Levels = new Dictionary<int, int>();
	private Dictionary<int, int> skill2Levels = new Dictionary<int, int>();
	Dictionary<int, int> completedQuests = new Dictionary<int, int>();

	#region Identity and forts
	/// <summary>
	/// 1-based, the value Fortress.Owner holds for this ruler's forts.
	/// </summary>
	public int RulerID
	{
		get { return rulerID; }
	}

	public void SetRulerID(int id)
	{
		rulerID = id;
	}

	public List<Fortress> Forts
	{
		get { return forts; }
	}

	/// <summary>
	/// The ruler's seat: the first fort of its starting group while it holds it, afterwards
	/// another capital it holds, or else its first fort. Null once the ruler is defeated.
	/// </summary>
	public Fortress Capital
	{
		get { return capital; }
	}

	public bool IsDefeated
	{
		get { return forts.Count == 0; }
	}

	/// <summary>
	/// A new campaign hands the ruler its group of forts.
	/// </summary>
	public void SetInitialFortresses(Fortress[] fortresses)
	{
		forts = new List<Fortress>();
		for (int i = 0; i < fortresses.Length; i++)
		{
			fortresses[i].Owner = rulerID;
			forts.Add(fortresses[i]);
		}
	}

	/// <summary>
	/// The fort becomes a capital fort (type, income and sprite of a capital) and the ruler's seat.
	/// </summary>
	public void SetInitialCapital(Fortress fort)
	{
		fort.type = FORTRESS_TYPE.CAPITAL;
		// The setter also recomputes the income for the capital type.
		fort.IsCapital = true;
		capital = fort;
	}

	/// <summary>
	/// A loaded campaign hands back the forts owned by this ruler; the seat is found again by the
	/// fort index saved with the ruler.
	/// </summary>
	public void SetFortresses(Fortress[] fortresses)
	{
		forts = new List<Fortress>(fortresses);
		capital = null;
		WorldController world = WorldController.Instance;
		if (world != null && capitalIndex > -1)
		{
			List<Fortress> all = world.GetFortresses();
			if (all != null && capitalIndex < all.Count && forts.Contains(all[capitalIndex]))
				capital = all[capitalIndex];
		}
		if (capital == null)
			capital = PickNewCapital();
	}

	public void AddFortress(Fortress fort)
	{
		fort.Owner = rulerID;
		if (!forts.Contains(fort))
			forts.Add(fort);
		if (capital == null)
			capital = fort;
	}

	/// <summary>
	/// Losing the seat moves it to another fort; losing the last fort raises RulerDefeated before
	/// this returns.
	/// </summary>
	public void RemoveFortress(Fortress fort)
	{
		forts.Remove(fort);
		connectedForts.Remove(fort);
		if (fort == capital)
			capital = PickNewCapital();

		if (IsDefeated)
		{
			// A fallen ruler's waiting units have nowhere to go.
			freeUnits.Clear();
			if (RulerDefeated != null)
				RulerDefeated(this);
		}
	}

	Fortress PickNewCapital()
	{
		for (int i = 0; i < forts.Count; i++)
		{
			if (forts[i].IsCapital)
				return forts[i];
		}
		return forts.Count > 0 ? forts[0] : null;
	}

	/// <summary>
	/// A fort is connected when a chain of this ruler's forts links it to one of its capital forts
	/// (or to its seat); capital forts always are.
	/// </summary>
	public void UpdateConnectedCastles()
	{
		connectedForts.Clear();
		Queue<Fortress> open = new Queue<Fortress>();
		for (int i = 0; i < forts.Count; i++)
		{
			if (forts[i].IsCapital || forts[i] == capital)
			{
				connectedForts.Add(forts[i]);
				open.Enqueue(forts[i]);
			}
		}
		while (open.Count > 0)
		{
			Fortress f = open.Dequeue();
			if (f.neighbors == null)
				continue;
			for (int i = 0; i < f.neighbors.Length; i++)
			{
				Fortress n = f.neighbors[i];
				if (n != null && n.IsOwnedBy(rulerID) && !connectedForts.Contains(n))
				{
					connectedForts.Add(n);
					open.Enqueue(n);
				}
			}
		}
	}

	public bool IsConnected(Fortress fort)
	{
		return connectedForts.Contains(fort);
	}

	/// <summary>
	/// Fills the list in place with every fort, not this ruler's, next to one of its forts.
	/// </summary>
	public void GetAttackableFortress(ref List<Fortress> attackables)
	{
		if (attackables == null)
			attackables = new List<Fortress>();
		attackables.Clear();
		for (int i = 0; i < forts.Count; i++)
		{
			Fortress[] neighbors = forts[i].neighbors;
			if (neighbors == null)
				continue;
			for (int j = 0; j < neighbors.Length; j++)
			{
				Fortress n = neighbors[j];
				if (n != null && !n.IsOwnedBy(rulerID) && !attackables.Contains(n))
					attackables.Add(n);
			}
		}
	}

	/// <summary>
	/// Spends the fort's level-up cost and raises its level; nothing happens when the fort is at
	/// its top level or the ruler can't pay. Fortress.LevelUp announces the upgrade.
	/// </summary>
	public void UpgradeFortress(Fortress fort)
	{
		if (fort == null || fort.IsLevelMaxed())
			return;
		Resource cost = fort.GetLevelUpCost();
		if (!Resource.BiggerOrEqualThan(totalResources, cost))
			return;
		SpendResources(cost);
		fort.LevelUp();
		// The seat's level sets the population limit.
		if (fort == capital)
			OnPopulationChanged();
	}

	/// <summary>
	/// The turn's income: the income of every fort held.
	/// </summary>
	public Resource GetIncome()
	{
		Resource income = new Resource(0, 0);
		for (int i = 0; i < forts.Count; i++)
			income += forts[i].Income;
		return income;
	}
	#endregion

	#region Heroes
	/// <summary>
	/// Gives the ruler its hero for slot 0 or 1 when the campaign is set up: the hero is unlocked
	/// for it and joins its waiting units.
	/// </summary>
	public void SetHero(int index, HeroPair hero)
	{
		if (index == 0)
			hero1 = hero;
		else
			hero2 = hero;

		if (hero.heroID > 0)
		{
			if (!unlockedUnits.Contains(hero.heroID))
				unlockedUnits.Add(hero.heroID);
			freeUnits.Add(new Character(hero.heroID, this));
		}
	}

	public HeroPair Hero1
	{
		get { return hero1; }
		set { hero1 = value; }
	}

	public HeroPair Hero2
	{
		get { return hero2; }
		set { hero2 = value; }
	}

	public int Hero1ID
	{
		get { return hero1.heroID; }
	}

	public int Hero2ID
	{
		get { return hero2.heroID; }
	}

	/// <summary>
	/// Brings a dead hero back with full lives for its revive cost. False when the hero is not
	/// this ruler's, is alive, or the ruler can't pay.
	/// </summary>
	public bool Revive(int heroID, bool notify)
	{
		bool isFirst = heroID == hero1.heroID;
		if (!isFirst && heroID != hero2.heroID)
			return false;

		HeroPair hero = isFirst ? hero1 : hero2;
		if (!hero.IsDead())
			return false;

		Resource cost = hero.ReviveCost;
		if (!Resource.BiggerOrEqualThan(totalResources, cost))
			return false;

		SpendResources(cost);
		hero.life = ZenvonixConstants.HERO_MAX_LIFE;
		if (isFirst)
			hero1 = hero;
		else
			hero2 = hero;

		freeUnits.Add(new Character(heroID, this));
		if (notify)
			OnPopulationChanged();
		return true;
	}
	#endregion

	#region EP
	public int EP
	{
		get { return ep; }
		set
		{
			ep = value;
			if (EPChanged != null)
				EPChanged(ep);
		}
	}

	/// <summary>
	/// Sets the EP a turn refills to, and fills it.
	/// </summary>
	public void SetEP(int value)
	{
		maxEP = value;
		EP = value;
	}

	public void ReduceEP(int amount)
	{
		EP = System.Math.Max(0, ep - amount);
	}

	public void RefreshEP()
	{
		EP = maxEP;
	}

	public bool IsApEnoughToInvade
	{
		get { return ep >= ZenvonixConstants.ACTION_ATTACK_COST; }
	}
	#endregion

	#region Resources, crowns and items
	public Resource TotalResources
	{
		get { return totalResources; }
		set
		{
			totalResources = value;
			if (ResourcesChanged != null)
				ResourcesChanged(totalResources);
		}
	}

	public void AddResources(Resource resource)
	{
		TotalResources = totalResources + resource;
	}

	/// <summary>
	/// Adds without telling the top bar; the caller animates the change.
	/// </summary>
	public void AddResourcesNoUpdate(Resource resource)
	{
		totalResources = totalResources + resource;
	}

	public void SpendResources(Resource resource)
	{
		TotalResources = totalResources - resource;
	}

	/// <summary>
	/// Crowns held, from 0 to MAX_CROWN. Every gain also counts in AccumulatedCrown.
	/// </summary>
	public int Crown
	{
		get { return crown; }
		set
		{
			if (value > crown)
				accumulatedCrown += value - crown;
			crown = System.Math.Clamp(value, 0, ZenvonixConstants.MAX_CROWN);
			if (CrownChanged != null)
				CrownChanged(crown);
		}
	}

	/// <summary>
	/// Every crown gained in this campaign, spent or not; the campaign's end pays by it.
	/// </summary>
	public int AccumulatedCrown
	{
		get { return accumulatedCrown; }
	}

	/// <summary>
	/// Items by item id: the count held.
	/// </summary>
	public Dictionary<int, int> Items
	{
		get { return items; }
		set { items = value != null ? value : new Dictionary<int, int>(); }
	}

	public void AddItem(int itemID)
	{
		int count;
		items.TryGetValue(itemID, out count);
		items[itemID] = count + 1;
	}

	/// <summary>
	/// The index into ZenvonixAIConstants.FAVORITES of the army a computer ruler builds.
	/// </summary>
	public void SetFavorite(int index)
	{
		favorite = index;
	}

	public int Favorite
	{
		get { return favorite; }
	}

	/// <summary>
	/// Counts a won quest battle of this kind.
	/// </summary>
	public void CompleteQuest(int questID)
	{
		int count;
		completedQuests.TryGetValue(questID, out count);
		completedQuests[questID] = count + 1;
	}
	#endregion

	#region Units
	/// <summary>
	/// A new unit at the ruler's levels joins the waiting units.
	/// </summary>
	public void AddNewUnit(int unitID, bool notify = true)
	{
		freeUnits.Add(new Character(unitID, this));
		if (notify)
			OnPopulationChanged();
	}

	/// <summary>
	/// Takes a waiting unit of this kind out of the pool, to place it in a fort or a march; null
	/// when none waits.
	/// </summary>
	public Character PickUnit(int unitID)
	{
		for (int i = 0; i < freeUnits.Count; i++)
		{
			if (freeUnits[i].ID == unitID)
			{
				Character unit = freeUnits[i];
				freeUnits.RemoveAt(i);
				return unit;
			}
		}
		return null;
	}

	/// <summary>
	/// A unit comes back to the waiting units (survivors of a battle, a hero with lives left).
	/// </summary>
	public void AddUnit(Character unit, bool notify)
	{
		if (unit == null)
			return;
		freeUnits.Add(unit);
		if (notify)
			OnPopulationChanged();
	}

	/// <summary>
	/// Every unit in the ruler's forts goes back to the waiting units.
	/// </summary>
	public void UnassignAllUnits()
	{
		for (int i = 0; i < forts.Count; i++)
		{
			List<Character> units = forts[i].Units;
			for (int j = 0; j < units.Count; j++)
			{
				if (units[j] != null)
					freeUnits.Add(units[j]);
			}
			forts[i].ClearUnits(true);
		}
	}

	/// <summary>
	/// The waiting units, for the computer ruler's planning. The list is the ruler's own.
	/// </summary>
	public List<Character> FreeUnits
	{
		get { return freeUnits; }
	}

	/// <summary>
	/// Waiting units plus the units in the ruler's forts.
	/// </summary>
	public int Population
	{
		get
		{
			int count = freeUnits.Count;
			for (int i = 0; i < forts.Count; i++)
			{
				List<Character> units = forts[i].Units;
				for (int j = 0; j < units.Count; j++)
				{
					if (units[j] != null)
						count++;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// Set by the level of the ruler's seat (CAPITAL_POPULATION by level).
	/// </summary>
	int MaxPopulation
	{
		get
		{
			if (capital == null)
				return 0;
			int level = System.Math.Clamp(capital.Level, 0, ZenvonixConstants.CAPITAL_POPULATION.Length - 1);
			return ZenvonixConstants.CAPITAL_POPULATION[level];
		}
	}

	public bool IsPopulationMaxed
	{
		get { return Population >= MaxPopulation; }
	}

	/// <summary>
	/// Brings the records in line after a load, once the forts are known: every unit of the ruler,
	/// waiting or in a fort, is rebuilt at the ruler's current unit and skill levels, and a dead
	/// hero is taken out of the army.
	/// </summary>
	public void AdjustPopulation()
	{
		for (int i = freeUnits.Count - 1; i >= 0; i--)
		{
			if (IsDeadHero(freeUnits[i].ID))
				freeUnits.RemoveAt(i);
			else
				freeUnits[i] = new Character(freeUnits[i].ID, this);
		}
		for (int i = 0; i < forts.Count; i++)
		{
			List<Character> units = forts[i].Units;
			for (int j = 0; j < units.Count; j++)
			{
				if (units[j] == null)
					continue;
				if (IsDeadHero(units[j].ID))
					forts[i].AssignUnitNoUpdate(null, j);
				else
					forts[i].AssignUnitNoUpdate(new Character(units[j].ID, this), j);
			}
		}
	}

	bool IsDeadHero(int unitID)
	{
		return (unitID == hero1.heroID && hero1.IsDead()) || (unitID == hero2.heroID && hero2.IsDead());
	}

	/// <summary>
	/// Tells the top bar the population and its maximum.
	/// </summary>
	public void OnPopulationChanged()
	{
		if (PopulationChanged != null)
			PopulationChanged(Population, MaxPopulation);
	}

	/// <summary>
	/// Gold and stone suffice for the unit's price (the population is checked apart).
	/// </summary>
	public bool CanBuyUnit(int unitID)
	{
		Resource cost;
		if (!ZenvonixConstants.UNIT_COST.TryGetValue(unitID, out cost))
			return false;
		return IsUnitUnlocked(unitID) && Resource.BiggerOrEqualThan(totalResources, cost);
	}

	public bool IsUnitUnlocked(int unitID)
	{
		return unlockedUnits.Contains(unitID);
	}

	/// <summary>
	/// Units 5 to 8 open for UNLOCK_CROWN_REQUIREMENT crowns, once per campaign.
	/// </summary>
	public bool CanUnlockUnit(int unitID)
	{
		int crowns;
		if (!ZenvonixConstants.UNLOCK_CROWN_REQUIREMENT.TryGetValue(unitID, out crowns))
			return false;
		return !IsUnitUnlocked(unitID) && crown >= crowns;
	}

	public void UnlockUnit(int unitID)
	{
		if (!unlockedUnits.Contains(unitID))
			unlockedUnits.Add(unitID);
	}

	public List<int> GetUnlockedUnitID()
	{
		return new List<int>(unlockedUnits);
	}

	/// <summary>
	/// Sends one waiting unit of this kind away.
	/// </summary>
	public void Expel(int unitID)
	{
		if (!CanExpel(unitID))
			return;
		for (int i = freeUnits.Count - 1; i >= 0; i--)
		{
			if (freeUnits[i].ID == unitID)
			{
				freeUnits.RemoveAt(i);
				break;
			}
		}
		OnPopulationChanged();
	}

	/// <summary>
	/// Only waiting units can be sent away, and never a hero.
	/// </summary>
	public bool CanExpel(int unitID)
	{
		if (unitID == hero1.heroID || unitID == hero2.heroID)
			return false;
		return GetFreeUnitCount(unitID) > 0;
	}

	/// <summary>
	/// Units of this kind the ruler has, waiting or in its forts.
	/// </summary>
	public int GetTotalUnitCount(int unitID)
	{
		int count = GetFreeUnitCount(unitID);
		for (int i = 0; i < forts.Count; i++)
		{
			List<Character> units = forts[i].Units;
			for (int j = 0; j < units.Count; j++)
			{
				if (units[j] != null && units[j].ID == unitID)
					count++;
			}
		}
		return count;
	}

	public int GetFreeUnitCount(int unitID)
	{
		int count = 0;
		for (int i = 0; i < freeUnits.Count; i++)
		{
			if (freeUnits[i].ID == unitID)
				count++;
		}
		return count;
	}
	#endregion

	#region Levels
	/// <summary>
	/// Units and skills start at level 1 until upgraded.
	/// </summary>
	public int GetCurrentUnitLevel(int unitID)
	{
		return LevelOf(unitLevels, unitID);
	}

	public int GetCurrentSkill1Level(int unitID)
	{
		return LevelOf(skill1Levels, unitID);
	}

	public int GetCurrentSkill2Level(int unitID)
	{
		return LevelOf(skill2Levels, unitID);
	}

	static int LevelOf(Dictionary<int, int> levels, int unitID)
	{
		int level;
		return levels.TryGetValue(unitID, out level) ? level : 1;
	}

	/// <summary>
	/// A unit's top level is the length of its UNIT_UPGRADE_COST row (index 0 unused, so 5 levels).
	/// </summary>
	public bool IsUnitMaxed(int unitID)
	{
		Resource[] costs;
		if (!ZenvonixConstants.UNIT_UPGRADE_COST.TryGetValue(unitID, out costs))
			return true;
		return GetCurrentUnitLevel(unitID) >= costs.Length;
	}

	public bool IsSkill1Maxed(int unitID)
	{
		return IsSkillMaxed(SkillOf(unitID, true), GetCurrentSkill1Level(unitID));
	}

	public bool IsSkill2Maxed(int unitID)
	{
		return IsSkillMaxed(SkillOf(unitID, false), GetCurrentSkill2Level(unitID));
	}

	static int SkillOf(int unitID, bool first)
	{
		UnitData data;
		if (!ZenvonixData.UnitDictionary.TryGetValue(unitID, out data))
			return 0;
		return first ? data.Skill1 : data.Skill2;
	}

	/// <summary>
	/// A skill's top level is the length of its UNIT_UPGRADE_SKILL_COST row; a unit without the
	/// skill has nothing to raise.
	/// </summary>
	static bool IsSkillMaxed(int skillID, int level)
	{
		Resource[] costs;
		if (skillID <= 0 || !ZenvonixConstants.UNIT_UPGRADE_SKILL_COST.TryGetValue(skillID, out costs))
			return true;
		return level >= costs.Length;
	}

	/// <summary>
	/// Raises the unit's level by one (not past its top) and brings every unit of this kind the
	/// ruler has to the new level.
	/// </summary>
	public void UpgradeUnit(int unitID)
	{
		if (IsUnitMaxed(unitID))
			return;
		unitLevels[unitID] = GetCurrentUnitLevel(unitID) + 1;
		RefreshUnits(unitID);
	}

	public void UpgradeSkill1(int unitID)
	{
		if (IsSkill1Maxed(unitID))
			return;
		skill1Levels[unitID] = GetCurrentSkill1Level(unitID) + 1;
		RefreshUnits(unitID);
	}

	public void UpgradeSkill2(int unitID)
	{
		if (IsSkill2Maxed(unitID))
			return;
		skill2Levels[unitID] = GetCurrentSkill2Level(unitID) + 1;
		RefreshUnits(unitID);
	}

	/// <summary>
	/// Lowers the skill by one; false when it is already at level 1.
	/// </summary>
	public bool DowngradeSkill1(int unitID)
	{
		int level = GetCurrentSkill1Level(unitID);
		if (level <= 1)
			return false;
		skill1Levels[unitID] = level - 1;
		RefreshUnits(unitID);
		return true;
	}

	public bool DowngradeSkill2(int unitID)
	{
		int level = GetCurrentSkill2Level(unitID);
		if (level <= 1)
			return false;
		skill2Levels[unitID] = level - 1;
		RefreshUnits(unitID);
		return true;
	}

	/// <summary>
	/// Rebuilds the ruler's units of this kind, waiting or in its forts, at its current levels.
	/// </summary>
	void RefreshUnits(int unitID)
	{
		for (int i = 0; i < freeUnits.Count; i++)
		{
			if (freeUnits[i].ID == unitID)
				freeUnits[i] = new Character(unitID, this);
		}
		for (int i = 0; i < forts.Count; i++)
		{
			List<Character> units = forts[i].Units;
			for (int j = 0; j < units.Count; j++)
			{
				if (units[j] != null && units[j].ID == unitID)
					forts[i].AssignUnitNoUpdate(new Character(unitID, this), j);
			}
		}
	}
	#endregion

	#region Save
	/// <summary>
	/// The ruler's record, fields joined by '~': id, resources (Resource), crowns, crowns gained,
	/// EP, refill EP, favourite, hero 1 and hero 2 ("heroID;equipID;deathCount;life"), items
	/// ("id|count" joined by "&lt;/it&gt;"), waiting units (Character records joined by
	/// "&lt;/ch&gt;"), unlocked unit ids (','), unit, skill 1 and skill 2 levels and won quests
	/// ("id:value" joined by ','), and the fort index of the seat (-1 for none). The forts
	/// themselves are saved with the world and handed back through SetFortresses.
	/// </summary>
	public override string ToString()
	{
		string itemData = string.Empty;
		foreach (KeyValuePair<int, int> kvp in items)
		{
			if (itemData.Length > 0)
				itemData += Tag.ItemSeparator[0];
			itemData += kvp.Key + Tag.ItemKeyValueSeparator[0] + kvp.Value;
		}

		string unitData = string.Empty;
		for (int i = 0; i < freeUnits.Count; i++)
		{
			if (i > 0)
				unitData += Tag.CharacterSeparator[0];
			unitData += freeUnits[i].ToString();
		}

		WorldController world = WorldController.Instance;
		int seat = capital != null && world != null ? world.GetFortressIndex(capital) : capitalIndex;

		string[] fields = {
			rulerID.ToString(),
			totalResources.ToString(),
			crown.ToString(),
			accumulatedCrown.ToString(),
			ep.ToString(),
			maxEP.ToString(),
			favorite.ToString(),
			HeroToString(hero1),
			HeroToString(hero2),
			itemData,
			unitData,
			string.Join(ListSeparator.ToString(), unlockedUnits.ConvertAll(id => id.ToString()).ToArray()),
			TableToString(unitLevels),
			TableToString(skill1Levels),
			TableToString(skill2Levels),
			TableToString(completedQuests),
			seat.ToString()
		};
		return string.Join(FieldSeparator.ToString(), fields);
	}

	public static Ruler Parse(string data)
	{
		string[] fields = data.Split(FieldSeparator);
		Ruler ruler = new Ruler();
		ruler.rulerID = int.Parse(fields[0]);
		ruler.totalResources = Resource.Parse(fields[1]);
		ruler.crown = int.Parse(fields[2]);
		ruler.accumulatedCrown = int.Parse(fields[3]);
		ruler.ep = int.Parse(fields[4]);
		ruler.maxEP = int.Parse(fields[5]);
		ruler.favorite = int.Parse(fields[6]);
		ruler.hero1 = HeroParse(fields[7]);
		ruler.hero2 = HeroParse(fields[8]);

		ruler.items = new Dictionary<int, int>();
		if (fields[9] != string.Empty)
		{
			string[] itemData = fields[9].Split(Tag.ItemSeparator, System.StringSplitOptions.None);
			for (int i = 0; i < itemData.Length; i++)
			{
				string[] kv = itemData[i].Split(Tag.ItemKeyValueSeparator, System.StringSplitOptions.None);
				ruler.items[int.Parse(kv[0])] = int.Parse(kv[1]);
			}
		}

		ruler.freeUnits = new List<Character>();
		string[] unitData = fields[10].Split(Tag.CharacterSeparator, System.StringSplitOptions.None);
		for (int i = 0; i < unitData.Length; i++)
		{
			Character unit = Character.Parse(unitData[i]);
			if (unit != null)
				ruler.freeUnits.Add(unit);
		}

		ruler.unlockedUnits = new List<int>();
		if (fields[11] != string.Empty)
		{
			string[] ids = fields[11].Split(ListSeparator);
			for (int i = 0; i < ids.Length; i++)
				ruler.unlockedUnits.Add(int.Parse(ids[i]));
		}

		ruler.unitLevels = TableParse(fields[12]);
		ruler.skill1Levels = TableParse(fields[13]);
		ruler.skill2Levels = TableParse(fields[14]);
		ruler.completedQuests = TableParse(fields[15]);
		ruler.capitalIndex = int.Parse(fields[16]);
		return ruler;
	}

	static string HeroToString(HeroPair hero)
	{
		return hero.heroID.ToString() + HeroSeparator + hero.equipID + HeroSeparator + hero.deathCount + HeroSeparator + hero.life;
	}

	static HeroPair HeroParse(string data)
	{
		string[] parts = data.Split(HeroSeparator);
		HeroPair hero = new HeroPair(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
		hero.life = int.Parse(parts[3]);
		return hero;
	}

	static string TableToString(Dictionary<int, int> table)
	{
		string data = string.Empty;
		foreach (KeyValuePair<int, int> kvp in table)
		{
			if (data.Length > 0)
				data += ListSeparator;
			data += kvp.Key.ToString() + KeyValueSeparator + kvp.Value;
		}
		return data;
	}

	static Dictionary<int, int> TableParse(string data)
	{
		Dictionary<int, int> table = new Dictionary<int, int>();
		if (data == string.Empty)
			return table;
		string[] entries = data.Split(ListSeparator);
		for (int i = 0; i < entries.Length; i++)
		{
			string[] kv = entries[i].Split(KeyValueSeparator);
			table[int.Parse(kv[0])] = int.Parse(kv[1]);
		}
		return table;
	}
	#endregion
}
