using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The game tables, read once from Resources, and the unit animations, loaded from the unit
/// bundles in StreamingAssets and kept until ClearAnimLib.
/// </summary>
public static class ZenvonixData
{
	/// <summary>
	/// Cache version of the unit bundles; SplashMenuController clears the cache when the Knight
	/// bundle is not cached at this version.
	/// </summary>
	private const int BUNDLE_VERSION = 2;

	private static Dictionary<int, UnitData> unitDictionary;
	private static Dictionary<int, EquipmentData> equipmentDictionary;
	private static EquipmentData[][] equipments;
	private static Dictionary<int, FusionData> fusionDictionary;
	private static Dictionary<int, RankData> rankDictionary;
	private static Dictionary<int, SkillData> skillDictionary;
	private static Dictionary<int, ItemData> itemDictionary;
	private static Dictionary<int, QuestData> questDictionary;
	private static Dictionary<string, int> rewardDictionary;

	/// <summary>
	/// The heroes a quest can be sent with, by their unit ids (ZenvonixConstants.UNIT_ID), in the
	/// order of the quest success tables.
	/// </summary>
	public const int JINJO_ID		= (int)ZenvonixConstants.UNIT_ID.LEVANTI;
	public const int JOANNAIL_ID	= (int)ZenvonixConstants.UNIT_ID.NOISTRA;
	public const int MAELSTORM_ID	= (int)ZenvonixConstants.UNIT_ID.REMIELLZ;
	public const int MORGANA_ID		= (int)ZenvonixConstants.UNIT_ID.VAUGLIN;
	public const int ROSHAN_ID		= (int)ZenvonixConstants.UNIT_ID.ERAZUL;
	public const int SOLARION_ID	= (int)ZenvonixConstants.UNIT_ID.ANDVARIE;
	public const int SUNDIKO_ID		= (int)ZenvonixConstants.UNIT_ID.TALENANDT;
	public const int TIRIKA_ID		= (int)ZenvonixConstants.UNIT_ID.AZKAM;
	public const int SKYKAMI_ID		= (int)ZenvonixConstants.UNIT_ID.ELUNETH;
	public const int TATSUMAKI_ID	= (int)ZenvonixConstants.UNIT_ID.ELVANT;
	public const int ZURAFFA_ID		= (int)ZenvonixConstants.UNIT_ID.AMDIER;
	public const int LAUREN_ID		= (int)ZenvonixConstants.UNIT_ID.ANTHARA;

	/// <summary>
	/// Animation libraries loaded so far, by unit name.
	/// </summary>
	private static readonly Dictionary<string, tk2dSpriteAnimation> animLib = new Dictionary<string, tk2dSpriteAnimation>();

	private static AnimationLoader loader;

	/// <summary>
	/// Every unit by id, from the text asset "Data/DB - UnitDB".
	/// </summary>
	public static Dictionary<int, UnitData> UnitDictionary
	{
		get
		{
			if (unitDictionary == null)
			{
				unitDictionary = LoadUnitDB();
			}
			return unitDictionary;
		}
	}

