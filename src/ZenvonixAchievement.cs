using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's achievements. Each one keeps its progress and its claimed flag under its own key,
/// made from a prefix and the achievement's number.
/// </summary>
public static class ZenvonixAchievement
{
	/// <summary>
	/// The numbers make the save keys, so they are fixed: a new achievement takes the next number.
	/// </summary>
	public enum Achievement
	{
		OxSlayer			= 0,
		MantisSlayer		= 1,
		DrakeSlayer			= 2,
		ValkSlayer			= 3,
		DungeonConqueror	= 4,
		DungeonDominator	= 5,
		Mastery1			= 6,
		Mastery2			= 7,
	}

	private const string DATA_PROGRESS	= "achpro";
	private const string DATA_CLAIMED	= "achclm";

	private static string ProgressKey(Achievement achievement)
	{
		return DATA_PROGRESS + (int)achievement;
	}

	private static string ClaimedKey(Achievement achievement)
	{
		return DATA_CLAIMED + (int)achievement;
	}

	/// <summary>
	/// Wipes the progress and the claimed flag of every achievement, for a new game.
	/// </summary>
	public static void DeleteAchievements()
	{
		foreach (Achievement achievement in System.Enum.GetValues(typeof(Achievement)))
		{
			ObscuredPrefs.DeleteKey(ProgressKey(achievement));
			ObscuredPrefs.DeleteKey(ClaimedKey(achievement));
		}
		ObscuredPrefs.Save();
	}
}
