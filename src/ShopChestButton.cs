/*
 * Handles one chest offer in the shop. A click checks the matching currency, then fades in a
 * confirm widget over 0.2 s and fills a progress bar over PURCHASE_CONFIRM_DURATION; only a full
 * bar raises ChestPurchased. The static lastActive keeps the confirmations exclusive, and
 * StopConfirming cancels whichever one is running.
 */
using UnityEngine;
using System.Collections;

public class ShopChestButton : MonoBehaviour {
	public enum ACTION {
		CHEST_COMMON = 1,
		CHEST_UNCOMMON = 2,
		CHEST_RARE = 3,
		CHEST_EPIC = 4,
		CHEST_EPIC2 = 7,
		CHEST_CHARACTER = 5,
		CHEST_RANDOM_LEGEND = 6,
		CHEST_STARTER = 90
	};
	
	public ACTION action;
	
	public UILabel priceLabel;
	public UIWidget confirm;
	public UISprite progressBar;
	
	private bool isConfirming;

	/// <summary>
	/// Found once and shared by every button.
	/// </summary>
	private static PlayerController player;	
	private static ShopChestButton lastActive;
	
	public static event System.Action<ACTION> ChestPurchased;
	
	
	private void Start() {
		if (!player) {
			player = FindObjectOfType<PlayerController>();
		}
		
		// The "#,#" format adds group separators, so 1500 shows as 1,500 under a culture that
		// groups with commas.
		priceLabel.text = ZenvonixConstants.SHOP_PRICE[action].ToString("#,#");
		confirm.gameObject.SetActive(false);
	}
	
	private void OnClick() {
		ShowConfirm();
		
		AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
	}
	
	private void ShowConfirm() {
		if (isConfirming) {
			return;
		}
		
		// Cancels a confirmation still running on another button before this one starts.
		if (lastActive != this) {
			StopConfirming();
		}
		
		bool canPurchase = false;
		
		switch (action) {
		case ACTION.CHEST_COMMON:
		case ACTION.CHEST_UNCOMMON:
		case ACTION.CHEST_RARE:
		case ACTION.CHEST_EPIC:
			canPurchase = player.CanReduceEmerald(ZenvonixConstants.SHOP_PRICE[action]);
			break;
		case ACTION.CHEST_CHARACTER:
		case ACTION.CHEST_RANDOM_LEGEND:
		case ACTION.CHEST_STARTER:
			canPurchase = player.CanReduceSapphire(ZenvonixConstants.SHOP_PRICE[action]);
			break;
		}
		
		if (canPurchase) {
			StartCoroutine(StartConfirming());
		}
		else {
			NotEnoughJewelController.Show();
		}
	}
	
	private void CancelConfirm() {
		// Stopping the coroutine before the bar fills means ChestPurchased is never raised for
		// this attempt.
		StopAllCoroutines();
		
		isConfirming = false;
		confirm.gameObject.SetActive(false);
	}
	
	public static void StopConfirming() {
		if (lastActive != null) {
			lastActive.CancelConfirm();
		}
	}
	
	private IEnumerator StartConfirming() {
		// Switched off for the confirm; ShopChestController switches it back on after a show fade.
		AndroidBackButtonController.instance.isActive = false;
		
		isConfirming = true;
		lastActive = this;
		
		confirm.gameObject.SetActive(true);
		progressBar.fillAmount = 0.0f;
		
		float t = 0.0f;
		float dur = 0.2f;
		
		while (t < dur) {
			t += Time.deltaTime;
			
			if (t > dur) {
				t = dur;
			}
			
			confirm.alpha = t / dur;
			
			yield return null;
		}
	
		t = 0.0f;
		dur = ZenvonixConstants.PURCHASE_CONFIRM_DURATION;
		
		while (t < dur) {
			t += Time.deltaTime;
			
			if (t > dur) {
				t = dur;
			}
			
			progressBar.fillAmount = t / dur;
			yield return null;
		}
		
		// The listener checks the currency again and is the one that takes it.
		if (ChestPurchased != null) {
			ChestPurchased(action);
		}
		
		isConfirming = false;
		confirm.gameObject.SetActive(false);
	}

}