	/// <summary>
	/// Reads the table the way TestLoadAssetBundles.LoadUnitDB does: row 0 is the header, then one
	/// unit per row with 15 comma fields (ID, name, HP, AP, DMG, ACC, EVA, crit rate, crit damage,
	/// type, skill 1, skill 2, category, AP regen, deploy cost). The stat fields hold one value
	/// per level joined by '|'; crit damage is written in percent (150) and kept as the bonus above
	/// 100% (0.5). Blank rows are skipped.
	/// </summary>
	private static Dictionary<int, UnitData> LoadUnitDB()
	{
		Dictionary<int, UnitData> units = new Dictionary<int, UnitData>();
		TextAsset textasset = Resources.Load("Data/DB - UnitDB") as TextAsset;
		string[] rows = textasset.text.Split('\n');
		for (int i = 1; i < rows.Length; ++i)
		{
			string row = rows[i].Trim();
			if (row.Length == 0)
			{
				continue;
			}

			string[] fields = row.Split(',');
			UnitData unitData = new UnitData();
			unitData.ID = int.Parse(fields[0], CultureInfo.InvariantCulture);
			unitData.Name = fields[1];
			unitData.HP = ParseInts(fields[2]);
			unitData.AP = ParseInts(fields[3]);
			unitData.DMG = ParseFloats(fields[4]);
			unitData.Acc = ParseFloats(fields[5]);
			unitData.Eva = ParseFloats(fields[6]);
			unitData.CritRate = ParseFloats(fields[7]);
			unitData.CritDMG = ParseFloats(fields[8]);
			for (int j = 0; j < unitData.CritDMG.Length; ++j)
			{
				unitData.CritDMG[j] = unitData.CritDMG[j] / 100f - 1f;
			}
			unitData.Type = int.Parse(fields[9], CultureInfo.InvariantCulture);
			unitData.Skill1 = int.Parse(fields[10], CultureInfo.InvariantCulture);
			unitData.Skill2 = int.Parse(fields[11], CultureInfo.InvariantCulture);
			unitData.Category = int.Parse(fields[12], CultureInfo.InvariantCulture);
			unitData.APRegen = int.Parse(fields[13], CultureInfo.InvariantCulture);
			unitData.DeployCost = int.Parse(fields[14], CultureInfo.InvariantCulture);

			units.Add(unitData.ID, unitData);
		}
		return units;
	}

	/// <summary>
	/// Every equipment item by id, from the text asset "Data/DB - EquipmentDB". Id 0 is the empty
	/// slot (rarity 0).
	/// </summary>
	public static Dictionary<int, EquipmentData> EquipmentDictionary
	{
		get
		{
			if (equipmentDictionary == null)
			{
				equipmentDictionary = LoadEquipmentDB();
			}
			return equipmentDictionary;
		}
	}

	/// <summary>
	/// The equipment pools by rarity: Equipments[r - 1] holds the items of rarity r (1 to
	/// RARITY_COUNT) in id order. An equipment chest of ZenvonixConstants.CHEST value c draws from
	/// Equipments[c], and a ruler of weapon rank n from Equipments[n - 1]. The empty slot is in no
	/// pool.
	/// </summary>
	public static EquipmentData[][] Equipments
	{
		get
		{
			if (equipments == null)
			{
				List<EquipmentData>[] pools = new List<EquipmentData>[ZenvonixConstants.RARITY_COUNT];
				for (int i = 0; i < pools.Length; ++i)
				{
					pools[i] = new List<EquipmentData>();
				}
				List<int> ids = new List<int>(EquipmentDictionary.Keys);
				ids.Sort();
				for (int i = 0; i < ids.Count; ++i)
				{
					EquipmentData data = EquipmentDictionary[ids[i]];
					if (data.Rarity >= 1 && data.Rarity <= pools.Length)
					{
						pools[data.Rarity - 1].Add(data);
					}
				}

				equipments = new EquipmentData[pools.Length][];
				for (int i = 0; i < pools.Length; ++i)
				{
					equipments[i] = pools[i].ToArray();
				}
			}
			return equipments;
		}
	}

	/// <summary>
	/// The special fusion recipes by the id of the item they make, from the text asset
	/// "Data/DB - FusionDB".
	/// </summary>
	public static Dictionary<int, FusionData> FusionDictionary
	{
		get
		{
			if (fusionDictionary == null)
			{
				fusionDictionary = LoadFusionDB();
			}
			return fusionDictionary;
		}
	}

	/// <summary>
	/// The player ranks by id, from the text asset "Data/DB - RankDB". Ids run 1 to Count and are
	/// added in ascending RequiredEXP, so walking Values meets the ranks in order.
	/// </summary>
	public static Dictionary<int, RankData> RankDictionary
	{
		get
		{
			if (rankDictionary == null)
			{
				rankDictionary = LoadRankDB();
			}
			return rankDictionary;
		}
	}

