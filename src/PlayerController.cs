using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's wallet and equipment. The saved data is the truth: each scene's PlayerController
/// reads it on Awake, and every change is written back through Data at once, so nothing is lost
/// between scenes. A scene without one gets one on the first use of Instance.
/// </summary>
public class PlayerController : MonoBehaviour
{
	private static PlayerController instance;

	private int emerald;
	private int sapphire;
	/// <summary>
	/// Owned equipment: item id to count. An id whose count falls to 0 is removed.
	/// </summary>
	private Dictionary<int, int> inventory = new Dictionary<int, int>();

	/// <summary>
	/// Raised with the new total after every change and after Load.
	/// </summary>
	public static event Action<int> EmeraldChanged;
	public static event Action<int> SapphireChanged;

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
				GameObject obj = new GameObject("_PlayerController");
				instance = obj.AddComponent<PlayerController>();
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
	/// Reads currencies and equipment from the save, then raises EmeraldChanged and
	/// SapphireChanged.
	/// </summary>
	public void Load()
	{
		emerald = Data.LoadEmerald();
		sapphire = Data.LoadSapphire();
		inventory = Data.LoadEquipments();

		if (EmeraldChanged != null)
		{
			EmeraldChanged(emerald);
		}
		if (SapphireChanged != null)
		{
			SapphireChanged(sapphire);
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
}
