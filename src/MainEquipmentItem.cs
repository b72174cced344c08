using UnityEngine;

/// <summary>
/// One equipment item in a MainEquipmentTab list: its icon, dark while the item is unknown to the
/// player, and its owned count. A tap reports it through EquipmentSelected.
/// </summary>
public class MainEquipmentItem : MonoBehaviour
{
	public static event System.Action<MainEquipmentItem> EquipmentSelected;

	/// <summary>
	/// The equipment id, a key of ZenvonixData.EquipmentDictionary.
	/// </summary>
	public int id;
	public UISprite icon;
	public UILabel amountLabel;
	public GameObject highlight;

	private UIAtlas atlas;

	/// <summary>
	/// The atlas holding the item's sprite, loaded once from Resources "Atlas/&lt;AtlasName&gt;".
	/// </summary>
	public UIAtlas Atlas
	{
		get
		{
			if (atlas == null)
			{
				atlas = Resources.Load<UIAtlas>(string.Format("Atlas/{0}", ZenvonixData.EquipmentDictionary[id].AtlasName));
			}
			return atlas;
		}
	}

	/// <summary>
	/// True once the item is the player's (PlayerController.HasOwnedEquipment); until then its name
	/// and stats are hidden.
	/// </summary>
	public bool Owned
	{
		get { return PlayerController.Instance.HasOwnedEquipment(id); }
	}

	/// <summary>
	/// The pieces of the item in the inventory.
	/// </summary>
	public int OwnedAmount
	{
		get { return PlayerController.Instance.GetEquipAmount(id); }
	}

	public void Highlight()
	{
		if (highlight)
		{
			highlight.SetActive(true);
		}
	}

	public void Unhighlight()
	{
		if (highlight)
		{
			highlight.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the item's sprite, white when owned and dark otherwise, and its owned count.
	/// </summary>
	public void Refresh()
	{
		if (icon)
		{
			icon.atlas = Atlas;
			icon.spriteName = ZenvonixData.EquipmentDictionary[id].Name + ".psd";
			icon.color = Owned ? Color.white : ZenvonixConstants.COLOR_EQUIP_LOCKED;
		}
		if (amountLabel)
		{
			int amount = OwnedAmount;
			amountLabel.text = amount > 0 ? "x" + amount : string.Empty;
		}
	}

	/// <summary>
	/// Selects this item as a tap on it would.
	/// </summary>
	public void Select()
	{
		if (EquipmentSelected != null)
		{
			EquipmentSelected(this);
		}
	}

	void OnClick()
	{
		Select();
		AzureSoundManager2D.PlaySFX("SFX_ITEM_BUTTON");
	}
}
