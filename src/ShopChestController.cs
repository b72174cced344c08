/*
 * Drives the chest shop panel. It takes the currency for a confirmed chest purchase, hides itself
 * and opens the box through PlayerController. It then raises BoxPurchased with the chest sprite,
 * the reward id and PurchasedCallback, which shows the shop again. Show and Hide fade the panel
 * and tweener through one coroutine, and the IsAnimating setter broadcasts each busy change
 * through Animated. A Show or Hide that arrives mid-fade is refused and returns null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopChestController : MainMenuGUIController {
	
	public static event System.Action<bool> Animated;
	public static event System.Action<string, int, System.Action> BoxPurchased;

	public AzureTweener tweener;
	public GameObject root;
	public UIPanel panel;
	
	public UIScrollView scroll; 
	
	public GameObject epicBox;
	public GameObject charBox;
	public GameObject promoBox;
	
	private PlayerController player;

	public UIDragScrollView [] drags;

	private bool isAnimating;

	private bool isShowing;
	/// <summary>
	/// Fade position in seconds, kept between fades.
	/// </summary>
	private float t;
	
	/// <summary>
	/// Setter only; the class reads the private field directly.
	/// </summary>
	public bool IsAnimating {
		set {
			isAnimating = value;
			
			if (Animated != null) {
				Animated(isAnimating);
			}
		}
	}
	
	private void OnDestroy() {
		ShopChestButton.ChestPurchased -= HandleChestPurchased;
	}
	
	private void Start() {
		ShopChestButton.ChestPurchased += HandleChestPurchased;
		
		if (!player) {
			player = FindObjectOfType<PlayerController>();
		}
	}
	
	private void HandleChestPurchased(ShopChestButton.ACTION action) {
		//Block while busy
		if (isAnimating) {
			// A purchase arriving mid-fade is dropped before any currency is taken.
			return;
		}
		
		int price = ZenvonixConstants.SHOP_PRICE[action];
		// Character, starter and random legend chests cost sapphire; all others cost emerald.
		bool isEmerald = true;
		
		switch (action) {
		case ShopChestButton.ACTION.CHEST_CHARACTER:
		case ShopChestButton.ACTION.CHEST_STARTER:
		case ShopChestButton.ACTION.CHEST_RANDOM_LEGEND:
			isEmerald = false;
			break;
		}
		
		// Checked again at purchase time; when the check fails, nothing is charged or opened.
		if (isEmerald ? player.CanReduceEmerald(price) : player.CanReduceSapphire(price)) {
			//Reduce the currency
			
			if (isEmerald) {
				player.ReduceEmerald(price);
			}
			else {
				player.ReduceSapphire(price);
			}
			
			AzureSoundManager2D.PlaySFX("SFX_Purchase");
			
			switch (action) {
			case ShopChestButton.ACTION.CHEST_COMMON:
				// Each box case hides the shop first, and the box is opened only inside the
				// subscriber check.
				Hide();
				
				//Get equipment index, add equipment
				if (BoxPurchased != null) {
					BoxPurchased(ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.COMMON], player.OpenEquipmentBox((int)ZenvonixConstants.CHEST.COMMON), PurchasedCallback);
				}
				break;
			case ShopChestButton.ACTION.CHEST_UNCOMMON:
				Hide();
				
				//Get equipment index, add equipment
				if (BoxPurchased != null) {
					BoxPurchased(ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.UNCOMMON], player.OpenEquipmentBox((int)ZenvonixConstants.CHEST.UNCOMMON), PurchasedCallback);
				}
				break;
			case ShopChestButton.ACTION.CHEST_RARE:
				Hide();
				
				//Get equipment index, add equipment
				if (BoxPurchased != null) {
					BoxPurchased(ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.RARE], player.OpenEquipmentBox((int)ZenvonixConstants.CHEST.RARE), PurchasedCallback);
				}
			
				break;
			case ShopChestButton.ACTION.CHEST_EPIC:
				Hide();
				
				//Get equipment index, add equipment
				if (BoxPurchased != null) {
					BoxPurchased(ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.EPIC], player.OpenEquipmentBox((int)ZenvonixConstants.CHEST.EPIC), PurchasedCallback);
				}
				break;
			case ShopChestButton.ACTION.CHEST_CHARACTER:
				Hide();
				
				if (BoxPurchased != null) {
					BoxPurchased(ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.CHARACTER], player.OpenHeroBox(), PurchasedCallback);
				}
				break;
			case ShopChestButton.ACTION.CHEST_RANDOM_LEGEND:
				Hide();
				
				if (BoxPurchased != null) {
					BoxPurchased(ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.LEGEND], player.OpenMysteryBox(), PurchasedCallback);
				}
				break;
			case ShopChestButton.ACTION.CHEST_STARTER:
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns the running coroutine so a caller can yield on it, or null while a fade is in
	/// progress. Music drops to 0.4 volume while the shop is open.
	/// </summary>
	public override Coroutine Show() {
		if (isAnimating == false) {
			this.isShowing = true;

			AzureSoundManager2D.SetBGMVolume(0.4f, true);
			
			return StartCoroutine(this.Interpolate());
		}
		
		return null;
	}
	
	/// <summary>
	/// Restores music volume to 1 for the menu behind the shop.
	/// </summary>
	public override Coroutine Hide() {
		if (isAnimating == false) {
			this.isShowing = false;

			AzureSoundManager2D.SetBGMVolume(1.0f, true);
			
			return StartCoroutine(this.Interpolate());
		}
		
		return null;
	}
	
	/// <summary>
	/// Passed with BoxPurchased so the shop reopens once the box is handled.
	/// </summary>
	private void PurchasedCallback() {
		Show();
	}
	
	/// <summary>
	/// A null array is treated as nothing to toggle.
	/// </summary>
	private void EnableDrag(bool enable) {
		if (drags == null) {
			return;
		}
	
		for (int i = 0; i < drags.Length; i++) {
			this.drags[i].enabled = enable;
		}
	}
	
	/// <summary>
	/// For the length of the fade it disables dragging and cancels any pending chest confirmation;
	/// on show, the character box appears only while some hero is still locked. After one frame it
	/// steps t toward tweener.Duration or zero, driving both the panel alpha and the tweener, then
	/// settles root, dragging and the menu-shown event.
	/// </summary>
	private IEnumerator Interpolate() {
		IsAnimating = true;
		
		root.SetActive(true);
		EnableDrag(false);
		
		ShopChestButton.StopConfirming();

		if (isShowing) {
			this.charBox.SetActive(Data.GetLockedHero().Count > 0);
			this.promoBox.SetActive(false);
		}
		
		scroll.ResetPosition();
		
		yield return null;
		
		float dur = tweener.Duration;
		
		while (isShowing ? t < dur : t > 0.0f) {
			t += isShowing ? Time.deltaTime : -Time.deltaTime;
			
			if (isShowing ? t > dur : t < 0.0f) {
				t = isShowing ? dur : 0.0f;
			}
			
			this.panel.alpha = t / dur;
			
			tweener.Interpolate(t);
			
			yield return null;			
		}
		
		scroll.ResetPosition();
		root.SetActive(isShowing);
		EnableDrag(isShowing);
		ThrowMenuShownEvent(this, isShowing);
		
		IsAnimating = false;

		// The back button is enabled half a second after a show completes, and never here after a
		// hide.
		yield return new WaitForSeconds(0.5f);
		
		if (isShowing) {
			AndroidBackButtonController.instance.isActive = true;
		}
	}
}
