/*
 * Runs the dungeon unit-selection screen. List items raise a static event that toggles them into a
 * fixed set of slots, and each slot is drawn by an animated sprite, a circle and a draw-order
 * helper at the same index. Show and Hide fade the panel through one coroutine that shares the
 * progress field t. Once the panel is shown, a per-frame input coroutine lets slot sprites be
 * dragged to swap or clicked to clear. Button actions start the battle, open help, or fade a
 * rewards panel whose entries are claimed through a box-opening animation, and these actions are
 * ignored while isAnimating is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectUnitDungeonController : MonoBehaviour {

	public UIPanel panel;
	public UIGrid grid;
	public UIScrollView scroll;
	public tk2dSpriteAnimator [] sprites;
	public UISprite [] circles;
	public Tk2dNGUIDrawOrder [] helpers;
	public GameObject disabler;
	
	private SelectUnitDungeonItem [] selectedUnits;
	
	public Camera guiCamera;
	
	/// <summary>
	/// Pauses the drag coroutine without ending it: cleared while the rewards panel is up and on
	/// Hide, set again when the rewards panel closes or a show fade finishes.
	/// </summary>
	private bool inputEnabled;
	/// <summary>
	/// Bit mask with only the Character layer set, built in Start.
	/// </summary>
	private int characterMask;
	
	private bool isAnimating;
	private bool isShowing;
	/// <summary>
	/// Fade progress in seconds, from 0 to 0.3, kept between calls so a Hide issued mid-fade
	/// continues back down from the current alpha.
	/// </summary>
	private float t;
	
	public DungeonInfoPopup info;


	[Header("Rewards")]
	public UIPanel rewardPanel;
	public UIWidget rewardPaper;
	public GameObject rewardBack;
	public UILabel [] rewardRequirements;
	public UILabel [] rewardLabels;
	public Color textColorCurrent;
	public Color textColorDisabled;
	public Color textColorClaimed;
	public UISprite [] rewardFrames;
	public Color frameColorCurrent;
	public Color frameColorDisabled;
	public Color frameColorClaimed;
	public UILabel currentBest;
	public UILabel bestRequirement;
	public UISprite chestReward;
	public UISprite unitReward;
	public GameObject claimButton;
	public GameObject claimBlocker;
	private bool isClaiming;
	public GameObject requirementFrame;
	public GameObject requirementWaveFrame;
	public GameObject claimed;
	
	/// <summary>
	/// Reward index loaded by UpdateRewardList and read by PlayClaimAnimation to choose what to
	/// grant.
	/// </summary>
	private int highlightIndex;
	
	private OpenBoxController openBoxController;
	
	public Shader defaultShader;
	
	[Header("Reward Data")]
	public PlayerReward [] rewards;
	
	
	/// <summary>
	/// Builds the layer mask and slot array, clears the slots and hooks the static events;
	/// OpenBoxController is looked up once for reward claims.
	/// </summary>
	private void Start() {
		int characterLayer = LayerMask.NameToLayer("Character");
		// Raycasts in EnableInput use this mask, so only objects on the Character layer, which the
		// slot sprites are moved to below, can be hit.
		this.characterMask = 1 << characterLayer;
		
		for (int i = 0; i < sprites.Length; i++) {
			sprites[i].gameObject.layer = characterLayer;
		}
		
		// One slot per sprite; circles and helpers are read with the same index, so those arrays
		// need at least as many entries.
		selectedUnits = new SelectUnitDungeonItem [this.sprites.Length];
		
		EmptySelectedUnits();
		
		// Static events outlive this object, which is why OnDestroy removes both handlers.
		SelectUnitDungeonItem.ButtonPressed += HandleButtonPressed;
		SelectUnitDungeonButton.Pressed += HandlePressed;
		
		this.openBoxController = FindObjectOfType<OpenBoxController>();
	}
	
	private void OnDestroy() {
		SelectUnitDungeonItem.ButtonPressed -= HandleButtonPressed;
		SelectUnitDungeonButton.Pressed -= HandlePressed;
	}
	
	private void HandlePressed(SelectUnitDungeonButton.ACTION	action) {
		// Actions are ignored while a panel or rewards fade is running.
		if (isAnimating) {
			return;
		}
	
		switch (action) {
		case SelectUnitDungeonButton.ACTION.BEGIN:
			BeginBattle();
			break;
		
		case SelectUnitDungeonButton.ACTION.HELP:
			info.Trigger();
			break;
			
		case SelectUnitDungeonButton.ACTION.REWARD_SHOW:
			ShowRewards();
			break;
		case SelectUnitDungeonButton.ACTION.REWARD_HIDE:
			HideRewards();
			break;
			
		case SelectUnitDungeonButton.ACTION.REWARD_CLAIM:
			Claim();
			break;
		}
	}
	
	#region Selected Items
	public static event System.Action<SelectUnitDungeonItem, bool> SelectedChanged;
	
	
	/// <summary>
	/// Deselects each filled slot's list item and clears the slot; the null check covers a call
	/// made before Start has sized the array.
	/// </summary>
	private void EmptySelectedUnits() {
		if (selectedUnits == null) {
			return;
		}
	
		for (int i = 0; i < selectedUnits.Length; i++) {
			if (selectedUnits[i] != null) {
				selectedUnits[i].Select(false);
			}
			
			selectedUnits[i] = null;
		}
	}
	
	//Find empty index or the lastest index if all are occupied
	private int FindEmptyIndex() {
		for (int i = 0; i < selectedUnits.Length; i++) {
			if (selectedUnits[i] == null) {
				return i;
			}
		}
		
		// Example: with three slots all filled this returns 2, so a new pick replaces the last
		// slot.
		return selectedUnits.Length - 1;
	}
	
	//Unselect and set empty
	bool RemoveSameItem(SelectUnitDungeonItem item) {
		// Returns true when the item already occupied a slot, which makes a second press on a list
		// item act as a toggle.
		for (int i = 0; i < selectedUnits.Length; i++) {
			if (selectedUnits[i] == item) {
				item.Select(false);
				
				selectedUnits[i] = null;
				
				AzureSoundManager2D.PlaySFX("SFX_Unassign");

				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Maps a raycast-hit object back to its slot, or -1 when it is not one of the slot sprites.
	/// </summary>
	private int GetIndex(GameObject spriteObject) {
		for (int i = 0; i < sprites.Length; i++) {
			if (sprites[i].gameObject == spriteObject) {
				return i;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Called for a click on a slot sprite; UpdateSelected then hides the now empty sprite.
	/// </summary>
	private void RemoveSelected(int index) {
		if (selectedUnits[index] != null) {
			selectedUnits[index].Select(false);
		}
		
		selectedUnits[index] = null;
		
		UpdateSelected();
		
		AzureSoundManager2D.PlaySFX("SFX_Unassign");
	}
	
	/// <summary>
	/// Swapping with an empty slot moves the unit into it and leaves the original slot empty.
	/// </summary>
	private void SwapSelectedIndex(int index1, int index2) {
		SelectUnitDungeonItem temp = this.selectedUnits[index1];
		selectedUnits[index1] = selectedUnits[index2];
		selectedUnits[index2] = temp;
		
		UpdateSelected();
		
		AzureSoundManager2D.PlaySFX("SFX_Assign");
	}
	
	//Handles button press
	private void HandleButtonPressed(SelectUnitDungeonItem selected) {
		// An item already in a slot is removed. Otherwise it takes the first free slot, and when
		// none is free it replaces the last slot's unit, whose overlay is reset first.
		if (RemoveSameItem(selected) == false) {
			int index = FindEmptyIndex();
			
			if (selectedUnits[index] != null) {
				selectedUnits[index].Select(false);
			}
			
			selectedUnits[index] = selected;
			selected.Select(true);
			
			AzureSoundManager2D.PlaySFX("SFX_Assign");
		}
		
		UpdateSelected();
	}
	
	/// <summary>
	/// Redraws every slot: empty ones get scale zero and the plain circle, and filled ones reload
	/// the unit's animation. The disabler is active whenever at least one slot is empty.
	/// </summary>
	private void UpdateSelected() {
		bool isFull = true;
	
		for (int i = 0; i < selectedUnits.Length; i++) {
			bool isEmpty = selectedUnits[i] == null;
		
			//3D anim
			sprites[i].Sprite.scale = isEmpty ? Vector3.zero : sprites[i].Sprite.scale;
			
			circles[i].spriteName = isEmpty ? "unit select.psd" : "unit select glow.psd";
			
			if (isEmpty == false) {
				string unitName = ZenvonixData.UnitDictionary[selectedUnits[i].unitID].Name;
				
				// A filled sprite keeps its current scale here; AnimateSprite, handed to the
				// loader, is where the scale becomes one.
				ZenvonixData.LoadAnimation(unitName, this.sprites[i], this.AnimateSprite(i));
			}
			else {
				isFull = false;
			}
		}
		
		disabler.SetActive(isFull == false);
	}
	
	private IEnumerator AnimateSprite(int index) {
		// sharedMaterial changes the material asset for every renderer that uses it, not a
		// per-sprite copy.
		this.sprites[index].gameObject.GetComponent<Renderer>().sharedMaterial.shader = this.defaultShader;
		this.sprites[index].gameObject.GetComponent<Renderer>().sharedMaterial.renderQueue = this.defaultShader.renderQueue;
		this.helpers[index].UpdateDrawOrder(false);

		this.sprites[index].Play("idle");					
		// Reads the slot again at run time, so a slot emptied before this runs stays hidden.
		this.sprites[index].Sprite.scale = selectedUnits[index] == null ? Vector3.zero : Vector3.one;
		
		yield return null;
	}
	#endregion
	
	
	/// <summary>
	/// Raises Reseted so list items recheck their unlock state, for example for a hero just
	/// unlocked by a claim, then re-lays out the grid and scroll. Unlike Reset, it keeps the
	/// current selection.
	/// </summary>
	private void RefreshUnitList() {
		if (Reseted != null) {
			Reseted();
		}
	
		grid.Reposition();
		scroll.ResetPosition();
		panel.Refresh();
	}
	
	public static event System.Action Reseted;
	
	/// <summary>
	/// Clears the selection and re-lays out the list before raising Reseted; Interpolate calls it
	/// one frame into a show fade.
	/// </summary>
	private void Reset() {
		disabler.SetActive(true);
		
		EmptySelectedUnits();
		UpdateSelected();
		
		grid.Reposition();
		scroll.ResetPosition();
		
		if (Reseted != null) {
			Reseted();
		}
	}
	
	#region Dragging
	//Dragging
	private IEnumerator EnableInput() {
		// Runs once per frame while isShowing holds and is started by Interpolate when a show fade
		// ends. A press on a filled slot sprite arms a drag, moving 10 pixels or more turns it
		// into a real drag, and release either swaps slots or clears the pressed slot.
		inputEnabled = true;
		
		Vector3 lastPos = Input.mousePosition;
		bool isDragging = false;
		
		int hitIndex = -1;
		GameObject hitObj = null;
		Vector3 objPos = Vector3.zero;
		
		while (isShowing) {
			// Stays alive but idle while the rewards panel has switched input off.
			if (inputEnabled == false) {
				yield return null;
				continue;
			}
		
			if (Input.GetMouseButtonDown(0)) {
				RaycastHit hit;
				
				if (Physics.Raycast(guiCamera.ScreenPointToRay(Input.mousePosition), out hit, 1000.0f, characterMask)) {
					lastPos = Input.mousePosition;
					
					GameObject spriteObject = hit.collider.gameObject;
					
					hitIndex = GetIndex(spriteObject);
					
					if (selectedUnits[hitIndex] != null) {
						//Drag started
						hitObj = spriteObject;
						objPos = spriteObject.transform.position;
						// With the dragged sprite's collider off, the drop raycast hits the slot
						// sprite underneath instead of the sprite being dragged.
						hitObj.GetComponent<Collider>().enabled = false;
					}
				}
				else {
					hitObj = null;
				}
			}
			else if (Input.GetMouseButton(0)) {
				if (hitObj != null) {
					if (isDragging == false) {
						float diffSqr = (Input.mousePosition - lastPos).sqrMagnitude;
						
						// Example: a move of 6 by 8 pixels gives 100 and starts the drag, while 6
						// by 7 gives 85 and does not.
						if (diffSqr >= 100.0f) {
							isDragging = true;
						}
					}
					
					if (isDragging) {
						//Drag
						Vector3 pos = Input.mousePosition;
						// Depth given to ScreenToWorldPoint, so the sprite follows the pointer at
						// a fixed distance from the GUI camera.
						pos.z = -51.0f;
						
						hitObj.transform.position = guiCamera.ScreenToWorldPoint(pos);
					}
				}
			}
			// Checked on its own, so a release in the frame of the press still ends it.
			if (Input.GetMouseButtonUp(0)) {
				if (hitObj != null) {
					// A drag snaps the sprite back to its start and swaps its slot with the slot
					// sprite under the pointer; a press released without enough movement clears
					// the slot instead.
					if (isDragging) {
						//Drop
						hitObj.transform.position = objPos;
					
						RaycastHit hit;
						
						if (Physics.Raycast(guiCamera.ScreenPointToRay(Input.mousePosition), out hit, 1000.0f, characterMask)) {
							SwapSelectedIndex(hitIndex, GetIndex(hit.collider.gameObject));
						}
					}
					else {
						//Click
						RemoveSelected(hitIndex);
					}
					
					isDragging = false;
					
					hitObj.GetComponent<Collider>().enabled = true;
				}
			}
			
			yield return null;
		}
		
		// Hide ended the loop mid-drag, so the sprite's position and collider are restored here.
		if (isDragging) {
			hitObj.GetComponent<Collider>().enabled = true;
			hitObj.transform.position = objPos;
		}
		
		inputEnabled = false;
	}
	#endregion
	
	#region Animation methods
	public void Show() {
		isShowing = true;

		// A fade already running reads isShowing every frame, so it turns around instead of a
		// second coroutine being started.
		if (isAnimating == false) {
			StartCoroutine(this.Interpolate());
		}
	}
	
	public void Hide() {
		isShowing = false;
		// Input stops at once, before the fade out begins.
		inputEnabled = isShowing;

		if (isAnimating == false) {
			StartCoroutine(this.Interpolate());
		}
	}
	
	public void ShowRewards() {
		if (isAnimating == false) {
			StartCoroutine(this.InterpolateReward(true));
		}
	}
	
	public void HideRewards() {
		if (isAnimating == false) {
			StartCoroutine(this.InterpolateReward(false));
		}
	}
	
	/// <summary>
	/// Fades the rewards panel over 0.3 s using its own local t. Drag input is off while it runs,
	/// stays off while rewards are shown, and comes back only after a hide.
	/// </summary>
	private IEnumerator InterpolateReward(bool show) {
		this.isAnimating = true;
		this.inputEnabled = false;
		
		float dur = 0.3f;
		float t = 0.0f;
		
		this.currentBest.text = "WAVE " + Data.LoadDungeonBest();
		
		if (show) {
			this.UpdateRewardList();
		}

		// Activated first so a fade out is visible, then set to the final state at the end.
		rewardPanel.gameObject.SetActive(true);
		
		while (t < dur) {
			t += Time.deltaTime;
			
			if (t > dur) {
				t = dur;
			}
			
			this.rewardPanel.alpha = show ? t / dur : 1.0f - t / dur;
			
			yield return null;
		}

		rewardPanel.gameObject.SetActive(show);
		
		this.isAnimating = false;
		
		if (show == false) {
			this.inputEnabled = true;
		}
	}
	
	/// <summary>
	/// Fades the main panel and slot sprites together between alpha 0 and 1 in 0.3 s. On show it
	/// waits one frame at the current alpha and then resets the selection and list; once a show
	/// finishes it starts EnableInput.
	/// </summary>
	private IEnumerator Interpolate() {
		isAnimating = true;
		
		float dur = 0.3f;
		
		panel.gameObject.SetActive(true);
		
		if (isShowing) {
			this.panel.alpha = t / dur;
			SetSpriteAlpha(this.panel.alpha);
			yield return null;
			
			Reset();
			grid.Reposition();
			panel.Refresh();
		}
		
		// Example: showing from t = 0.1 needs 0.2 s more, and the last step clamps t to 0.3 so
		// alpha ends exactly at 1.
		while (isShowing ? t < dur : t > 0.0f) {
			t += isShowing ? Time.deltaTime : -Time.deltaTime;
			
			if (isShowing ? t > dur : t < 0.0f) {
				t = isShowing ? dur : 0.0f;
			}
			
			this.panel.alpha = t / dur;
			SetSpriteAlpha(this.panel.alpha);
			
			yield return null;
		}
		
		this.panel.gameObject.SetActive(isShowing);
		
		inputEnabled = isShowing;
		
		if (inputEnabled) {
			StartCoroutine(EnableInput());
		}
		
		this.isAnimating = false;
		
	}
	
	/// <summary>
	/// Keeps the tk2d slot sprites, which the NGUI panel alpha does not reach, in step with the
	/// panel fade.
	/// </summary>
	private void SetSpriteAlpha(float alpha) {
		for (int i = 0; i < sprites.Length; i++) {
			Color color = this.sprites[i].Sprite.color;
			color.a = alpha;
			
			this.sprites[i].Sprite.color = color;
		}
	}
	#endregion
	
	/// <summary>
	/// Hands the battle scene its setup through Communicator's static fields, then loads that
	/// scene. Allies are built from each slot in order with the fixed values 5, 5, 5, and the enemy
	/// list holds MAX_UNIT_FORMATION null entries.
	/// </summary>
	private void BeginBattle() {
		List<Character> allies = new List<Character>(ZenvonixConstants.MAX_UNIT_FORMATION);
		
		for (int i = 0; i < selectedUnits.Length; i++) {
			allies.Add(new Character(selectedUnits[i].unitID, 5, 5, 5));
		}
		
		List<Character> enemies = new List<Character>(ZenvonixConstants.MAX_UNIT_FORMATION);
		
		for (int i = 0; i < ZenvonixConstants.MAX_UNIT_FORMATION; i++) {
			enemies.Add(null);
		}
		
		Communicator.Allies = allies;
		Communicator.Enemies = enemies;
		
		Communicator.AICanUseItem = false;
		Communicator.AICanOrganize = false;
		
		Communicator.FortressIndex = 0;
		Communicator.FortressIndexAttacker = 0;
		Communicator.FortressLevel = 0;
		Communicator.FortressType = FORTRESS_TYPE.GOLD;
		
		Communicator.Isolated = false;
		Communicator.IsAttacking = true;
		
		Communicator.CurrentRegion = (int)ZenvonixConstants.REGION.DUNGEON;
		Communicator.CurrentWeather = 0;
		Communicator.Mode = Communicator.GameMode.Dungeon;	
		
		Communicator.SetEnemyHeroPair(new HeroPair(), new HeroPair());
		
		// Fixed item counts for the battle, keyed by item id; Dictionary.Add throws on a repeated
		// key, so each id may appear only once.
		Dictionary<int, int> items = new Dictionary<int, int>();
		
		items.Add(1, 5);
		items.Add(2, 5);
		items.Add(3, 1);
		
		items.Add(5, 5);
		items.Add(6, 5);
		items.Add(7, 1);
		
		items.Add(10, 5);
		items.Add(8, 5);
		items.Add(9, 5);
		items.Add(11, 1);
		
		items.Add(4, 1);
		
		Communicator.Items = items;

		LoadingController.LoadLevel(ZenvonixConstants.SCENE_BATTLE);
	}
	
	#region Rewards
	/// <summary>
	/// isClaiming stays true until ClaimedCallback, so presses during the box animation start
	/// nothing.
	/// </summary>
	private void Claim() {
		if (!isClaiming) {
			StartCoroutine(PlayClaimAnimation());
		}
	}
	
	/// <summary>
	/// Grants the highlighted reward: equipment rewards open a box through PlayerController, and
	/// hero rewards unlock the hero. Progress is saved before the box animation starts, and
	/// OpenBoxController is given ClaimedCallback to call afterwards.
	/// </summary>
	private IEnumerator PlayClaimAnimation() {
		isClaiming = true;
		
		rewardPaper.gameObject.SetActive(false);
		rewardBack.SetActive(false);
		
		string spriteName = string.Empty;
		// Kept as is when the reward type matches neither case.
		int rewardID = 1;

		switch (rewards[highlightIndex].RewardType) {
		case PlayerReward.Type.Equipment:
			int chest = rewards[this.highlightIndex].RewardValue;
		
			spriteName = ZenvonixConstants.CHEST_SPRITE_NAMES[(ZenvonixConstants.CHEST)chest];
			
			// A chest value of 6 opens a mystery box; the returned id is what the box animation
			// reveals.
			rewardID = (ZenvonixConstants.CHEST)chest == ZenvonixConstants.CHEST.MYSTERY ? PlayerController.Instance.OpenMysteryBox() : PlayerController.Instance.OpenEquipmentBox(chest);
			
			break;
		case PlayerReward.Type.Hero:
			spriteName = ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.CHARACTER];
			
			rewardID = rewards[this.highlightIndex].RewardValue;
			
			Data.UnlockHero(rewardID);
			break;
		}
		
		Data.SaveRewardDungeon();
		
		openBoxController.Animate(spriteName, rewardID, this.ClaimedCallback);
		
		yield break;
	}
	
	/// <summary>
	/// Restores the reward paper, moves the highlight on, and refreshes the unit list so a newly
	/// unlocked hero's item can reappear.
	/// </summary>
	private void ClaimedCallback() {
		this.UpdateRewardList();
		
		rewardPaper.gameObject.SetActive(true);
		rewardBack.SetActive(true);
		
		this.RefreshUnitList();
		
		isClaiming = false;
	}
	
	/// <summary>
	/// Entries before the index returned by Data are drawn as claimed.
	/// </summary>
	private void UpdateRewardList() {
		this.highlightIndex = Data.GetRewardDungeonIndex();
		
		this.UpdateRewardList(highlightIndex);
	}
	
	/// <summary>
	/// Example with three rewards and idx = 1: entry 0 reads Claimed, entry 1 is current and entry
	/// 2 is disabled. The claim blocker is active when the best wave is below the current
	/// requirement.
	/// </summary>
	private void UpdateRewardList(int idx) {
		for (int i = 0; i < this.rewards.Length; i++) {
			this.rewardRequirements[i].text = "WAVE " + this.rewards[i].Requirement;
			
			Color color = Color.white;
			Color frameColor = Color.white;
			
			if (idx > i) {
				this.rewardLabels[i].text = "Claimed";
				
				color = this.textColorClaimed;
				frameColor = this.frameColorClaimed;
			}
			else {
				this.rewardLabels[i].text = this.rewards[i].RewardName;
				
				color = idx == i ? this.textColorCurrent : this.textColorDisabled;
				frameColor = idx == i ? this.frameColorCurrent : this.frameColorDisabled;
			}
			
			this.rewardFrames[i].color = frameColor;
			
			this.rewardLabels[i].color = color;
			this.rewardRequirements[i].color = color;
		}
		
		// An idx of rewards.Length or more means every reward is claimed: the claim button hides
		// and the claimed marker shows.
		bool hasRemaining = idx < this.rewards.Length;
		
		this.claimBlocker.SetActive(hasRemaining ? this.rewards[idx].Requirement > Data.LoadDungeonBest() : false);
		this.claimButton.SetActive(hasRemaining);
		
		this.requirementWaveFrame.SetActive(hasRemaining);
		this.requirementFrame.SetActive(hasRemaining);
		this.claimed.SetActive(!hasRemaining);
		
		// Clamped so the requirement and icon below show the last reward instead of indexing past
		// the array.
		if (idx >= this.rewards.Length) {
			idx = this.rewards.Length - 1;
		}
		
		this.bestRequirement.text = "WAVE " + this.rewards[idx].Requirement;
		
		switch (rewards[idx].RewardType) {
		case PlayerReward.Type.Equipment:
			this.chestReward.gameObject.SetActive(true);
			this.chestReward.spriteName = ZenvonixConstants.CHEST_SPRITE_NAMES[(ZenvonixConstants.CHEST)this.rewards[idx].RewardValue];
			this.unitReward.gameObject.SetActive(false);
			break;
		case PlayerReward.Type.Hero:
			this.chestReward.gameObject.SetActive(false);
			this.unitReward.gameObject.SetActive(true);
			break;
		}
	}
	#endregion
}