	/// <summary>
	/// Every skill by id (ZenvonixConstants.SKILL_ID), from the text asset "Data/DB - SkillDB".
	/// Effects[level - 1] holds the effects of a skill level; SkillResolver uses EffectsBack for
	/// targets off the front row.
	/// </summary>
	public static Dictionary<int, SkillData> SkillDictionary
	{
		get
		{
			if (skillDictionary == null)
			{
				skillDictionary = LoadSkillDB();
			}
			return skillDictionary;
		}
	}

	/// <summary>
	/// Every battle item by id (ZenvonixConstants.ITEM_ID), from the text asset "Data/DB - ItemDB".
	/// </summary>
	public static Dictionary<int, ItemData> ItemDictionary
	{
		get
		{
			if (itemDictionary == null)
			{
				itemDictionary = LoadItemDB();
			}
			return itemDictionary;
		}
	}

	/// <summary>
	/// The quests by id (ZenvonixConstants.QUEST), from the text asset "Data/DB - QuestDB".
	/// </summary>
	public static Dictionary<int, QuestData> QuestDictionary
	{
		get
		{
			if (questDictionary == null)
			{
				questDictionary = LoadQuestDB();
			}
			return questDictionary;
		}
	}

	/// <summary>
	/// The reward names of a BattleReward string ("gold:100#item:4") by their
	/// ZenvonixConstants.REWARD_* type.
	/// </summary>
	public static Dictionary<string, int> RewardDictionary
	{
		get
		{
			if (rewardDictionary == null)
			{
				rewardDictionary = new Dictionary<string, int>
				{
					{"gold", ZenvonixConstants.REWARD_GOLD},
					{"stone", ZenvonixConstants.REWARD_STONE},
					{"jewel", ZenvonixConstants.REWARD_JEWEL},
					{"item", ZenvonixConstants.REWARD_ITEM},
					{"box", ZenvonixConstants.REWARD_BOX},
				};
			}
			return rewardDictionary;
		}
	}

	/// <summary>
	/// The skill's description for a level (0-based). Nothing is decoded: it is the description
	/// field as the skill table stores it, the same for every level, and the table ships none.
	/// </summary>
	public static string DecryptSkillDescription(SkillData skill, int level)
	{
		return skill.Description;
	}

	/// <summary>
	/// The unit's 2D illustration, the sprite "Illustrations/&lt;unitName&gt;" in Resources.
	/// </summary>
	public static Sprite Get2DIllustration(string unitName)
	{
		return Resources.Load<Sprite>("Illustrations/" + unitName);
	}

	/// <summary>
	/// Row 0 is the header, then one skill per row with 9 comma fields: ID, name (also its icon,
	/// its effect prefab and its buff name), description, HP cost, HP cost in percent (0 or 1), AP
	/// cost, can miss (0 or 1), effects and back-row effects. The effects hold one level per '|'
	/// entry, the effects of a level joined by ';', each effect as "ID:Target:Value:Value2" (see
	/// EffectData). Empty back-row effects are the same as the effects.
	/// </summary>
	private static Dictionary<int, SkillData> LoadSkillDB()
	{
		Dictionary<int, SkillData> skills = new Dictionary<int, SkillData>();
		List<string[]> rows = ReadTable("Data/DB - SkillDB");
		for (int i = 0; i < rows.Count; ++i)
		{
			string[] fields = rows[i];
			EffectData[][] effects = ParseEffectLevels(fields[7]);
			EffectData[][] effectsBack = ParseEffectLevels(fields[8].Length > 0 ? fields[8] : fields[7]);
			SkillData data = new SkillData(
				int.Parse(fields[0], CultureInfo.InvariantCulture),
				fields[1],
				fields[2],
				int.Parse(fields[3], CultureInfo.InvariantCulture),
				int.Parse(fields[5], CultureInfo.InvariantCulture),
				effects,
				effectsBack);
			data.isHPPercentage = fields[4] == "1";
			data.CanMiss = fields[6] == "1";

			skills.Add(data.ID, data);
		}
		return skills;
	}

