/*
 * Cancels any running chest confirmation and plays the button sound.
 */
using UnityEngine;

public class ShopChestCancelButton : MonoBehaviour {

	private void Start() {
	
	}
	
	private void OnClick() {
		ShopChestButton.StopConfirming();
		
		AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
	}
}
