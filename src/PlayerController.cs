using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's wallet, rank EXP and equipment. The saved data is the truth: each scene's PlayerController
/// reads it on Awake, and every change is written back through Data at once, so nothing is lost
/// between scenes. A scene without one gets one on the first use of Instance.
/// </summary>
public class PlayerController : MonoBehaviour
{
	private static PlayerController instance;

	private int emerald;
	private int sapphire;
	private int exp;
	/// <summary>
	/// Owned equipment: item id to count. An id whose count falls to 0 is removed.
	/// </summary>
	private Dictionary<int, int> inventory = new Dictionary<int, int>();

	/// <summary>
	/// Raised with the new total after every change and after Load.
	/// </summary>
	public static event Action<int> EmeraldChanged;
	public static event Action<int> SapphireChanged;
	/// <summary>
	/// Raised with the new EXP total after every AddExp.
	/// </summary>
	public static event Action<int> EXPChanged;
	/// <summary>
	/// Raised with the EXP total when Load has read it from the save.
	/// </summary>
	public static event Action<int> EXPLoaded;

	public static PlayerController Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<PlayerController>();
			}
			if (instance == null)
			{
				GameObject playerObject = new GameObject("_PlayerController");
				instance = playerObject.AddComponent<PlayerController>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Forgets the current instance, so the next use of Instance finds or makes a fresh one that
	/// reads the saved data again.
	/// </summary>
	public static void SetNullInstance()
	{
		instance = null;
	}

	public int Emerald
	{
		get
		{
			return emerald;
		}
	}

	public int Sapphire
	{
		get
		{
			return sapphire;
		}
	}

	/// <summary>
	/// Rank EXP: the player's rank is the highest RankDictionary entry whose RequiredEXP it has
	/// reached.
	/// </summary>
	public int EXP
	{
		get
		{
			return exp;
		}
	}

	void Awake()
	{
		instance = this;
		Load();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Reads currencies, EXP and equipment from the save, then raises EmeraldChanged,
	/// SapphireChanged and EXPLoaded.
	/// </summary>
	public void Load()
	{
		emerald = Data.LoadEmerald();
		sapphire = Data.LoadSapphire();
		exp = Data.LoadEXP();
		inventory = Data.LoadEquipments();

		if (EmeraldChanged != null)
		{
			EmeraldChanged(emerald);
		}
		if (SapphireChanged != null)
		{
			SapphireChanged(sapphire);
		}
		if (EXPLoaded != null)
		{
			EXPLoaded(exp);
		}
	}

	public void AddEmerald(int amount)
	{
		emerald += amount;
		Data.SaveEmerald(emerald);
		if (EmeraldChanged != null)
		{
			EmeraldChanged(emerald);
		}
	}

	public void AddSapphire(int amount)
	{
		sapphire += amount;
		Data.SaveSapphire(sapphire);
		if (SapphireChanged != null)
		{
			SapphireChanged(sapphire);
		}
	}

	public void AddExp(int amount)
	{
		exp += amount;
		Data.SaveEXP(exp);
		if (EXPChanged != null)
		{
			EXPChanged(exp);
		}
	}

	/// <summary>
	/// The title of the player's rank: that of the highest rank whose RequiredEXP is at most EXP.
	/// </summary>
	public string GetRankName()
	{
		RankData reached = null;
		foreach (RankData rank in ZenvonixData.RankDictionary.Values)
		{
			if (rank.RequiredEXP <= exp && (reached == null || rank.RequiredEXP >= reached.RequiredEXP))
			{
				reached = rank;
			}
		}
		return reached != null ? reached.TitleName : string.Empty;
	}

	public bool CanReduceEmerald(int amount)
	{
		return emerald >= amount;
	}

	public void ReduceEmerald(int amount)
	{
		AddEmerald(-amount);
	}

	public bool CanReduceSapphire(int amount)
	{
		return sapphire >= amount;
	}

	public void ReduceSapphire(int amount)
	{
		AddSapphire(-amount);
	}

	/// <summary>
	/// Adds one piece of the equipment item.
	/// </summary>
	public void AddToInventory(int itemID)
	{
		int count;
		inventory.TryGetValue(itemID, out count);
		inventory[itemID] = count + 1;
		Data.SaveEquipments(inventory);
	}

	/// <summary>
	/// Takes one piece of the equipment item away; nothing happens when none is owned.
	/// </summary>
	public void RemoveFromInventory(int itemID)
	{
		int count;
		if (!inventory.TryGetValue(itemID, out count))
		{
			return;
		}

		if (count > 1)
		{
			inventory[itemID] = count - 1;
		}
		else
		{
			inventory.Remove(itemID);
		}
		Data.SaveEquipments(inventory);
	}

	/// <summary>
	/// How many pieces of the equipment item are owned; 0 when none.
	/// </summary>
	public int GetEquipAmount(int itemID)
	{
		int count;
		inventory.TryGetValue(itemID, out count);
		return count;
	}

	/// <summary>
	/// True when the item is the player's: a piece is in the inventory or a hero wears it. An item
	/// is shown as unknown until then.
	/// </summary>
	public bool HasOwnedEquipment(int itemID)
	{
		if (itemID == 0)
		{
			return false;
		}
		if (GetEquipAmount(itemID) > 0)
		{
			return true;
		}
		foreach (int heroID in ZenvonixConstants.DATA_HERO.Keys)
		{
			if (Data.LoadHeroEquipment(heroID) == itemID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Opens an equipment chest: adds one random item of the chest's pool and returns its id. The
	/// chest is a ZenvonixConstants.CHEST value; COMMON to GODLIKE draw from the items of rarity
	/// chest + 1 (ZenvonixData.Equipments[chest]), MYSTERY opens a mystery box.
	/// </summary>
	public int OpenEquipmentBox(int chest)
	{
		if (chest == (int)ZenvonixConstants.CHEST.MYSTERY)
		{
			return OpenMysteryBox();
		}

		EquipmentData[] pool = ZenvonixData.Equipments[chest];
		EquipmentData item = pool[UnityEngine.Random.Range(0, pool.Length)];
		AddToInventory(item.ID);
		return item.ID;
	}

	/// <summary>
	/// Opens a mystery box: a RARE, EPIC or LEGEND chest, drawn with ZenvonixConstants.GetMystery.
	/// Returns the id of the item added.
	/// </summary>
	public int OpenMysteryBox()
	{
		return OpenEquipmentBox(ZenvonixConstants.GetMystery());
	}

	/// <summary>
	/// Opens a hero chest: unlocks one random locked hero and returns its unit id, or 0 when every
	/// hero is already unlocked.
	/// </summary>
	public int OpenHeroBox()
	{
		List<int> locked = Data.GetLockedHero();
		if (locked.Count == 0)
		{
			return 0;
		}

		int heroID = locked[UnityEngine.Random.Range(0, locked.Count)];
		Data.UnlockHero(heroID);
		return heroID;
	}

	/// <summary>
	/// Fuses two pieces of the item. The fusion succeeds with the chance
	/// ZenvonixConstants.FUSION_SUCCESS_RATE gives for the item's rarity: the two pieces are used
	/// up and one random item of the next rarity is added. On failure a normal fusion loses the two
	/// pieces, a safe one keeps them. The gems are paid by the caller. Returns null, changing
	/// nothing, when fewer than two pieces are owned or the rarity cannot be fused.
	/// </summary>
	public FusionResult Fuse(int equipID, bool safe)
	{
		EquipmentData data;
		if (!ZenvonixData.EquipmentDictionary.TryGetValue(equipID, out data) || GetEquipAmount(equipID) < 2)
		{
			return null;
		}

		float rate;
		// The pool of the next rarity is Equipments[Rarity], since pools are indexed from rarity 1.
		if (!ZenvonixConstants.FUSION_SUCCESS_RATE.TryGetValue(data.Rarity, out rate)
			|| data.Rarity >= ZenvonixData.Equipments.Length
			|| ZenvonixData.Equipments[data.Rarity].Length == 0)
		{
			return null;
		}

		bool success = AzureRNG.TryChance(rate);
		int newItemID = equipID;
		if (success || !safe)
		{
			RemoveFromInventory(equipID);
			RemoveFromInventory(equipID);
		}
		if (success)
		{
			EquipmentData[] pool = ZenvonixData.Equipments[data.Rarity];
			newItemID = pool[UnityEngine.Random.Range(0, pool.Length)].ID;
			AddToInventory(newItemID);
		}
		return new FusionResult(equipID, newItemID, safe);
	}

	/// <summary>
	/// Makes the recipe's item: takes its sapphire cost and one piece of each material, then adds
	/// the item. Nothing changes when the sapphire or a material is missing.
	/// </summary>
	public void SpecialFuse(FusionData data)
	{
		if (!CanReduceSapphire(data.cost))
		{
			return;
		}
		for (int i = 0; i < data.requirements.Length; ++i)
		{
			if (GetEquipAmount(data.requirements[i]) < 1)
			{
				return;
			}
		}

		ReduceSapphire(data.cost);
		for (int i = 0; i < data.requirements.Length; ++i)
		{
			RemoveFromInventory(data.requirements[i]);
		}
		AddToInventory(data.ID);
	}
}
