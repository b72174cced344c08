/*
 * Represents one unit in the dungeon selection list. It shows or hides itself by the unit's unlock
 * state, tints its overlay when chosen, and raises a static event on click that the selection
 * controller uses to fill or clear a slot.
 */
using UnityEngine;

public class SelectUnitDungeonItem : MonoBehaviour {

	public int unitID;
	
	public UISprite icon;
	public UILabel unitName;
	public UIButton overlay;
	
	public Color overlayColorNormal;
	public Color overlayColorSelected;
	
	public static event System.Action<SelectUnitDungeonItem> ButtonPressed;
	
	private void Start() {
		UpdateItem();
		
		// Subscribed even when UpdateItem has just deactivated the object, so a later Reseted can
		// show the item again.
		SelectUnitDungeonController.Reseted += HandleReseted;
	}
	
	private void OnDestroy() {
		SelectUnitDungeonController.Reseted -= HandleReseted;
	}
	
	private void UpdateItem() {
		string name = ZenvonixData.UnitDictionary[unitID].Name;
		
		bool isHero = ZenvonixData.UnitDictionary[unitID].IsHero();
		bool isPlayer = ZenvonixData.UnitDictionary[unitID].Category == ZenvonixConstants.UNIT_CATEGORY_SPECIAL;
		// Heroes show only when unlocked, special-category units only when unlocked, and every
		// other unit always.
		bool isActive = isHero ? Data.IsHeroUnlocked(unitID) : isPlayer ? Data.IsUnitUnlocked(unitID) : true;
		
		gameObject.SetActive(isActive);
		
		if (icon) {
			icon.spriteName = name;
		}
		
		if (unitName) {
			unitName.text = HolyEmpireHelper.Capitalize(name);
		}
	}
	
	private void HandleReseted() {
		UpdateItem();
	}
	
	public void Select(bool selected) {
		if (this.overlay != null) {
			this.overlay.defaultColor = selected ? this.overlayColorSelected : this.overlayColorNormal;
			this.overlay.UpdateColor(false);
		}
	}
	
	private void OnClick() {
		if (ButtonPressed != null) {
			ButtonPressed(this);
		}
	}
}
