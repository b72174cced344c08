using UnityEngine;
using System.Collections;

/// <summary>
/// The equipment screen of the main menu: the status of the hero selected in the hero gallery, and
/// the item that hero wears. It is opened by MainMenuButton SHOW_EQUIPMENT or SelectHeroDetailButton
/// SHOW and closed by HIDE_EQUIPMENT or HIDE, and fades its panel in and out; a Show or Hide during a
/// fade turns the fade round. SHOW_SKILLS and SHOW_EQUIPMENT switch its pages. EQUIP_UNEQUIP takes
/// the worn item off, back into the inventory, or, when the hero wears nothing, opens the item list;
/// EQUIP puts the picked item on, out of the inventory, and HIDE_EQUIP closes the list.
/// </summary>
public class MainEquipmentMenuController : MonoBehaviour
{
	public UIPanel panel;

	public UILabel heroName;
	public UILabel profile;
	/// <summary>
	/// The pages SHOW_SKILLS and SHOW_EQUIPMENT switch between; the equipment page shows first.
	/// </summary>
	public GameObject skillsPage;
	public GameObject equipmentPage;
	/// <summary>
	/// The worn item, and the label of the EQUIP_UNEQUIP button.
	/// </summary>
	public UISprite equipSprite;
	public UILabel equipName;
	public UILabel equipButtonLabel;

	/// <summary>
	/// The item list: one tab per rarity, the picked item's name and the EQUIP button, which takes
	/// taps only while a piece of the picked item is owned.
	/// </summary>
	public GameObject picker;
	public MainEquipmentTab[] tabs;
	public UILabel itemName;
	public SelectHeroDetailButton equipButton;

	private bool isAnimating;
	private bool shouldShow;
	private float t;

	/// <summary>
	/// The hero shown: the gallery's first hero until a SelectHeroButton is tapped.
	/// </summary>
	private int heroID;
	private MainEquipmentTab lastTab;
	private MainEquipmentItem selectedItem;

	/// <summary>
	/// Events are static, so handlers must be removed here or a destroyed controller would still
	/// receive them.
	/// </summary>
	void OnDestroy()
	{
		SelectHeroButton.ButtonPressed -= HandleHeroPressed;
		SelectHeroDetailButton.ButtonPressed -= HandleDetailButtonPressed;
		MainEquipmentTab.TabSelected -= HandleTabSelected;
		MainEquipmentItem.EquipmentSelected -= HandleEquipmentSelected;
	}

	void Start()
	{
		SelectHeroButton.ButtonPressed += HandleHeroPressed;
		SelectHeroDetailButton.ButtonPressed += HandleDetailButtonPressed;
		MainEquipmentTab.TabSelected += HandleTabSelected;
		MainEquipmentItem.EquipmentSelected += HandleEquipmentSelected;

		SelectHeroController gallery = FindObjectOfType<SelectHeroController>();
		if (gallery && gallery.heroes.Length > 0)
		{
			heroID = gallery.heroes[0].unitID;
		}
	}

	public void Show()
	{
		if (!shouldShow)
		{
			Refresh();
			ShowPage(true);
			picker.SetActive(false);
		}
		shouldShow = true;
		if (!isAnimating)
		{
			StartCoroutine(Interpolate());
		}
	}

	public void Hide()
	{
		shouldShow = false;
		if (!isAnimating)
		{
			StartCoroutine(Interpolate());
		}
	}

	IEnumerator Interpolate()
	{
		isAnimating = true;
		panel.gameObject.SetActive(true);

		float dur = 0.2f;
		while (shouldShow ? t < dur : t > 0)
		{
			t += shouldShow ? Time.deltaTime : -Time.deltaTime;
			if (shouldShow ? t > dur : t < 0)
			{
				t = shouldShow ? dur : 0;
			}
			panel.alpha = t / dur;
			yield return null;
		}

		panel.gameObject.SetActive(shouldShow);
		isAnimating = false;
	}

	void HandleHeroPressed(SelectHeroButton.ACTION action, int id, UI2DSprite sprite)
	{
		if (action == SelectHeroButton.ACTION.SELECT)
		{
			heroID = id;
		}
	}