	/// <summary>
	/// Row 0 is the header, then one item per row with 6 comma fields: ID, name (also its icon),
	/// description ("\n" for a line break), gold price, effect prefab name and the effects,
	/// joined by ';', each as "ID:Target:Value:Value2".
	/// </summary>
	private static Dictionary<int, ItemData> LoadItemDB()
	{
		Dictionary<int, ItemData> items = new Dictionary<int, ItemData>();
		List<string[]> rows = ReadTable("Data/DB - ItemDB");
		for (int i = 0; i < rows.Count; ++i)
		{
			string[] fields = rows[i];
			ItemData data = new ItemData(
				int.Parse(fields[0], CultureInfo.InvariantCulture),
				fields[1],
				fields[2],
				int.Parse(fields[3], CultureInfo.InvariantCulture),
				ParseEffects(fields[5]),
				fields[4]);

			items.Add(data.ID, data);
		}
		return items;
	}

	/// <summary>
	/// Row 0 is the header, then one quest per row: ID and the rewards, one quest level per '|'
	/// entry, each in the format of the BattleReward(string) constructor ("gold:100#stone:50#item:4").
	/// </summary>
	private static Dictionary<int, QuestData> LoadQuestDB()
	{
		Dictionary<int, QuestData> quests = new Dictionary<int, QuestData>();
		List<string[]> rows = ReadTable("Data/DB - QuestDB");
		for (int i = 0; i < rows.Count; ++i)
		{
			string[] fields = rows[i];
			string[] levels = fields[1].Split('|');
			BattleReward[] rewards = new BattleReward[levels.Length];
			for (int j = 0; j < levels.Length; ++j)
			{
				rewards[j] = new BattleReward(levels[j]);
			}

			quests.Add(int.Parse(fields[0], CultureInfo.InvariantCulture), new QuestData(rewards));
		}
		return quests;
	}

	private static EffectData[][] ParseEffectLevels(string field)
	{
		string[] levels = field.Split('|');
		EffectData[][] effects = new EffectData[levels.Length][];
		for (int i = 0; i < levels.Length; ++i)
		{
			effects[i] = ParseEffects(levels[i]);
		}
		return effects;
	}

	private static EffectData[] ParseEffects(string field)
	{
		string[] entries = field.Split(';');
		EffectData[] effects = new EffectData[entries.Length];
		for (int i = 0; i < entries.Length; ++i)
		{
			string[] parts = entries[i].Split(':');
			EffectData effect = new EffectData();
			effect.ID = int.Parse(parts[0], CultureInfo.InvariantCulture);
			effect.Target = int.Parse(parts[1], CultureInfo.InvariantCulture);
			effect.Value = float.Parse(parts[2], CultureInfo.InvariantCulture);
			effect.Value2 = float.Parse(parts[3], CultureInfo.InvariantCulture);
			effects[i] = effect;
		}
		return effects;
	}

	/// <summary>
	/// Row 0 is the header, then one item per row with 15 comma fields: ID, name, atlas, rarity,
	/// damage, HP, AP, AP regen, evasion, accuracy, crit rate, crit damage, and anti-stun,
	/// anti-poison and anti-silence as 0 or 1.
	/// </summary>
	private static Dictionary<int, EquipmentData> LoadEquipmentDB()
	{
		Dictionary<int, EquipmentData> items = new Dictionary<int, EquipmentData>();
		List<string[]> rows = ReadTable("Data/DB - EquipmentDB");
		for (int i = 0; i < rows.Count; ++i)
		{
			string[] fields = rows[i];
			EquipmentData data = new EquipmentData();
			data.ID = int.Parse(fields[0], CultureInfo.InvariantCulture);
			data.Name = fields[1];
			data.AtlasName = fields[2];
			data.Rarity = int.Parse(fields[3], CultureInfo.InvariantCulture);
			data.Damage = int.Parse(fields[4], CultureInfo.InvariantCulture);
			data.HP = int.Parse(fields[5], CultureInfo.InvariantCulture);
			data.AP = int.Parse(fields[6], CultureInfo.InvariantCulture);
			data.RegenAP = int.Parse(fields[7], CultureInfo.InvariantCulture);
			data.Evasion = float.Parse(fields[8], CultureInfo.InvariantCulture);
			data.Accuracy = float.Parse(fields[9], CultureInfo.InvariantCulture);
			data.CR = float.Parse(fields[10], CultureInfo.InvariantCulture);
			data.CD = float.Parse(fields[11], CultureInfo.InvariantCulture);
			data.AntiStun = fields[12] == "1";
			data.AntiPoison = fields[13] == "1";
			data.AntiSilence = fields[14] == "1";

			items.Add(data.ID, data);
		}
		return items;
	}

