using UnityEngine;


public class SelectUnitPVPItem : MonoBehaviour {
	public int unitID;
	public UISprite icon;
	public UILabel unitName;
	public UIButton overlay;
	public Color overlayColorNormal, overlayColorSelected;
	
	public static event System.Action<SelectUnitPVPItem> ButtonPressed;
	
	void Start()
	{
		UpdateItem();
	}
	
	void OnDestroy() {
		
	}

	/// <summary>
	/// Hides the item when its unit is locked. Heroes and player units each have their own unlock
	/// check; any other category is always shown.
	/// </summary>
	public void UpdateItem() {
		string spriteName = ZenvonixData.UnitDictionary[unitID].Name;
		bool isHero = ZenvonixData.UnitDictionary[unitID].IsHero();
		bool isPlayer = ZenvonixData.UnitDictionary[unitID].Category == ZenvonixConstants.UNIT_CATEGORY_SPECIAL;
		bool isOpen = isHero ?
			                Data.IsHeroUnlocked(unitID):
			                 isPlayer?
				                Data.IsUnitUnlocked(unitID):
							    true;
		// Deactivating here also stops Start from running again, so a later UpdateItem call must
		// come from outside to reveal it.
		gameObject.SetActive(isOpen);
		
		if (icon)
			icon.spriteName = spriteName;
		if (unitName)
			unitName.text = spriteName.Capitalize();
	}

	void HandleReseted ()
	{
		UpdateItem();
	}
	
	/// <summary>
	/// UpdateColor(false) applies the new default color at once instead of tweening to it.
	/// </summary>
	public void Select(bool selected) {
		if (overlay != null) {
			overlay.defaultColor = selected? overlayColorSelected : overlayColorNormal;
			overlay.UpdateColor(false);
		}
	}
	
	void OnClick()
	{
		if (ButtonPressed != null)
            ButtonPressed(this);
	}
}
