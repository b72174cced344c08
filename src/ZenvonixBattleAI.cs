using System.Collections.Generic;

/// <summary>
/// Plays one side of a battle. Positions 0 to 3 of each side are on the field (0 and 1 in front,
/// 2 and 3 behind them) and 4 and 5 are the reserve; a lane is a slot and the slots two and four
/// places behind it. UseItem may heal or cure one of its units first; Act then picks one action:
/// a kill by skill or attack, else moving an endangered unit out of reach, else a skill whose
/// SkillAIScore is below neutral and better than the best attack, else the best attack, else
/// nothing (null), which lets the side regain AP.
/// </summary>
public class ZenvonixBattleAI
{
	private BattlePosition[] ownPositions;
	private BattlePosition[] opponentPositions;
	// The AI has no inventory of its own; it may use as many items per battle as the player.
	private int itemUsage;

	public ZenvonixBattleAI(BattlePosition[] ownPositions, BattlePosition[] opponentPositions)
	{
		this.ownPositions = ownPositions;
		this.opponentPositions = opponentPositions;
		itemUsage = ZenvonixConstants.ITEM_USAGE_MAX_SKIRMISH;
	}

	/// <summary>
	/// Scores every single-target item with ItemAIScore against the units on the field and returns
	/// the best target with its item, or a null Key when no item scores above 0 or the item
	/// allowance is used up. Items aimed at a side or a row are never picked, because the item
	/// resolver would apply them to the player's side.
	/// </summary>
	public KeyValuePair<InGameCharacter, ItemData> UseItem()
	{
		KeyValuePair<InGameCharacter, ItemData> none = new KeyValuePair<InGameCharacter, ItemData>();
		if (itemUsage <= 0)
		{
			return none;
		}
		List<InGameCharacter> allies = GetFieldUnits(ownPositions);
		List<InGameCharacter> enemies = GetFieldUnits(opponentPositions);
		if (allies.Count == 0 || enemies.Count == 0)
		{
			return none;
		}
		float bestScore = 0;
		InGameCharacter bestTarget = null;
		ItemData bestItem = new ItemData();
		foreach (ItemData item in ZenvonixData.ItemDictionary.Values)
		{
			if (item.Effect == null || item.Effect.Length == 0)
			{
				continue;
			}
			int target = item.Effect[0].Target;
			if (target != ZenvonixConstants.TARGET_SELF && target != ZenvonixConstants.TARGET_ENEMY && target != ZenvonixConstants.TARGET_ALLY)
			{
				continue;
			}
			KeyValuePair<InGameCharacter, float> score = ItemAIScore.CalculateScore(item, allies, enemies);
			if (score.Key != null && score.Value > bestScore)
			{
				bestScore = score.Value;
				bestTarget = score.Key;
				bestItem = item;
			}
		}
		if (bestTarget == null)
		{
			return none;
		}
		itemUsage--;
		return new KeyValuePair<InGameCharacter, ItemData>(bestTarget, bestItem);
	}