	/// <summary>
	/// Row 0 is the header, then one recipe per row: the id of the item made, its sapphire cost,
	/// and the three material ids joined by '|'.
	/// </summary>
	private static Dictionary<int, FusionData> LoadFusionDB()
	{
		Dictionary<int, FusionData> recipes = new Dictionary<int, FusionData>();
		List<string[]> rows = ReadTable("Data/DB - FusionDB");
		for (int i = 0; i < rows.Count; ++i)
		{
			string[] fields = rows[i];
			FusionData data = new FusionData(
				int.Parse(fields[0], CultureInfo.InvariantCulture),
				int.Parse(fields[1], CultureInfo.InvariantCulture),
				ParseInts(fields[2]));

			recipes.Add(data.ID, data);
		}
		return recipes;
	}

	/// <summary>
	/// Row 0 is the header, then one rank per row, in ascending RequiredEXP: ID, required EXP,
	/// title, and the bonus HP, DMG, EVA and ACC.
	/// </summary>
	private static Dictionary<int, RankData> LoadRankDB()
	{
		Dictionary<int, RankData> ranks = new Dictionary<int, RankData>();
		List<string[]> rows = ReadTable("Data/DB - RankDB");
		for (int i = 0; i < rows.Count; ++i)
		{
			string[] fields = rows[i];
			RankData data = new RankData();
			data.ID = int.Parse(fields[0], CultureInfo.InvariantCulture);
			data.RequiredEXP = int.Parse(fields[1], CultureInfo.InvariantCulture);
			data.TitleName = fields[2];
			data.Bonus.HP = int.Parse(fields[3], CultureInfo.InvariantCulture);
			data.Bonus.DMG = int.Parse(fields[4], CultureInfo.InvariantCulture);
			data.Bonus.EVA = float.Parse(fields[5], CultureInfo.InvariantCulture);
			data.Bonus.ACC = float.Parse(fields[6], CultureInfo.InvariantCulture);

			ranks.Add(data.ID, data);
		}
		return ranks;
	}

	/// <summary>
	/// The comma fields of every row of the text asset after the header row, blank rows skipped.
	/// </summary>
	private static List<string[]> ReadTable(string path)
	{
		List<string[]> table = new List<string[]>();
		TextAsset textasset = Resources.Load(path) as TextAsset;
		string[] rows = textasset.text.Split('\n');
		for (int i = 1; i < rows.Length; ++i)
		{
			string row = rows[i].Trim();
			if (row.Length == 0)
			{
				continue;
			}
			table.Add(row.Split(','));
		}
		return table;
	}

	private static int[] ParseInts(string field)
	{
		string[] parts = field.Split('|');
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; ++i)
		{
			values[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
		}
		return values;
	}

	private static float[] ParseFloats(string field)
	{
		string[] parts = field.Split('|');
		float[] values = new float[parts.Length];
		for (int i = 0; i < parts.Length; ++i)
		{
			values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		}
		return values;
	}

	#region animation
	/// <summary>
	/// Puts the unit's animation library into target.Library, then calls onDone. The library comes
	/// from the bundle "&lt;unitName&gt;.unity3d" in StreamingAssets, whose main asset is a game
	/// object named after the unit carrying a tk2dSpriteAnimation; a library loaded before is
	/// reused. The load runs as a coroutine on a persistent helper, so it outlives the caller's
	/// scene. onDone is called exactly once, also when the bundle is missing or holds no library
	/// (target then keeps its library) and when target was destroyed meanwhile.
	/// </summary>
	public static void LoadAnimation(string unitName, tk2dSpriteAnimator target, Action onDone)
	{
		Loader.StartCoroutine(LoadAnimationRoutine(unitName, target, onDone));
	}

