using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The permanent stat boosts bought in the main menu. Each stat goes from level 0 to MAX_LEVEL;
/// every level adds the stat's step to the rank bonus. The first levels cost emerald, the last
/// ones sapphire.
/// </summary>
public class UpgradeBonus
{
	public enum STATS
	{
		HP,
		DMG,
		EVA,
		ACC
	}

	private const int MAX_LEVEL = 5;

	/// <summary>
	/// What one level adds: HP and DMG in points, EVA and ACC in percent.
	/// </summary>
	private static readonly Dictionary<STATS, float> BONUS_PER_LEVEL = new Dictionary<STATS, float>
	{
		{STATS.HP, 10f},
		{STATS.DMG, 2f},
		{STATS.EVA, 1f},
		{STATS.ACC, 1f},
	};

	/// <summary>
	/// Indexed by the level bought, 1 to MAX_LEVEL; index 0 is never bought. A level costs either
	/// emerald or sapphire: 0 in one table means it is paid from the other.
	/// </summary>
	private static readonly int[] EMERALD_COST = { 0, 100, 250, 500, 0, 0 };
	private static readonly int[] SAPPHIRE_COST = { 0, 0, 0, 0, 30, 60 };

	/// <summary>
	/// False once the stat is at MAX_LEVEL.
	/// </summary>
	public static bool CanUpgrade(STATS stat, int currentLevel)
	{
		return currentLevel < MAX_LEVEL;
	}

	/// <summary>
	/// The bonus at a level, kept within 0 and MAX_LEVEL: HP at level 3 gives 30.
	/// </summary>
	public static float GetBonus(STATS stat, int level)
	{
		return System.Math.Max(0, System.Math.Min(level, MAX_LEVEL)) * BONUS_PER_LEVEL[stat];
	}

	/// <summary>
	/// The bonus at the level the player has bought.
	/// </summary>
	public static float GetCurrentBonus(STATS stat)
	{
		return GetBonus(stat, Data.GetUpgradeBonusLevel(stat));
	}

	/// <summary>
	/// The emerald price of buying the level; 0 when the level is paid in sapphire or does not
	/// exist.
	/// </summary>
	public static int GetEmeraldCost(STATS stat, int level)
	{
		return (level > 0 && level <= MAX_LEVEL) ? EMERALD_COST[level] : 0;
	}

	/// <summary>
	/// The sapphire price of buying the level; 0 when the level is paid in emerald or does not
	/// exist.
	/// </summary>
	public static int GetSapphireCost(STATS stat, int level)
	{
		return (level > 0 && level <= MAX_LEVEL) ? SAPPHIRE_COST[level] : 0;
	}
}