	/// <summary>
	/// Chooses and carries out this turn's action; null means no unit can do anything worthwhile.
	/// Scores are those of SkillAIScore: 0 is a kill or best use, 1 neutral. An attack scores the
	/// target's health fraction left after the estimated hit.
	/// </summary>
	public ZenvonixBattleAIResult Act()
	{
		List<InGameCharacter> units = GetFieldUnits(ownPositions);

		float bestSkillScore = float.MaxValue;
		InGameCharacter skillUser = null;
		InGameCharacter skillTarget = null;
		int skillIndex = 0;
		int skillReach = 0;

		float bestAttackScore = float.MaxValue;
		InGameCharacter attacker = null;
		InGameCharacter attackTarget = null;

		for (int i = 0; i < units.Count; i++)
		{
			InGameCharacter unit = units[i];
			for (int index = 0; index < 2; index++)
			{
				InGameCharacter target;
				int reach;
				float score = ScoreSkill(unit, index, out target, out reach);
				if (target != null && score < bestSkillScore)
				{
					bestSkillScore = score;
					skillUser = unit;
					skillTarget = target;
					skillIndex = index;
					skillReach = reach;
				}
			}
			if (unit.CanAttack())
			{
				List<InGameCharacter> targets = unit.GetValidAttackTarget();
				for (int t = 0; targets != null && t < targets.Count; t++)
				{
					InGameCharacter target = targets[t];
					if (target == null || !target.IsExist || target.IsDead)
					{
						continue;
					}
					float score = ScoreAttack(unit, target);
					// On a tie a hero is the better target.
					bool better = score < bestAttackScore ||
						(score == bestAttackScore && target.BaseChar.IsHero && !attackTarget.BaseChar.IsHero);
					if (better)
					{
						bestAttackScore = score;
						attacker = unit;
						attackTarget = target;
					}
				}
			}
		}

		bool canKill = (skillUser != null && bestSkillScore <= 0) || (attacker != null && bestAttackScore <= 0);
		if (!canKill && Communicator.AICanOrganize)
		{
			OrganizeResult organize = Organize();
			if (organize != null)
			{
				ZenvonixBattleAIResult result = new ZenvonixBattleAIResult();
				result.organizeResult = organize;
				return result;
			}
		}

		// A skill costs AP, so it is used only when it beats the attack (on a tie only when it
		// reaches more than one unit), or below neutral when no attack is possible.
		bool skillBeatsAttack = attacker == null || bestSkillScore < bestAttackScore ||
			(bestSkillScore == bestAttackScore && skillReach > 1);
		if (skillUser != null && bestSkillScore < 1 && skillBeatsAttack)
		{
			SkillResult skillResult = skillUser.UseSkill(skillTarget, skillIndex);
			if (skillResult != null)
			{
				ZenvonixBattleAIResult result = new ZenvonixBattleAIResult();
				result.skillResult = skillResult;
				return result;
			}
		}

		if (attacker != null)
		{
			AttackResult attackResult = attacker.Attack(attackTarget);
			if (attackResult != null)
			{
				ZenvonixBattleAIResult result = new ZenvonixBattleAIResult();
				result.attackResult = attackResult;
				return result;
			}
		}

		return null;
	}

	/// <summary>
	/// Living units in the field slots 0 to 3 of one side, in slot order.
	/// </summary>
	private List<InGameCharacter> GetFieldUnits(BattlePosition[] positions)
	{
		List<InGameCharacter> result = new List<InGameCharacter>();
		for (int i = 0; i < positions.Length && i < 4; i++)
		{
			InGameCharacter character = positions[i].Character;
			if (character != null && character.IsExist && !character.IsDead && character.Range != ZenvonixConstants.RANGE_RESERVE)
			{
				result.Add(character);
			}
		}
		return result;
	}