	/// <summary>
	/// Loads the unit's animation library as the overload with an Action does, then runs
	/// continuation as a coroutine on the same persistent helper. The continuation animates
	/// target, so it is dropped when target was destroyed meanwhile.
	/// </summary>
	public static void LoadAnimation(string unitName, tk2dSpriteAnimator target, IEnumerator continuation)
	{
		LoadAnimation(unitName, target, delegate
		{
			if (continuation != null && target != null)
			{
				Loader.StartCoroutine(continuation);
			}
		});
	}

	private static IEnumerator LoadAnimationRoutine(string unitName, tk2dSpriteAnimator target, Action onDone)
	{
		try
		{
			tk2dSpriteAnimation library;
			animLib.TryGetValue(unitName, out library);
			if (library == null)
			{
				string url = ZenvonixConstants.FILE_PATH + Application.streamingAssetsPath + "/" + unitName + ZenvonixConstants.BUNDLE_EXTENSION;
				WWW www = WWW.LoadFromCacheOrDownload(url, BUNDLE_VERSION);
				yield return www;

				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogError("Cannot load the animation of " + unitName + ": " + www.error);
				}
				else
				{
					AssetBundle bundle = www.assetBundle;
					if (bundle != null)
					{
						GameObject go = bundle.LoadAsset(unitName, typeof(GameObject)) as GameObject;
						if (go != null)
						{
							library = go.GetComponent<tk2dSpriteAnimation>();
						}
						// The loaded asset stays usable; the bundle is let go so it can be
						// loaded again later.
						bundle.Unload(false);
					}
					if (library != null)
					{
						animLib[unitName] = library;
					}
					else
					{
						Debug.LogError("The bundle of " + unitName + " holds no animation");
					}
				}
				www.Dispose();
			}

			if (library != null && target != null)
			{
				target.Library = library;
			}
		}
		finally
		{
			if (onDone != null)
			{
				onDone();
			}
		}
	}

	/// <summary>
	/// One of the libraries loaded since the last ClearAnimLib, or null when there is none.
	/// </summary>
	public static tk2dSpriteAnimation GetRandomAnim()
	{
		List<tk2dSpriteAnimation> libraries = new List<tk2dSpriteAnimation>();
		foreach (tk2dSpriteAnimation library in animLib.Values)
		{
			if (library != null)
			{
				libraries.Add(library);
			}
		}

		if (libraries.Count == 0)
		{
			return null;
		}

		return libraries[UnityEngine.Random.Range(0, libraries.Count)];
	}

	/// <summary>
	/// Drops the libraries that were destroyed meanwhile, so they are loaded afresh next time.
	/// </summary>
	public static void ClearUnusedUnitSprite()
	{
		List<string> gone = new List<string>();
		foreach (KeyValuePair<string, tk2dSpriteAnimation> kvp in animLib)
		{
			if (kvp.Value == null)
			{
				gone.Add(kvp.Key);
			}
		}

		for (int i = 0; i < gone.Count; ++i)
		{
			animLib.Remove(gone[i]);
		}
	}

	/// <summary>
	/// Forgets every loaded library; animators that hold one keep it.
	/// </summary>
	public static void ClearAnimLib()
	{
		animLib.Clear();
	}

	private static AnimationLoader Loader
	{
		get
		{
			if (loader == null)
			{
				GameObject loaderObject = new GameObject("_ZenvonixData");
				UnityEngine.Object.DontDestroyOnLoad(loaderObject);
				loader = loaderObject.AddComponent<AnimationLoader>();
			}
			return loader;
		}
	}

	/// <summary>
	/// Runs the loading coroutines. It has nothing to show and nothing looks for it.
	/// </summary>
	private class AnimationLoader : MonoBehaviour
	{
	}
	#endregion
}