	void HandleDetailButtonPressed(SelectHeroDetailButton.ACTION action)
	{
		switch (action)
		{
		case SelectHeroDetailButton.ACTION.SHOW:
			Show();
			break;
		case SelectHeroDetailButton.ACTION.HIDE:
			Hide();
			break;
		case SelectHeroDetailButton.ACTION.SHOW_SKILLS:
			ShowPage(false);
			break;
		case SelectHeroDetailButton.ACTION.SHOW_EQUIPMENT:
			ShowPage(true);
			break;
		case SelectHeroDetailButton.ACTION.EQUIP_UNEQUIP:
			if (Data.LoadHeroEquipment(heroID) > 0)
			{
				Wear(0);
			}
			else
			{
				ShowPicker();
			}
			break;
		case SelectHeroDetailButton.ACTION.EQUIP:
			if (selectedItem && selectedItem.OwnedAmount > 0)
			{
				Wear(selectedItem.id);
				picker.SetActive(false);
			}
			break;
		case SelectHeroDetailButton.ACTION.HIDE_EQUIP:
			picker.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// The hero wears the item, 0 for none: the new item leaves the inventory, the one worn before
	/// returns to it, and the save keeps what the hero wears.
	/// </summary>
	private void Wear(int equipID)
	{
		if (!Data.IsHeroUnlocked(heroID))
		{
			return;
		}

		int worn = Data.LoadHeroEquipment(heroID);
		if (equipID > 0)
		{
			PlayerController.Instance.RemoveFromInventory(equipID);
		}
		if (worn > 0)
		{
			PlayerController.Instance.AddToInventory(worn);
		}
		Data.SaveHeroEquipment(heroID, equipID);
		Refresh();
	}

	private void ShowPage(bool equipment)
	{
		equipmentPage.SetActive(equipment);
		skillsPage.SetActive(!equipment);
	}

	/// <summary>
	/// Opens the item list on the first owned item, or on the first tab with nothing picked.
	/// </summary>
	private void ShowPicker()
	{
		picker.SetActive(true);
		for (int i = 0; i < tabs.Length; i++)
		{
			if (tabs[i].HighlightFirstOwnedItem())
			{
				return;
			}
		}

		if (selectedItem)
		{
			selectedItem.Unhighlight();
			selectedItem = null;
		}
		itemName.text = string.Empty;
		equipButton.GetComponent<Collider>().enabled = false;
		if (tabs.Length > 0)
		{
			HandleTabSelected(tabs[0]);
		}
	}

	/// <summary>
	/// Fusion lists the same tab and item types, so only this screen's tabs and items are taken.
	/// </summary>
	void HandleTabSelected(MainEquipmentTab tab)
	{
		if (System.Array.IndexOf(tabs, tab) < 0)
		{
			return;
		}

		if (lastTab && lastTab != tab)
		{
			lastTab.Hide();
		}
		tab.Show();
		lastTab = tab;
	}

	void HandleEquipmentSelected(MainEquipmentItem item)
	{
		bool listed = false;
		for (int i = 0; i < tabs.Length; i++)
		{
			listed |= item.transform.parent == tabs[i].grid.transform;
		}
		if (!listed)
		{
			return;
		}

		if (selectedItem)
		{
			selectedItem.Unhighlight();
		}
		item.Highlight();
		selectedItem = item;

		int amount = item.OwnedAmount;
		itemName.text = item.Owned ? ZenvonixData.EquipmentDictionary[item.id].Name.Capitalize() + " x" + amount : "???";
		equipButton.GetComponent<Collider>().enabled = amount > 0;
	}

	/// <summary>
	/// Shows the hero's name and profile and the item worn, "NO EQUIPMENT" for none.
	/// </summary>
	private void Refresh()
	{
		heroName.text = ZenvonixData.UnitDictionary[heroID].Name.Capitalize();
		string text;
		profile.text = ZenvonixConstants.HERO_PROFILE.TryGetValue(heroID, out text) ? text : string.Empty;

		int worn = Data.LoadHeroEquipment(heroID);
		EquipmentData data = ZenvonixData.EquipmentDictionary[worn];
		equipSprite.gameObject.SetActive(worn > 0);
		equipSprite.atlas = Resources.Load<UIAtlas>(string.Format("Atlas/{0}", data.AtlasName));
		equipSprite.spriteName = data.Name + ".psd";
		equipName.text = worn > 0 ? data.Name.Capitalize() : "NO EQUIPMENT";
		equipButtonLabel.text = worn > 0 ? "UNEQUIP" : "EQUIP";
	}
}