	/// <summary>
	/// The best SkillAIScore of one skill slot over the targets a player could pick for it (the
	/// same lists InGameInputController.UpdateValidTargets offers), with the chosen target and how
	/// many units it reaches from there; the target is null when the skill cannot be used now.
	/// </summary>
	private float ScoreSkill(InGameCharacter user, int index, out InGameCharacter bestTarget, out int reach)
	{
		bestTarget = null;
		reach = 0;
		int skillID = index == 0 ? user.Skill1 : user.Skill2;
		if (skillID <= 0 || !user.CanUseSkill(skillID))
		{
			return 1.0f;
		}
		SkillData skill = ZenvonixData.SkillDictionary[skillID];
		if (skill.Effects == null || skill.Effects.Length == 0)
		{
			return 1.0f;
		}
		// Units hold 1-based skill levels; the scorers read the 0-based effect table.
		int level = (index == 0 ? user.Skill1Level : user.Skill2Level) - 1;
		if (level < 0)
		{
			level = 0;
		}
		else if (level >= skill.Effects.Length)
		{
			level = skill.Effects.Length - 1;
		}
		int targetCode = skill.Effects[level][0].Target;

		List<InGameCharacter> candidates = new List<InGameCharacter>();
		switch (targetCode)
		{
			case ZenvonixConstants.TARGET_SELF:
				candidates.Add(user);
				break;
			case ZenvonixConstants.TARGET_ALLIES:
			case ZenvonixConstants.TARGET_ALLY:
				candidates = GetFieldUnits(ownPositions);
				break;
			case ZenvonixConstants.TARGET_ENEMY:
			case ZenvonixConstants.TARGET_ENEMIES:
			case ZenvonixConstants.TARGET_ENEMYROW:
			case ZenvonixConstants.TARGET_ENEMIES_RANDOM3:
			case ZenvonixConstants.TARGET_ENEMYCOLUMN:
				List<InGameCharacter> opponents = GetFieldUnits(opponentPositions);
				for (int i = 0; i < opponents.Count; i++)
				{
					// A melee user reaches only the front slots.
					if (user.IsMelee && opponents[i].Range != ZenvonixConstants.RANGE_FRONT)
					{
						continue;
					}
					candidates.Add(opponents[i]);
				}
				break;
		}

		// The side-wide and random patterns hit the same units whichever target is picked, so
		// they are scored once; scoring them per target would also draw the random scorers again.
		if (candidates.Count > 1 && (targetCode == ZenvonixConstants.TARGET_ALLIES || targetCode == ZenvonixConstants.TARGET_ENEMIES || targetCode == ZenvonixConstants.TARGET_ENEMIES_RANDOM3))
		{
			candidates.RemoveRange(1, candidates.Count - 1);
		}

		float bestScore = float.MaxValue;
		for (int i = 0; i < candidates.Count; i++)
		{
			List<InGameCharacter> affected = GetAffectedTargets(user, targetCode, candidates[i]);
			if (affected.Count == 0)
			{
				continue;
			}
			float score = SkillAIScore.CalculateSkillScore(user, skill, level, candidates[i], affected);
			if (score < bestScore)
			{
				bestScore = score;
				bestTarget = candidates[i];
				reach = affected.Count;
			}
		}
		return bestScore;
	}

	/// <summary>
	/// The living units a skill with this target code would reach from the selected target, as
	/// SkillResolver picks them from the user's Allies and Enemies.
	/// </summary>
	private List<InGameCharacter> GetAffectedTargets(InGameCharacter user, int targetCode, InGameCharacter selected)
	{
		List<InGameCharacter> result = new List<InGameCharacter>();
		InGameCharacter[] enemies = user.Enemies;
		int selectedIndex = System.Array.IndexOf(enemies, selected);
		switch (targetCode)
		{
			case ZenvonixConstants.TARGET_SELF:
			case ZenvonixConstants.TARGET_ENEMY:
			case ZenvonixConstants.TARGET_ALLY:
				result.Add(selected);
				break;
			case ZenvonixConstants.TARGET_ALLIES:
			case ZenvonixConstants.TARGET_ENEMIES:
			case ZenvonixConstants.TARGET_ENEMIES_RANDOM3:
				InGameCharacter[] side = targetCode == ZenvonixConstants.TARGET_ALLIES ? user.Allies : enemies;
				for (int i = 0; i < side.Length; i++)
				{
					if (side[i] != null && side[i].IsExist && !side[i].IsDead && side[i].Range != ZenvonixConstants.RANGE_RESERVE)
					{
						result.Add(side[i]);
					}
				}
				break;
			case ZenvonixConstants.TARGET_ENEMYROW:
				// A lane: slots 0 and 2, or 1 and 3.
				int lane = selectedIndex % 2 == 0 ? 0 : 1;
				AddIfAlive(result, enemies, lane);
				AddIfAlive(result, enemies, lane + 2);
				break;
			case ZenvonixConstants.TARGET_ENEMYCOLUMN:
				// A line: slots 0 and 1, or 2 and 3.
				int line = selectedIndex < 2 ? 0 : 2;
				AddIfAlive(result, enemies, line);
				AddIfAlive(result, enemies, line + 1);
				break;
		}
		return result;
	}

