using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The save layer: every saved value goes through here to ObscuredPrefs, under the
/// ZenvonixConstants DATA_* keys. Each write is saved at once, so a value survives the app being
/// killed right after it; the writes that take a save flag leave it to the caller's Save when the
/// flag is false, so the world's parts reach the disk together.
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
			&& ObscuredPrefs.HasKey(ZenvonixConstants.DATA_EXP)
			&& ObscuredPrefs.HasKey(ZenvonixConstants.DATA_EQUIPMENTS);
	}

	/// <summary>
	/// Writes the pending changes to disk at once, for callers that set ObscuredPrefs themselves.
	/// </summary>
	public static void Save()
	{
		ObscuredPrefs.Save();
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
	/// The starting save: no emerald, no sapphire, no rank EXP, no equipment. The starting grant is
	/// added on top by the caller (SplashMenuController).
	/// </summary>
	public static void SetDefault()
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_EMERALD, 0);
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_SAPPHIRE, 0);
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_EXP, 0);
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
	/// The rank EXP; the rank is the highest RankData whose RequiredEXP it reaches.
	/// </summary>
	public static int LoadEXP()
	{
		return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_EXP, 0);
	}

	public static void SaveEXP(int exp)
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_EXP, exp);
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

	#region campaign reward
	/// <summary>
	/// The reward of the last finished campaign, paid in the main menu, or null when none waits.
	/// Saved as "jewel|gp" followed by one "|box" per equipment box, for example "20|30|1|3".
	/// </summary>
	public static CampaignReward LoadCampaignReward()
	{
		string data = ObscuredPrefs.GetString(ZenvonixConstants.DATA_CAMPAIGN_REWARD, string.Empty);
		string[] fields = data.Split(Tag.ItemKeyValueSeparator, System.StringSplitOptions.None);
		int jewel;
		int gp;
		if (fields.Length < 2 || !int.TryParse(fields[0], out jewel) || !int.TryParse(fields[1], out gp))
		{
			return null;
		}

		List<int> boxes = new List<int>();
		for (int i = 2; i < fields.Length; ++i)
		{
			int box;
			if (int.TryParse(fields[i], out box))
			{
				boxes.Add(box);
			}
		}

		CampaignReward reward = new CampaignReward(jewel, gp);
		reward.Boxes = boxes.ToArray();
		return reward;
	}

	/// <summary>
	/// Writes the reward in the format LoadCampaignReward reads; it waits there until
	/// DeleteCampaignReward, once the main menu has paid it.
	/// </summary>
	public static void SaveCampaignReward(CampaignReward reward)
	{
		List<string> fields = new List<string>();
		fields.Add(reward.Jewel.ToString());
		fields.Add(reward.GP.ToString());
		if (reward.Boxes != null)
		{
			for (int i = 0; i < reward.Boxes.Length; ++i)
			{
				fields.Add(reward.Boxes[i].ToString());
			}
		}
		ObscuredPrefs.SetString(ZenvonixConstants.DATA_CAMPAIGN_REWARD, string.Join(Tag.ItemKeyValueSeparator[0], fields.ToArray()));
		ObscuredPrefs.Save();
	}

	public static void DeleteCampaignReward()
	{
		ObscuredPrefs.DeleteKey(ZenvonixConstants.DATA_CAMPAIGN_REWARD);
		ObscuredPrefs.Save();
	}
	#endregion

	#region stages and unlocks
	/// <summary>
	/// The wins on a stage (DATA_STAGE_COUNT), the number MAP_UNLOCK_REQUIREMENT and
	/// UNIT_UNLOCK_REQUIREMENT are compared with.
	/// </summary>
	public static int GetVictoryCount(ZenvonixConstants.STAGES stage)
	{
		return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_STAGE_COUNT[stage], 0);
	}

	public static void IncreaseVictory(ZenvonixConstants.STAGES stage)
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_STAGE_COUNT[stage], GetVictoryCount(stage) + 1);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// A stage is unlocked once its win count is stored, even at 0 wins (UnlockStage).
	/// </summary>
	public static bool IsStageUnlocked(ZenvonixConstants.STAGES stage)
	{
		return ObscuredPrefs.HasKey(ZenvonixConstants.DATA_STAGE_COUNT[stage]);
	}

	/// <summary>
	/// Unlocks the stage with no wins yet; a stage already unlocked keeps its wins.
	/// </summary>
	public static void UnlockStage(ZenvonixConstants.STAGES stage)
	{
		if (!IsStageUnlocked(stage))
		{
			ObscuredPrefs.SetInt(ZenvonixConstants.DATA_STAGE_COUNT[stage], 0);
			ObscuredPrefs.Save();
		}
	}

	/// <summary>
	/// Unlocks every stage and unit whose requirement the wins now meet. Each newly unlocked stage
	/// but TUTORIAL (which has no notice) is added to the last-unlocked-map list, and each newly
	/// unlocked unit is flagged to be shown, so the main menu announces each once.
	/// </summary>
	public static void TryUnlock()
	{
		List<string> unlocked = new List<string>();
		string last = LoadLastUnlockedMap();
		if (last != string.Empty)
		{
			unlocked.AddRange(last.Split(LastUnlockedMapSeparator));
		}

		foreach (KeyValuePair<ZenvonixConstants.STAGES, ZenvonixConstants.MapRequirement> kvp in ZenvonixConstants.MAP_UNLOCK_REQUIREMENT)
		{
			if (IsStageUnlocked(kvp.Key) || GetVictoryCount(kvp.Value.stage) < kvp.Value.victoryCount)
			{
				continue;
			}

			UnlockStage(kvp.Key);
			if (kvp.Key != ZenvonixConstants.STAGES.TUTORIAL)
			{
				unlocked.Add(((int)kvp.Key).ToString());
			}
		}
		ObscuredPrefs.SetString(ZenvonixConstants.DATA_LAST_UNLOCKED_MAP, string.Join(LastUnlockedMapSeparator.ToString(), unlocked.ToArray()));

		foreach (KeyValuePair<int, ZenvonixConstants.MapRequirement> kvp in ZenvonixConstants.UNIT_UNLOCK_REQUIREMENT)
		{
			if (GetUnitState(kvp.Key) == UNIT_LOCKED && GetVictoryCount(kvp.Value.stage) >= kvp.Value.victoryCount)
			{
				ObscuredPrefs.SetInt(ZenvonixConstants.DATA_UNLOCKED_UNIT[kvp.Key], UNIT_TO_SHOW);
			}
		}
		ObscuredPrefs.Save();
	}

	private const char LastUnlockedMapSeparator = '|';

	/// <summary>
	/// The stages unlocked since the last notices, as their numbers joined by '|' ("3|4"), or ""
	/// when there are none. Never holds TUTORIAL.
	/// </summary>
	public static string LoadLastUnlockedMap()
	{
		return ObscuredPrefs.GetString(ZenvonixConstants.DATA_LAST_UNLOCKED_MAP, string.Empty);
	}

	public static void ClearUnlockedMap()
	{
		ObscuredPrefs.DeleteKey(ZenvonixConstants.DATA_LAST_UNLOCKED_MAP);
		ObscuredPrefs.Save();
	}
	#endregion

	#region units
	/// <summary>
	/// The states an unlockable unit (DATA_UNLOCKED_UNIT, ids 5 to 8) goes through: locked, then
	/// unlocked with its notice still to show, then unlocked and shown.
	/// </summary>
	private const int UNIT_LOCKED	= 0;
	private const int UNIT_TO_SHOW	= 1;
	private const int UNIT_SHOWN	= 2;

	private static int GetUnitState(int id)
	{
		return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_UNLOCKED_UNIT[id], UNIT_LOCKED);
	}

	/// <summary>
	/// Units outside DATA_UNLOCKED_UNIT need no unlock and are always open.
	/// </summary>
	public static bool IsUnitUnlocked(int id)
	{
		if (!ZenvonixConstants.DATA_UNLOCKED_UNIT.ContainsKey(id))
		{
			return true;
		}

		return GetUnitState(id) != UNIT_LOCKED;
	}

	/// <summary>
	/// True for a unit that TryUnlock unlocked and whose notice has not been shown yet.
	/// </summary>
	public static bool IsUnitUnlockedShouldBeShown(int id)
	{
		return ZenvonixConstants.DATA_UNLOCKED_UNIT.ContainsKey(id) && GetUnitState(id) == UNIT_TO_SHOW;
	}

	public static void SaveUnlockedUnitShown(int id)
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_UNLOCKED_UNIT[id], UNIT_SHOWN);
		ObscuredPrefs.Save();
	}
	#endregion

	#region heroes
	/// <summary>
	/// The heroes a new game starts with: Levanti and Noistra, the campaign's first pair.
	/// </summary>
	private static readonly int[] STARTING_HEROES = { (int)ZenvonixConstants.UNIT_ID.LEVANTI, (int)ZenvonixConstants.UNIT_ID.NOISTRA };

	/// <summary>
	/// DATA_HERO[id] holds the hero's equipped item id, 0 for none; it is absent while the hero is
	/// locked, except for the starting heroes, which read as unlocked with nothing equipped.
	/// </summary>
	private const int HERO_LOCKED = -1;

	private static int GetHeroValue(int heroID)
	{
		if (!ZenvonixConstants.DATA_HERO.ContainsKey(heroID))
		{
			return HERO_LOCKED;
		}

		int fallback = System.Array.IndexOf(STARTING_HEROES, heroID) >= 0 ? 0 : HERO_LOCKED;
		return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_HERO[heroID], fallback);
	}

	/// <summary>
	/// Units with no DATA_HERO key are never player heroes and read as locked.
	/// </summary>
	public static bool IsHeroUnlocked(int heroID)
	{
		return GetHeroValue(heroID) != HERO_LOCKED;
	}

	/// <summary>
	/// Unlocks the hero with nothing equipped; an unlocked hero keeps its equipment.
	/// </summary>
	public static void UnlockHero(int heroID)
	{
		if (!IsHeroUnlocked(heroID))
		{
			ObscuredPrefs.SetInt(ZenvonixConstants.DATA_HERO[heroID], 0);
			ObscuredPrefs.Save();
		}
	}

	/// <summary>
	/// The DATA_HERO heroes still locked, in the table's order; the character chest draws from
	/// them.
	/// </summary>
	public static List<int> GetLockedHero()
	{
		List<int> locked = new List<int>();
		foreach (int heroID in ZenvonixConstants.DATA_HERO.Keys)
		{
			if (!IsHeroUnlocked(heroID))
			{
				locked.Add(heroID);
			}
		}
		return locked;
	}

	/// <summary>
	/// The equipment id the hero wears, above 0 when one is equipped; 0 for none or a locked hero.
	/// </summary>
	public static int LoadHeroEquipment(int heroID)
	{
		return System.Math.Max(0, GetHeroValue(heroID));
	}

	/// <summary>
	/// Stores the equipment id the hero wears, 0 for none, where LoadHeroEquipment reads it. A
	/// locked hero wears nothing, so nothing is stored for it.
	/// </summary>
	public static void SaveHeroEquipment(int heroID, int equipID)
	{
		if (IsHeroUnlocked(heroID))
		{
			ObscuredPrefs.SetInt(ZenvonixConstants.DATA_HERO[heroID], equipID);
			ObscuredPrefs.Save();
		}
	}
	#endregion

	#region rank
	/// <summary>
	/// The level bought for a stat boost (DATA_UPGRADE_BONUS), 0 before the first purchase.
	/// </summary>
	public static int GetUpgradeBonusLevel(UpgradeBonus.STATS stat)
	{
		return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_UPGRADE_BONUS[stat], 0);
	}

	public static void SaveUpgradeBonus(UpgradeBonus.STATS stat, int level)
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_UPGRADE_BONUS[stat], level);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// True once the rank bonuses have been played (SaveLevelup); until then the rank window
	/// catches up with the bonuses of every rank reached.
	/// </summary>
	public static bool LoadLevelup()
	{
		return ObscuredPrefs.GetBool(ZenvonixConstants.DATA_LEVELUP_BONUS, false);
	}

	public static void SaveLevelup()
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_LEVELUP_BONUS, true);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// True once the rank level-up hint (TutorialLevelUp) has been shown in full.
	/// </summary>
	public static bool LoadLevelUpInfo()
	{
		return ObscuredPrefs.GetBool(ZenvonixConstants.DATA_TUTORIAL_LEVELUP, false);
	}

	public static void SaveLevelUpInfo()
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_TUTORIAL_LEVELUP, true);
		ObscuredPrefs.Save();
	}
	#endregion

	#region campaign
	/// <summary>
	/// True while a campaign is saved (SaveCampaign), until DeleteCampaignData ends it.
	/// </summary>
	public static bool HasCampaign()
	{
		return ObscuredPrefs.HasKey(ZenvonixConstants.DATA_CAMPAIGN);
	}

	/// <summary>
	/// Stores the world as WorldController.ToString writes it, for LoadCampaign and
	/// WorldController.Parse. With save false the write waits for the next Save, so SaveWorld
	/// writes the world, the clock and the leprechaun to disk together.
	/// </summary>
	public static void SaveCampaign(WorldController world, bool save)
	{
		ObscuredPrefs.SetString(ZenvonixConstants.DATA_CAMPAIGN, world.ToString());
		if (save)
		{
			ObscuredPrefs.Save();
		}
	}

	/// <summary>
	/// The world string SaveCampaign stored, or "" when no campaign is saved.
	/// </summary>
	public static string LoadCampaign()
	{
		return ObscuredPrefs.GetString(ZenvonixConstants.DATA_CAMPAIGN, string.Empty);
	}

	/// <summary>
	/// The scene the campaign was saved in: ZenvonixConstants.STATE_WORLD or STATE_BATTLE.
	/// </summary>
	public static void SaveScene(int scene, bool save)
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_LAST_SCENE, scene);
		if (save)
		{
			ObscuredPrefs.Save();
		}
	}

	/// <summary>
	/// The stage (a ZenvonixConstants.STAGES number) of the campaign last started, or -1 before
	/// the first one. It outlives DeleteCampaignData, so the end screens still read the stage
	/// just finished.
	/// </summary>
	public static int GetLastStage()
	{
		return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_LAST_STAGE, -1);
	}

	/// <summary>
	/// Stores the stage a new campaign is played on, where GetLastStage and the world read it.
	/// </summary>
	public static void SaveLastStage(ZenvonixConstants.STAGES stage)
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_LAST_STAGE, (int)stage);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// The campaign's hero in slot 0 or 1 (DATA_HERO1, DATA_HERO2); until one is chosen, the
	/// starting heroes Levanti and Noistra.
	/// </summary>
	public static int GetCampaignHero(int slot)
	{
		return ObscuredPrefs.GetInt(CampaignHeroKey(slot), STARTING_HEROES[slot]);
	}

	/// <summary>
	/// Stores the campaign's hero of slot 0 or 1, with the equipment the hero wears now
	/// (DATA_EQUIP1, DATA_EQUIP2). The world takes the hero's current equipment from
	/// LoadHeroEquipment all the same.
	/// </summary>
	public static void SaveCampaignHero(int slot, int heroID)
	{
		ObscuredPrefs.SetInt(CampaignHeroKey(slot), heroID);
		ObscuredPrefs.SetInt(slot == 0 ? ZenvonixConstants.DATA_EQUIP1 : ZenvonixConstants.DATA_EQUIP2, LoadHeroEquipment(heroID));
		ObscuredPrefs.Save();
	}

	private static string CampaignHeroKey(int slot)
	{
		if (slot != 0 && slot != 1)
		{
			throw new System.ArgumentOutOfRangeException("slot", "A campaign has hero slots 0 and 1 only.");
		}

		return slot == 0 ? ZenvonixConstants.DATA_HERO1 : ZenvonixConstants.DATA_HERO2;
	}

	/// <summary>
	/// The EP a ruler's turn starts with (DATA_AP), EP_DEFAULT until another value is stored.
	/// </summary>
	public static int LoadAP()
	{
		return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_AP, ZenvonixConstants.EP_DEFAULT);
	}

	/// <summary>
	/// Ends the saved campaign: the world, its scene, the weather clock, the leprechaun, and any
	/// battle result and rewards still waiting, so none of them is applied to the next campaign.
	/// The stage and the heroes stay for the end screens; the campaign reward is saved apart.
	/// </summary>
	public static void DeleteCampaignData()
	{
		ObscuredPrefs.DeleteKey(ZenvonixConstants.DATA_CAMPAIGN);
		ObscuredPrefs.DeleteKey(ZenvonixConstants.DATA_LAST_SCENE);
		ObscuredPrefs.DeleteKey(ZenvonixConstants.DATA_WEATHER);
		ObscuredPrefs.DeleteKey(ZenvonixConstants.DATA_LEPRECHAUN);
		ObscuredPrefs.DeleteKey(ZenvonixConstants.DATA_BATTLE_RESULT);
		ObscuredPrefs.DeleteKey(ZenvonixConstants.DATA_BATTLE_REWARD_ATTACKER);
		ObscuredPrefs.DeleteKey(ZenvonixConstants.DATA_BATTLE_REWARD_DEFENDER);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// The weather clock as ClockController.Save writes it ("time|w0|w1|w2|w3"). With save false
	/// the write waits for the next Save.
	/// </summary>
	public static void SaveWeather(string weather, bool save)
	{
		ObscuredPrefs.SetString(ZenvonixConstants.DATA_WEATHER, weather);
		if (save)
		{
			ObscuredPrefs.Save();
		}
	}

	/// <summary>
	/// The saved weather clock, or "" (never null) when none is saved; the clock then rolls the
	/// stage's preset.
	/// </summary>
	public static string LoadWeather()
	{
		return ObscuredPrefs.GetString(ZenvonixConstants.DATA_WEATHER, string.Empty);
	}

	/// <summary>
	/// The leprechaun as LeprechaunController.Save writes it ("turns∞fortress"). With save false
	/// the write waits for the next Save.
	/// </summary>
	public static void SaveLeprechaun(string leprechaun, bool save)
	{
		ObscuredPrefs.SetString(ZenvonixConstants.DATA_LEPRECHAUN, leprechaun);
		if (save)
		{
			ObscuredPrefs.Save();
		}
	}

	/// <summary>
	/// The saved leprechaun, or "" (never null) when none is saved.
	/// </summary>
	public static string LoadLeprechaun()
	{
		return ObscuredPrefs.GetString(ZenvonixConstants.DATA_LEPRECHAUN, string.Empty);
	}

	/// <summary>
	/// True once the leprechaun's introduction (TutorialLeprechaun) has been shown; the leprechaun
	/// only starts moving after it.
	/// </summary>
	public static bool LoadLeprechaunInfo()
	{
		return ObscuredPrefs.GetBool(ZenvonixConstants.DATA_LEPRECHAUN_INFO, false);
	}

	public static void SaveLeprechaunInfo()
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_LEPRECHAUN_INFO, true);
		ObscuredPrefs.Save();
	}
	#endregion

	#region battle result and rewards
	/// <summary>
	/// Stores the result in the format BattleResult.ToString writes, at once: the lists it holds
	/// may be changed right after.
	/// </summary>
	public static void SaveBattleResult(BattleResult result)
	{
		ObscuredPrefs.SetString(ZenvonixConstants.DATA_BATTLE_RESULT, result.ToString());
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// The result SaveBattleResult stored, or null when none waits to be applied.
	/// </summary>
	public static BattleResult LoadBattleResult()
	{
		string data = ObscuredPrefs.GetString(ZenvonixConstants.DATA_BATTLE_RESULT, string.Empty);
		if (data == string.Empty)
		{
			return null;
		}

		return BattleResult.Parse(data);
	}

	public static void DeleteBattleResult()
	{
		ObscuredPrefs.DeleteKey(ZenvonixConstants.DATA_BATTLE_RESULT);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Stores each side's reward in the format BattleReward.ToString writes; a null reward (a
	/// side that earns none, as the defender of a quest) is stored as none, so its Load returns
	/// null.
	/// </summary>
	public static void SaveBattleRewards(BattleReward attacker, BattleReward defender)
	{
		SaveBattleReward(ZenvonixConstants.DATA_BATTLE_REWARD_ATTACKER, attacker);
		SaveBattleReward(ZenvonixConstants.DATA_BATTLE_REWARD_DEFENDER, defender);
		ObscuredPrefs.Save();
	}

	private static void SaveBattleReward(string key, BattleReward reward)
	{
		if (reward == null)
		{
			ObscuredPrefs.DeleteKey(key);
		}
		else
		{
			ObscuredPrefs.SetString(key, reward.ToString());
		}
	}

	/// <summary>
	/// The attacker's saved reward, or null when none is saved.
	/// </summary>
	public static BattleReward LoadBattleRewardAttacker()
	{
		return LoadBattleReward(ZenvonixConstants.DATA_BATTLE_REWARD_ATTACKER);
	}

	/// <summary>
	/// The defender's saved reward, or null when none is saved.
	/// </summary>
	public static BattleReward LoadBattleRewardDefender()
	{
		return LoadBattleReward(ZenvonixConstants.DATA_BATTLE_REWARD_DEFENDER);
	}

	private static BattleReward LoadBattleReward(string key)
	{
		string data = ObscuredPrefs.GetString(key, string.Empty);
		if (data == string.Empty)
		{
			return null;
		}

		return BattleReward.Parse(data);
	}

	public static void DeleteBattleRewards()
	{
		ObscuredPrefs.DeleteKey(ZenvonixConstants.DATA_BATTLE_REWARD_ATTACKER);
		ObscuredPrefs.DeleteKey(ZenvonixConstants.DATA_BATTLE_REWARD_DEFENDER);
		ObscuredPrefs.Save();
	}
	#endregion

	#region stage popups
	/// <summary>
	/// True while the stage's introduction popup has not been shown (SavePopupStage). Only the
	/// stages of DATA_POPUP_STAGE have one; any other stage reads false.
	/// </summary>
	public static bool ShouldShowPopupStage(ZenvonixConstants.STAGES stage)
	{
		string key;
		if (!ZenvonixConstants.DATA_POPUP_STAGE.TryGetValue(stage, out key))
		{
			return false;
		}

		return !ObscuredPrefs.GetBool(key, false);
	}

	/// <summary>
	/// Records the stage's popup as shown; a stage without a popup key has nothing to record.
	/// </summary>
	public static void SavePopupStage(ZenvonixConstants.STAGES stage)
	{
		string key;
		if (ZenvonixConstants.DATA_POPUP_STAGE.TryGetValue(stage, out key))
		{
			ObscuredPrefs.SetBool(key, true);
			ObscuredPrefs.Save();
		}
	}

	/// <summary>
	/// True once the duelist's popup has been shown; from then on a bandit quest may bring the
	/// duelist.
	/// </summary>
	public static bool LoadDuelist()
	{
		return ObscuredPrefs.GetBool(ZenvonixConstants.DATA_DUELIST, false);
	}

	public static void SaveDuelist()
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_DUELIST, true);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// True once the stronghold notice of the boss stage has been shown.
	/// </summary>
	public static bool LoadStronghold()
	{
		return ObscuredPrefs.GetBool(ZenvonixConstants.DATA_STRONGHOLD, false);
	}

	public static void SaveStronghold()
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_STRONGHOLD, true);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// The rate-us prompt is offered after a victory until the player has rated or declined
	/// (SaveRate). The answer belongs to the device and outlives DeleteData.
	/// </summary>
	public static bool ShouldRate()
	{
		return !ObscuredPrefs.GetBool(ZenvonixConstants.DATA_RATE_US, false);
	}

	public static void SaveRate()
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_RATE_US, true);
		ObscuredPrefs.Save();
	}
	#endregion

	#region dungeon and pvp
	/// <summary>
	/// The best dungeon wave reached, 0 before the first run.
	/// </summary>
	public static int LoadDungeonBest()
	{
		return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_DUNGEON_BEST, 0);
	}

	/// <summary>
	/// Stores a new best wave for LoadDungeonBest; the caller checks that it beats the old one.
	/// </summary>
	public static void SaveDungeonBest(int best)
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_DUNGEON_BEST, best);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// The index of the next dungeon reward to claim; equal to the reward count once all are
	/// claimed.
	/// </summary>
	public static int GetRewardDungeonIndex()
	{
		return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_REWARD_DUNGEON, 0);
	}

	/// <summary>
	/// Marks the current dungeon reward claimed by moving on to the next.
	/// </summary>
	public static void SaveRewardDungeon()
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_REWARD_DUNGEON, GetRewardDungeonIndex() + 1);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Records that the PvP mode notice has been shown.
	/// </summary>
	public static void SavePVPUnlock()
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_PVP_UNLOCK, true);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// The last PvP battle's outcome: 1 for a win, -1 for a loss.
	/// </summary>
	public static void SavePvpResult(int result)
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_PVP_RESULT, result);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// The last PvP battle's outcome as SavePvpResult stored it, 0 before the first.
	/// </summary>
	public static int LoadPvpResult()
	{
		return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_PVP_RESULT, 0);
	}

	/// <summary>
	/// The strength of the rival picked for the PvP battle against the player's team: 1 stronger,
	/// 0 even, -1 weaker; the medals won or lost follow it. 0 while none is stored.
	/// </summary>
	public static int LoadRivalPower()
	{
		return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_RIVAL_POWER, 0);
	}

	public static void SaveRivalPower(int power)
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_RIVAL_POWER, power);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// The player's PvP team in the formation format of Communicator.PlayerTeam ("unitID:equipID"
	/// joined by '|'), empty while none is saved.
	/// </summary>
	public static string LoadPvpTeam()
	{
		return ObscuredPrefs.GetString(ZenvonixConstants.DATA_PVP_TEAM, string.Empty);
	}

	public static void SavePvpTeam(string team)
	{
		ObscuredPrefs.SetString(ZenvonixConstants.DATA_PVP_TEAM, team);
		ObscuredPrefs.Save();
	}
	#endregion
}
