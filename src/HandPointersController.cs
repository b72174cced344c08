/*
 * Places a fixed set of hand pointers over allies or enemies, following the input controller's
 * state and selected character. Only PVP matches subscribe to those events, while the static Hide
 * and ShowSingle work in any mode through the instance set in Start. Pointer i always goes to
 * character i of the array passed in, so those arrays need at least as many entries as there are
 * pointers.
 */
using UnityEngine;

public class HandPointersController : MonoBehaviour {
	
	public HandPointer[] pointers;
	
	InGameInputController controller;
	
	InGameInputController.STATE currentState;
	
	InGameCharacter selectedChar;
	
	static HandPointersController instance;
	
	bool isPVP;
	
	public static HandPointersController Instance {
		get { return instance; }
	}
	
	void OnDestroy () {
		if( isPVP)
		{
			InGameInputController.Instance.StateChanged -= HandleStateChanged;
			InGameInputController.Instance.CharacterChanged -= HandleCharacterChanged;
		}
		// Clearing the instance turns the static helpers into no-ops.
		instance = null;
	}
	
	void Start () {
		instance = this;
		controller = InGameInputController.Instance;
		isPVP = Communicator.IsPVP;
		if( isPVP)
		{
			InGameInputController.Instance.StateChanged += HandleStateChanged;
			InGameInputController.Instance.CharacterChanged += HandleCharacterChanged;
		}
	}
	
	void HandleCharacterChanged (InGameCharacter selected) {
		selectedChar = selected;
		// In ORGANIZE, selecting a character hides every pointer; clearing the selection shows all
		// living allies, reserve included.
		if(currentState == InGameInputController.STATE.ORGANIZE)
		{
			if(selected != null)
				HideAll();
			else
				ShowPointers(controller.allies, true);
		}
	}
	
	void HandleStateChanged (InGameInputController.STATE state) {
		currentState = state;
		
		switch(state) {
		
		case InGameInputController.STATE.NONE:
			// With no selection, only living allies whose range is not R get a pointer.
			if(selectedChar == null)
				ShowPointers(controller.allies, false);
			else
				HideAll();
			break;
		
		case InGameInputController.STATE.ORGANIZE:
			ShowPointers(controller.allies, true);
			break;
		
		case InGameInputController.STATE.TARGETING:
			// Reads selectedChar.IsMelee, so a character must be selected before TARGETING begins.
			ShowTargetPointers(controller.enemies, selectedChar.IsMelee);
			break;
		
		case InGameInputController.STATE.TARGETING_ITEM:
			ShowPointers(controller.allies, false);
			break;
		
		case InGameInputController.STATE.TARGETING_SKILL:
			ShowTargetPointers();
			break;
		
		default:
			HideAll();
			break;
		}
	}
	
	public static void Hide () {
		if(instance != null)
			instance.HideAll();
	}
	
	public static void ShowSingle (InGameCharacter chara) {
		if(instance != null)
			instance.ShowSinglePointer(chara);
	}
	
	public void HideAll () {
		for(int i = 0; i < pointers.Length; i++) {
			pointers[i].gameObject.SetActive(false);
		}
	}
	
	void ShowPointers(InGameCharacter[] chars, bool includeReserve) {
		for(int i = 0; i < pointers.Length; i++) {
			// With includeReserve every living ally is shown; without it, allies of range R are
			// skipped too.
			bool show = includeReserve
				? true
				: ! (chars[i].Range == CombatCharacter.CHARACTER_RANGE.R);
				show = ! chars[i].IsDead && show;
			if( show )
			{
				// Parenting makes the pointer follow the character. It sits one unit along
				// negative z, tilted 45°, and its tweener is reset so the bounce restarts.
				pointers[i].transform.parent = chars[i].transform;
				pointers[i].transform.localPosition = Vector3.back;
				pointers[i].transform.rotation = Quaternion.identity;
				pointers[i].transform.Rotate( 0, 0, 45 );
				pointers[i].tweener.Reset();
			}
			pointers[i].gameObject.SetActive(show);
		}
	}
	
	void ShowSinglePointer(InGameCharacter chara) {
		for(int i = 0; i < pointers.Length; i++) {
			// Only the first pointer is used; the rest are hidden.
			bool show = i == 0;
			if( show )
			{
				pointers[i].transform.parent = chara.transform;
				pointers[i].transform.localPosition = Vector3.back;
				pointers[i].transform.rotation = Quaternion.identity;
				pointers[i].transform.Rotate( 0, 0, 45 );
				pointers[i].tweener.Reset();
			}
			pointers[i].gameObject.SetActive(show);
		}
	}
	
	void ShowTargetPointers(InGameCharacter[] chars, bool frontOnly) {
		for(int i = 0; i < pointers.Length; i++) {
			// With frontOnly only range F counts; otherwise anything but range R. Dead enemies are
			// skipped, and target pointers tilt -45° instead of 45°.
			bool show = frontOnly
				? chars[i].Range == CombatCharacter.CHARACTER_RANGE.F
				: ! (chars[i].Range == CombatCharacter.CHARACTER_RANGE.R);
				show = ! chars[i].IsDead && show;
			if( show )
			{
				pointers[i].transform.parent = chars[i].transform;
				pointers[i].transform.localPosition = Vector3.back;
				pointers[i].transform.rotation = Quaternion.identity;
				pointers[i].transform.Rotate( 0, 0, -45 );
				pointers[i].tweener.Reset();
			}
			pointers[i].gameObject.SetActive(show);
		}
	}
	
	void ShowTargetPointers () {
		// Chooses by the target of the selected skill's first effect. Target kinds not listed
		// leave the pointers as they were.
		switch( controller.SelectedSkill.Effects[0][0].Target ) {
		case ZenvonixConstants.TARGET_ALLIES:
		case ZenvonixConstants.TARGET_ALLY:
			ShowPointers(controller.allies, false);
			break;
		
		case ZenvonixConstants.TARGET_ENEMY:
		case ZenvonixConstants.TARGET_ENEMIES:
		case ZenvonixConstants.TARGET_ENEMYROW:
		case ZenvonixConstants.TARGET_ENEMIES_RANDOM3:
		case ZenvonixConstants.TARGET_ENEMYCOLUMN:
			ShowTargetPointers(controller.enemies, selectedChar.IsMelee);
			break;
		
		case ZenvonixConstants.TARGET_SELF:
			ShowSinglePointer(selectedChar);
			break;
		}
	}
}
