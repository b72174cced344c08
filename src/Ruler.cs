using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A ruler of the campaign map: the player or a computer opponent.
/// </summary>
public class Ruler
{
	private Dictionary<int, int> unitLevels = new Dictionary<int, int>();
	private Dictionary<int, int> skill1Levels = new Dictionary<int, int>();
	private Dictionary<int, int> skill2Levels = new Dictionary<int, int>();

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
}
