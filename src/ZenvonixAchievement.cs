using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's achievements. Each one keeps its progress and its claimed flag under its own key,
/// made from a prefix and the achievement's number. An achievement is completed once its progress
/// reaches its complete count, and its reward can then be claimed once.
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

	/// <summary>
	/// Raised whenever a progress or a claimed flag changes.
	/// </summary>
	public static event System.Action Changed;

	public static readonly Dictionary<Achievement, string> AchievementIcon = new Dictionary<Achievement, string>
	{
		{Achievement.OxSlayer,			"AchievementOxSlayer"},
		{Achievement.MantisSlayer,		"AchievementMantisSlayer"},
		{Achievement.DrakeSlayer,		"AchievementDrakeSlayer"},
		{Achievement.ValkSlayer,		"AchievementValkSlayer"},
		{Achievement.DungeonConqueror,	"AchievementDungeonConqueror"},
		{Achievement.DungeonDominator,	"AchievementDungeonDominator"},
		{Achievement.Mastery1,			"AchievementMastery1"},
		{Achievement.Mastery2,			"AchievementMastery2"},
	};

	public static readonly Dictionary<Achievement, string> AchievementName = new Dictionary<Achievement, string>
	{
		{Achievement.OxSlayer,			"ox slayer"},
		{Achievement.MantisSlayer,		"mantis slayer"},
		{Achievement.DrakeSlayer,		"drake slayer"},
		{Achievement.ValkSlayer,		"valkyrie slayer"},
		{Achievement.DungeonConqueror,	"dungeon conqueror"},
		{Achievement.DungeonDominator,	"dungeon dominator"},
		{Achievement.Mastery1,			"mastery I"},
		{Achievement.Mastery2,			"mastery II"},
	};

	/// <summary>
	/// The progress that completes each achievement. The slayers count the dungeon boss waves won
	/// against that boss (InGameInputController), the dungeon ones the best wave reached
	/// (DungeonGameOverController), the masteries the rank reached (RankInfoController).
	/// </summary>
	private static readonly Dictionary<Achievement, int> CompleteCount = new Dictionary<Achievement, int>
	{
		{Achievement.OxSlayer,			1},
		{Achievement.MantisSlayer,		1},
		{Achievement.DrakeSlayer,		1},
		{Achievement.ValkSlayer,		1},
		{Achievement.DungeonConqueror,	10},
		{Achievement.DungeonDominator,	25},
		{Achievement.Mastery1,			5},
		{Achievement.Mastery2,			10},
	};

	public static readonly Dictionary<Achievement, string> AchievementDescription = new Dictionary<Achievement, string>
	{
		{Achievement.OxSlayer,			"Defeat the Giga Goat in the Dungeon."},
		{Achievement.MantisSlayer,		"Defeat the King Mantis in the Dungeon."},
		{Achievement.DrakeSlayer,		"Defeat the Fallen Dragon in the Dungeon."},
		{Achievement.ValkSlayer,		"Defeat the Dark Valkyrie in the Dungeon."},
		{Achievement.DungeonConqueror,	"Reach wave " + CompleteCount[Achievement.DungeonConqueror] + " in the Dungeon."},
		{Achievement.DungeonDominator,	"Reach wave " + CompleteCount[Achievement.DungeonDominator] + " in the Dungeon."},
		{Achievement.Mastery1,			"Reach rank " + CompleteCount[Achievement.Mastery1] + "."},
		{Achievement.Mastery2,			"Reach rank " + CompleteCount[Achievement.Mastery2] + "."},
	};

	/// <summary>
	/// Key true pays emerald, false sapphire; Value is the amount. The harder achievements pay
	/// sapphire.
	/// </summary>
	public static readonly Dictionary<Achievement, KeyValuePair<bool, int>> Rewards = new Dictionary<Achievement, KeyValuePair<bool, int>>
	{
		{Achievement.OxSlayer,			new KeyValuePair<bool, int>(true, 50)},
		{Achievement.MantisSlayer,		new KeyValuePair<bool, int>(true, 50)},
		{Achievement.DrakeSlayer,		new KeyValuePair<bool, int>(true, 50)},
		{Achievement.ValkSlayer,		new KeyValuePair<bool, int>(true, 50)},
		{Achievement.DungeonConqueror,	new KeyValuePair<bool, int>(true, 100)},
		{Achievement.DungeonDominator,	new KeyValuePair<bool, int>(false, 20)},
		{Achievement.Mastery1,			new KeyValuePair<bool, int>(true, 100)},
		{Achievement.Mastery2,			new KeyValuePair<bool, int>(false, 30)},
	};

	private static string ProgressKey(Achievement achievement)
	{
		return DATA_PROGRESS + (int)achievement;
	}

	private static string ClaimedKey(Achievement achievement)
	{
		return DATA_CLAIMED + (int)achievement;
	}

	/// <summary>
	/// The progress so far, at most the complete count.
	/// </summary>
	public static int GetProgress(Achievement achievement)
	{
		return System.Math.Min(ObscuredPrefs.GetInt(ProgressKey(achievement), 0), GetCompleteCount(achievement));
	}

	public static int GetCompleteCount(Achievement achievement)
	{
		return CompleteCount[achievement];
	}

	public static bool IsCompleted(Achievement achievement)
	{
		return GetProgress(achievement) >= GetCompleteCount(achievement);
	}

	public static bool IsClaimed(Achievement achievement)
	{
		return ObscuredPrefs.GetBool(ClaimedKey(achievement), false);
	}

	/// <summary>
	/// Marks a completed achievement claimed and returns its reward. An achievement not completed
	/// or already claimed pays nothing: the reward comes back with Value 0.
	/// </summary>
	public static KeyValuePair<bool, int> Claim(Achievement achievement)
	{
		KeyValuePair<bool, int> reward = Rewards[achievement];
		if (!IsCompleted(achievement) || IsClaimed(achievement))
		{
			return new KeyValuePair<bool, int>(reward.Key, 0);
		}

		ObscuredPrefs.SetBool(ClaimedKey(achievement), true);
		ObscuredPrefs.Save();
		ThrowChanged();
		return reward;
	}

	/// <summary>
	/// Counts one more time done, for the achievements that count events (the slayers).
	/// </summary>
	public static void Report(Achievement achievement)
	{
		SetProgress(achievement, ObscuredPrefs.GetInt(ProgressKey(achievement), 0) + 1);
	}

	/// <summary>
	/// Records a value reached (a wave, a rank); the progress keeps the highest value reported.
	/// </summary>
	public static void Report(Achievement achievement, int value)
	{
		if (value > ObscuredPrefs.GetInt(ProgressKey(achievement), 0))
		{
			SetProgress(achievement, value);
		}
	}

	private static void SetProgress(Achievement achievement, int value)
	{
		ObscuredPrefs.SetInt(ProgressKey(achievement), value);
		ObscuredPrefs.Save();
		ThrowChanged();
	}

	private static void ThrowChanged()
	{
		if (Changed != null)
		{
			Changed();
		}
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
