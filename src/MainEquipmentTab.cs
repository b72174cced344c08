using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One rarity tab of an equipment list: a tap reports it through TabSelected, and its list holds a
/// MainEquipmentItem for every item of that rarity, made on first use.
/// </summary>
public class MainEquipmentTab : MonoBehaviour
{
	public static event System.Action<MainEquipmentTab> TabSelected;

	/// <summary>
	/// The rarity listed, ZenvonixConstants.RARITY_COMMON to RARITY_COUNT.
	/// </summary>
	public int rarity = ZenvonixConstants.RARITY_COMMON;
	public UIScrollView scrollView;
	public UIGrid grid;
	/// <summary>
	/// The list, shown while the tab is the selected one.
	/// </summary>
	public GameObject root;

	private List<MainEquipmentItem> items;

	private List<MainEquipmentItem> Items
	{
		get
		{
			if (items == null)
			{
				MakeItems();
			}
			return items;
		}
	}

	public void Show()
	{
		root.SetActive(true);
		for (int i = 0; i < Items.Count; i++)
		{
			Items[i].Refresh();
		}
		grid.Reposition();
		scrollView.ResetPosition();
	}

	public void Hide()
	{
		root.SetActive(false);
	}

	/// <summary>
	/// Selects the first item that can be fused, that is with at least two pieces owned; false when
	/// there is none.
	/// </summary>
	public bool HighlightFirstItem()
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].OwnedAmount > 1)
			{
				Select(Items[i]);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Selects the first item with a piece owned; false when there is none.
	/// </summary>
	public bool HighlightFirstOwnedItem()
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].OwnedAmount > 0)
			{
				Select(Items[i]);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Selects the item with this id; false when the tab does not list it.
	/// </summary>
	public bool HighlightItem(int id)
	{
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].id == id)
			{
				Select(Items[i]);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Raises TabSelected, so the tab is shown, then selects the item.
	/// </summary>
	private void Select(MainEquipmentItem item)
	{
		if (TabSelected != null)
		{
			TabSelected(this);
		}
		item.Select();
	}

	void OnClick()
	{
		if (TabSelected != null)
		{
			TabSelected(this);
		}
		AzureSoundManager2D.PlaySFX("SFX_TabStatus");
	}

	/// <summary>
	/// One item per entry of ZenvonixData.Equipments for the rarity, in id order, under the grid:
	/// an icon that takes taps, a highlight frame and an owned-count label.
	/// </summary>
	private void MakeItems()
	{
		items = new List<MainEquipmentItem>();
		EquipmentData[] pool = ZenvonixData.Equipments[rarity - 1];
		for (int i = 0; i < pool.Length; i++)
		{
			GameObject go = new GameObject("MainEquipmentItem" + pool[i].ID);
			go.layer = gameObject.layer;
			go.transform.parent = grid.transform;
			go.transform.localScale = Vector3.one;

			GameObject frame = new GameObject("Highlight");
			frame.layer = gameObject.layer;
			frame.transform.parent = go.transform;
			frame.AddComponent<UISprite>();
			frame.SetActive(false);

			GameObject amount = new GameObject("Amount");
			amount.layer = gameObject.layer;
			amount.transform.parent = go.transform;

			MainEquipmentItem item = go.AddComponent<MainEquipmentItem>();
			item.id = pool[i].ID;
			item.icon = go.AddComponent<UISprite>();
			item.amountLabel = amount.AddComponent<UILabel>();
			item.highlight = frame;
			go.AddComponent<BoxCollider>();

			items.Add(item);
		}
	}
}