	private void AddIfAlive(List<InGameCharacter> list, InGameCharacter[] units, int index)
	{
		if (index >= 0 && index < units.Length && units[index] != null && units[index].IsExist && !units[index].IsDead)
		{
			list.Add(units[index]);
		}
	}

	/// <summary>
	/// The target's health fraction left after a plain hit (100% of TotalDamage, plus 15 for
	/// poison as the skill scorers count it), 0 when the hit would kill.
	/// </summary>
	private float ScoreAttack(InGameCharacter attacker, InGameCharacter target)
	{
		int dmg = DamageCalculator.CalculateDamage(attacker.TotalDamage, 100f, target.IsDefending,
			ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], target.GetShield());
		if (target.IsPoisoned)
		{
			dmg += ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN;
		}
		float remainHp = target.Health - dmg;
		if (remainHp < 0)
		{
			remainHp = 0;
		}
		return remainHp / target.MaxHealth;
	}

	/// <summary>
	/// The strongest plain hit a living opponent on the field could deal to this unit if it stood
	/// at the given range: melee opponents reach only range 0, and nothing reaches the reserve.
	/// </summary>
	private int GetThreat(InGameCharacter unit, int range)
	{
		if (range == ZenvonixConstants.RANGE_RESERVE)
		{
			return 0;
		}
		int threat = 0;
		List<InGameCharacter> opponents = GetFieldUnits(opponentPositions);
		for (int i = 0; i < opponents.Count; i++)
		{
			if (opponents[i].IsMelee && range != ZenvonixConstants.RANGE_FRONT)
			{
				continue;
			}
			int dmg = DamageCalculator.CalculateDamage(opponents[i].TotalDamage, 100f, unit.IsDefending,
				ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], unit.GetShield());
			if (dmg > threat)
			{
				threat = dmg;
			}
		}
		if (unit.IsPoisoned)
		{
			threat += ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN;
		}
		return threat;
	}

	/// <summary>
	/// Swaps one field unit that a single hit could kill with a healthier living unit of its lane
	/// behind it, when the swap puts the endangered unit out of that hit's reach and the other unit
	/// can take it. Heroes are saved first, the weakest first. Returns null when no such swap
	/// exists. The positions are set here; the caller reorders its arrays and plays the moves.
	/// </summary>
	private OrganizeResult Organize()
	{
		List<InGameCharacter> endangered = new List<InGameCharacter>();
		List<InGameCharacter> field = GetFieldUnits(ownPositions);
		for (int i = 0; i < field.Count; i++)
		{
			if (field[i].Health <= GetThreat(field[i], field[i].Range))
			{
				endangered.Add(field[i]);
			}
		}
		// Non-heroes first, each group by falling health, so the last is the weakest hero.
		endangered.Sort(new IngameCharacterHeroComparer());

		for (int e = endangered.Count - 1; e >= 0; e--)
		{
			InGameCharacter unit = endangered[e];
			int slot = System.Array.IndexOf(ownPositions, unit.Position);
			if (slot < 0)
			{
				continue;
			}

			List<InGameCharacter> replacements = new List<InGameCharacter>();
			for (int j = slot + 2; j < ownPositions.Length; j += 2)
			{
				InGameCharacter other = ownPositions[j].Character;
				if (other == null || !other.IsExist || other.IsDead)
				{
					continue;
				}
				if (other.Health <= unit.Health)
				{
					continue;
				}
				if (other.Health <= GetThreat(other, unit.Range) || unit.Health <= GetThreat(unit, other.Range))
				{
					continue;
				}
				replacements.Add(other);
			}
			if (replacements.Count == 0)
			{
				continue;
			}
			// The healthiest replacement steps in.
			replacements.Sort(new IngameCharacterHealthComparer());
			InGameCharacter replacement = replacements[0];

			BattlePosition unitPosition = unit.Position;
			BattlePosition replacementPosition = replacement.Position;
			unit.Position = replacementPosition;
			replacement.Position = unitPosition;

			return new OrganizeResult(new InGameCharacter[] {unit, replacement},
				new BattlePosition[] {replacementPosition, unitPosition});
		}
		return null;
	}
}
