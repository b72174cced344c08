using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The save layer: every saved value goes through here to ObscuredPrefs, under the
/// ZenvonixConstants DATA_* keys. Each write is saved at once, so a value survives the app being
/// killed right after it.
/// </summary>
public static class Data
{
	/// <summary>
	/// Game progress, wiped by DeleteData. Not listed, and so kept across a new game: the sound
	/// setting, the no-ads purchase, the rate-us and Facebook-like answers and the first two promos,
	/// which belong to the device and to paid purchases rather than to one game.
	/// </summary>
	private static List<string> ProgressKeys()
	{
		List<string> keys = new List<string>
		{
			ZenvonixConstants.DATA_TACTICS_QUEST,
			ZenvonixConstants.DATA_TACTICS_SCOUT,
			ZenvonixConstants.DATA_TACTICS_RIOT,
			ZenvonixConstants.DATA_TACTICS_ASSASSIN,
			ZenvonixConstants.DATA_NEW_FUSION,
			ZenvonixConstants.DATA_LEVELUP_BONUS,
			ZenvonixConstants.DATA_PROMO_3,
			ZenvonixConstants.DATA_EQUIPMENTS,
			ZenvonixConstants.DATA_EMERALD,
			ZenvonixConstants.DATA_SAPPHIRE,
			ZenvonixConstants.DATA_EXP,
			ZenvonixConstants.DATA_MEDAL,
			ZenvonixConstants.DATA_AP,
			ZenvonixConstants.DATA_CAMPAIGN,
			ZenvonixConstants.DATA_CAMPAIGN_REWARD,
			ZenvonixConstants.DATA_BATTLE_REWARD_ATTACKER,
			ZenvonixConstants.DATA_BATTLE_REWARD_DEFENDER,
			ZenvonixConstants.DATA_LAST_STAGE,
			ZenvonixConstants.DATA_WEATHER,
			ZenvonixConstants.DATA_BATTLE_RESULT,
			ZenvonixConstants.DATA_LAST_SCENE,
			ZenvonixConstants.DATA_HERO1,
			ZenvonixConstants.DATA_HERO2,
			ZenvonixConstants.DATA_EQUIP1,
			ZenvonixConstants.DATA_EQUIP2,
			ZenvonixConstants.DATA_SECRET,
			ZenvonixConstants.DATA_COMMUNICATOR,
			ZenvonixConstants.DATA_DUNGEON_BEST,
			ZenvonixConstants.DATA_PVP_UNLOCK,
			ZenvonixConstants.DATA_LAST_UNLOCKED_MAP,
			ZenvonixConstants.DATA_TUTORIAL,
			ZenvonixConstants.DATA_TUTORIAL_FINISHED,
			ZenvonixConstants.DATA_LEPRECHAUN,
			ZenvonixConstants.DATA_LEPRECHAUN_INFO,
			ZenvonixConstants.DATA_TUTORIAL_LEVELUP,
			ZenvonixConstants.DATA_DUNGEON_INFO,
			ZenvonixConstants.DATA_DUNGEON_UNLOCKED_INFO,
			ZenvonixConstants.DATA_STRONGHOLD,
			ZenvonixConstants.DATA_DUELIST,
			ZenvonixConstants.DATA_REWARD_DUNGEON,
			ZenvonixConstants.DATA_REWARD_PVP,
			ZenvonixConstants.DATA_REFRESH_TICKET,
			ZenvonixConstants.DATA_TIME,
			ZenvonixConstants.DATA_RIVAL_POWER,
			ZenvonixConstants.DATA_PVP_RESULT,
			ZenvonixConstants.DATA_PVP_TEAM,
		};
		keys.AddRange(ZenvonixConstants.DATA_UPGRADE_BONUS.Values);
		keys.AddRange(ZenvonixConstants.DATA_HERO.Values);
		keys.AddRange(ZenvonixConstants.DATA_UNLOCKED_UNIT.Values);
		keys.AddRange(ZenvonixConstants.DATA_STAGE_COUNT.Values);
		keys.AddRange(ZenvonixConstants.DATA_POPUP_STAGE.Values);
		return keys;
	}

	#region game
	/// <summary>
	/// True when a save holds everything PlayerController.Load reads, that is after SetDefault.
	/// </summary>
	public static bool CanLoad()
	{
		return ObscuredPrefs.HasKey(ZenvonixConstants.DATA_EMERALD)
			&& ObscuredPrefs.HasKey(ZenvonixConstants.DATA_SAPPHIRE)
			&& ObscuredPrefs.HasKey(ZenvonixConstants.DATA_EQUIPMENTS);
	}

