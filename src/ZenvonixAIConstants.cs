using System.Collections.Generic;

/// <summary>
/// Tables the computer players read: the world AI (ZenvonixAI) and the battle AI's skill scoring.
/// </summary>
public class ZenvonixAIConstants
{
	/// <summary>
	/// The computer rulers' favourite armies, one picked at random per ruler when a campaign starts
	/// (Ruler.SetFavorite takes the index). Each entry lists unit ids in the order the ruler hires,
	/// unlocks and upgrades them: the first two are the starting units 1 to 4, the last two the
	/// crown-unlocked units 5 to 8 of the same make-up. Saved campaigns keep the index, so entries
	/// are only ever appended.
	/// </summary>
	public static readonly List<int[]> FAVORITES = new List<int[]>
	{
		new int[]{1, 2, 5, 6},		// knights and archers, then brawlers and harpoons
		new int[]{4, 3, 8, 7},		// thieves and mages, then assassins and spellblades
		new int[]{1, 3, 5, 7},		// knights and mages, then brawlers and spellblades
		new int[]{4, 2, 8, 6},		// thieves and archers, then assassins and harpoons
	};

	/// <summary>
	/// Units with a skill that restores allies' health: the mage (Heal) and Talenandt (Restoration,
	/// Cardinal Blessing). The battle AI prefers silencing them.
	/// </summary>
	public static readonly List<int> UNIT_HAS_HEALING = new List<int>{3, 15};

	/// <summary>
	/// How much stronger than the defenders an attacking group must be, by the estimate of
	/// ZenvonixAI, before a computer ruler marches.
	/// </summary>
	public const float ATTACK_POWER_MARGIN = 1.25f;

	/// <summary>
	/// Resources a computer ruler keeps back when it hires and upgrades, so it can still pay for
	/// what the next turn brings.
	/// </summary>
	public static readonly Resource RESERVE = new Resource(60, 60);

	/// <summary>
	/// Units a computer ruler hires for each fort it holds (besides one march's worth).
	/// </summary>
	public const int UNITS_PER_FORT = 4;

	/// <summary>
	/// Rounds after which a simulated battle is called: the defenders hold the fort and the
	/// attackers who still stand retreat.
	/// </summary>
	public const int SIMULATION_MAX_ROUNDS = 60;
}