	/// <summary>
	/// Wipes the game progress (see ProgressKeys). Achievements are wiped apart, by
	/// ZenvonixAchievement.DeleteAchievements.
	/// </summary>
	public static void DeleteData()
	{
		foreach (string key in ProgressKeys())
		{
			ObscuredPrefs.DeleteKey(key);
		}
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// The starting save: no emerald, no sapphire, no equipment. The starting grant is added on
	/// top by the caller (SplashMenuController).
	/// </summary>
	public static void SetDefault()
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_EMERALD, 0);
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_SAPPHIRE, 0);
		ObscuredPrefs.SetString(ZenvonixConstants.DATA_EQUIPMENTS, string.Empty);
		ObscuredPrefs.Save();
	}
	#endregion

	#region settings
	/// <summary>
	/// True when the player has muted the game.
	/// </summary>
	public static bool LoadSoundSetting()
	{
		return ObscuredPrefs.GetBool(ZenvonixConstants.DATA_SOUND, false);
	}

	/// <summary>
	/// Ads are shown until the first paid purchase (SetNoMoreAds).
	/// </summary>
	public static bool ShouldLoadAds()
	{
		return !ObscuredPrefs.GetBool(ZenvonixConstants.DATA_NO_ADS, false);
	}

	public static void SetNoMoreAds()
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_NO_ADS, true);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// The Facebook-like button is offered until the player has followed it once (SaveLike).
	/// </summary>
	public static bool ShouldLike()
	{
		return !ObscuredPrefs.GetBool(ZenvonixConstants.DATA_FB_LIKE, false);
	}

	public static void SaveLike()
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_FB_LIKE, true);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// True once the new-fusion notice has been seen.
	/// </summary>
	public static bool LoadNewFusion()
	{
		return ObscuredPrefs.GetBool(ZenvonixConstants.DATA_NEW_FUSION, false);
	}

	public static void SaveNewFusion()
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_NEW_FUSION, true);
		ObscuredPrefs.Save();
	}
	#endregion

	#region tutorial
	public static bool IsFinishedTutorial()
	{
		return ObscuredPrefs.GetBool(ZenvonixConstants.DATA_TUTORIAL_FINISHED, false);
	}

	public static void FinishTutorial()
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_TUTORIAL_FINISHED, true);
		ObscuredPrefs.Save();
	}
	#endregion

	#region promo
	/// <summary>
	/// True once the double-sapphire promo has been paid (SavePromo2); it is paid only once.
	/// </summary>
	public static bool LoadPromo2()
	{
		return ObscuredPrefs.GetBool(ZenvonixConstants.DATA_PROMO_2, false);
	}

	public static void SavePromo2()
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_PROMO_2, true);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// The event pop-up shows at most once per run: the splash clears the flag at every start.
	/// </summary>
	public static void ResetPromo3()
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_PROMO_3, false);
		ObscuredPrefs.Save();
	}

	public static bool LoadPromo3()
	{
		return ObscuredPrefs.GetBool(ZenvonixConstants.DATA_PROMO_3, false);
	}

	public static void SavePromo3()
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_PROMO_3, true);
		ObscuredPrefs.Save();
	}
	#endregion

	#region communicator
	/// <summary>
	/// The string Communicator.Save wrote, or null when none is saved.
	/// </summary>
	public static string LoadCommunicator()
	{
		if (!ObscuredPrefs.HasKey(ZenvonixConstants.DATA_COMMUNICATOR))
		{
			return null;
		}

		return ObscuredPrefs.GetString(ZenvonixConstants.DATA_COMMUNICATOR, string.Empty);
	}

	public static void SaveCommunicator(string data)
	{
		ObscuredPrefs.SetString(ZenvonixConstants.DATA_COMMUNICATOR, data);
		ObscuredPrefs.Save();
	}
	#endregion

	#region player
	public static int LoadEmerald()
	{
		return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_EMERALD, 0);
	}

	public static void SaveEmerald(int emerald)
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_EMERALD, emerald);
		ObscuredPrefs.Save();
	}

	public static int LoadSapphire()
	{
		return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_SAPPHIRE, 0);
	}

	public static void SaveSapphire(int sapphire)
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_SAPPHIRE, sapphire);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// The owned equipment as item id to count, read from "id|count" pairs joined by "&lt;/it&gt;",
	/// for example "23|1&lt;/it&gt;4|2". Pairs that do not read as two numbers are skipped.
	/// </summary>
	public static Dictionary<int, int> LoadEquipments()
	{
		Dictionary<int, int> equipments = new Dictionary<int, int>();
		string data = ObscuredPrefs.GetString(ZenvonixConstants.DATA_EQUIPMENTS, string.Empty);
		string[] pairs = data.Split(Tag.ItemSeparator, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < pairs.Length; ++i)
		{
			string[] pair = pairs[i].Split(Tag.ItemKeyValueSeparator, System.StringSplitOptions.None);
			int id;
			int count;
			if (pair.Length == 2 && int.TryParse(pair[0], out id) && int.TryParse(pair[1], out count))
			{
				equipments[id] = count;
			}
		}
		return equipments;
	}

	/// <summary>
	/// Writes the owned equipment in the format LoadEquipments reads.
	/// </summary>
	public static void SaveEquipments(Dictionary<int, int> equipments)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<int, int> kvp in equipments)
		{
			pairs.Add(kvp.Key.ToString() + Tag.ItemKeyValueSeparator[0] + kvp.Value.ToString());
		}
		ObscuredPrefs.SetString(ZenvonixConstants.DATA_EQUIPMENTS, string.Join(Tag.ItemSeparator[0], pairs.ToArray()));
		ObscuredPrefs.Save();
	}
	#endregion
}
