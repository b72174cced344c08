/*
 * Scripted main-menu tutorial that leads the player through opening the hero list, picking a hero,
 * opening its status, equipping, choosing a weapon and going back. StartTrigger runs these steps
 * in order: for each it fades a pointer in, subscribes a handler to that button's event, leaves
 * only the step's colliders clickable and blocks in WaitButton. Each handler unsubscribes itself
 * and clears the shared isWaiting flag on its own action only, which releases the wait. At the end
 * selectPanel and the main panel are faded out and the finished event is raised.
 */
using UnityEngine;
using System.Collections;

public class TutorialModuleEquipHero: TutorialModule 
{
	public AzureTweener npc;
	public AzureTweener dialog;
	public Collider background;
	public UIPanel blocker;
	public Collider[] heroesButton;

	// 2
	public AzureTweener dialog2;
	public UIPanel selectPanel;
	public UIWidget pointer1;
	public Collider[] heroButton;
	public UIWidget pointer2;
	public UIWidget topDialog;
	public Collider[] statusButton;
	public UIWidget pointerEq;
	public Collider[] equipButton;
	public UIWidget pointerWep;
	public Collider[] equipWeaponButton;
	public UIWidget pointerBack;
	public Collider[] backButton;

	MainMenuRotator[] rotators;
	/// <summary>
	/// One flag shared by every wait and every handler: WaitButton sets it and the matching handler
	/// clears it.
	/// </summary>
	bool isWaiting;

	protected override IEnumerator StartTrigger()
	{
		rotators = FindObjectsOfType<MainMenuRotator> ();
		panel.gameObject.SetActive (true);
		
		// The panel fade and both tweens start together; only the tweens are awaited before the
		// tap, so this first fade is not waited on.
		Coroutine fadePanel = FadePanel(false, 0.3f);
		Coroutine tweenNPC = Tween(npc, true);
		Coroutine tweenDialog = Tween(dialog, true);
		
		yield return tweenNPC;
		yield return tweenDialog;
		yield return WaitTap();
		
		fadePanel = FadePanel(true, 0.3f);
		tweenNPC = Tween(npc, false);
		tweenDialog = Tween(dialog, false);
		
		yield return tweenNPC;
		yield return tweenDialog;
		yield return fadePanel;

		// The background collider is turned off and the handler subscribed before the blocker
		// fades. The hero button press is only caught once HandleHeroesPressed is subscribed.
		background.enabled = false;
		MainMenuButton.Pressed += HandleHeroesPressed;
		blocker.gameObject.SetActive (true);
		EnableColliders (false);

		Coroutine fadeBlocker = FadePanel (blocker, false, 0.2f);
		yield return StartCoroutine (Slide ());
		yield return fadeBlocker;

		// Only heroesButton stays clickable. WaitButton returns when HandleHeroesPressed sees
		// SHOW_SELECT_HERO.
		DisableCollidersExcept (heroesButton);
		yield return StartCoroutine (WaitButton());

		// #2
		yield return FadePanel (blocker, true, 0.2f);
		blocker.gameObject.SetActive (false);

		EnableColliders (false);

		fadePanel = FadePanel (false, 0.2f);
		yield return Tween (dialog2, true);
		yield return fadePanel;
		yield return WaitTap ();
		yield return Tween(dialog2, false);
		
		yield return FadePanel (true, 0.2f);
		selectPanel.gameObject.SetActive (true);
		yield return FadePanel (selectPanel, false, 0.2f);
		// Subscribed only after selectPanel has faded in, so the hero press is caught from that
		// point on.
		SelectHeroButton.ButtonPressed += HandleHeroPressed;

		DisableCollidersExcept (heroButton);
		yield return StartCoroutine (WaitButton());

		EnableColliders (false);
		yield return Fade (pointer1, true, 0.1f);
		pointer1.transform.parent.gameObject.SetActive (false);
		pointer2.transform.parent.gameObject.SetActive (true);

		// 2Nd
		yield return Fade (pointer2, false, 0.1f);
		SelectHeroDetailButton.ButtonPressed += HandleStatusPressed;
		DisableCollidersExcept (statusButton);
		yield return StartCoroutine (WaitButton());
		
		EnableColliders (false);
		// Not awaited: topDialog fades out alongside pointer2, and only pointer2's fade is waited
		// for.
		Fade (topDialog, true, 0.1f);
		yield return Fade (pointer2, true, 0.1f);
		pointer2.transform.parent.gameObject.SetActive (false);
		pointerEq.transform.parent.gameObject.SetActive (true);

		// Eq
		yield return Fade (pointerEq, false, 0.1f);
		SelectHeroDetailButton.ButtonPressed += HandleEquipPressed;
		DisableCollidersExcept (equipButton);
		yield return StartCoroutine (WaitButton());
		
		EnableColliders (false);
		yield return Fade (pointerEq, true, 0.1f);
		pointerEq.transform.parent.gameObject.SetActive (false);
		pointerWep.transform.parent.gameObject.SetActive (true);

		// Weapon
		yield return Fade (pointerWep, false, 0.1f);
		SelectHeroDetailButton.ButtonPressed += HandleWeaponPressed;
		DisableCollidersExcept (equipWeaponButton);
		yield return StartCoroutine (WaitButton());
		
		EnableColliders (false);
		yield return Fade (pointerWep, true, 0.1f);
		pointerWep.transform.parent.gameObject.SetActive (false);
		pointerBack.transform.parent.gameObject.SetActive (true);

		// Back
		yield return Fade (pointerBack, false, 0.1f);
		MainMenuButton.Pressed += HandleBackPressed;
		// The back step uses the overload that reapplies DisableCollidersExcept on each frame of
		// the wait.
		yield return StartCoroutine (WaitButton(backButton));
		
		EnableColliders (false);
		yield return Fade (pointerBack, true, 0.1f);
		pointerBack.transform.parent.gameObject.SetActive (false);

		yield return FadePanel (selectPanel, true, 0.2f);
		selectPanel.gameObject.SetActive (false);

		panel.gameObject.SetActive (false);
		ThrowFinishedEvent ();
	}

	void HandleHeroesPressed (MainMenuButton.ACTION act)
	{
		if (act == MainMenuButton.ACTION.SHOW_SELECT_HERO) {
			// Removes itself only on SHOW_SELECT_HERO, so other main-menu actions leave the wait
			// in place.
			MainMenuButton.Pressed -= HandleHeroesPressed;
			isWaiting = false;
		}
	}

	void HandleHeroPressed (SelectHeroButton.ACTION act, int unitID, UI2DSprite sprite)
	{
		if (act == SelectHeroButton.ACTION.SELECT) {
			// Only SELECT ends the wait; the unit ID and sprite are not used.
			SelectHeroButton.ButtonPressed -= HandleHeroPressed;
			isWaiting = false;
		}
	}

	void HandleStatusPressed (SelectHeroDetailButton.ACTION act)
	{
		if (act == SelectHeroDetailButton.ACTION.SHOW) {
			// The status, equip and weapon handlers all listen on SelectHeroDetailButton, each
			// reacting to a different action: SHOW, EQUIP_UNEQUIP and EQUIP.
			SelectHeroDetailButton.ButtonPressed -= HandleStatusPressed;
			isWaiting = false;
		}
	}

	void HandleEquipPressed (SelectHeroDetailButton.ACTION act)
	{
		if (act == SelectHeroDetailButton.ACTION.EQUIP_UNEQUIP) {
			SelectHeroDetailButton.ButtonPressed -= HandleEquipPressed;
			isWaiting = false;
		}
	}

	void HandleWeaponPressed (SelectHeroDetailButton.ACTION act)
	{
		if (act == SelectHeroDetailButton.ACTION.EQUIP) {
			SelectHeroDetailButton.ButtonPressed -= HandleWeaponPressed;
			isWaiting = false;
		}
	}

	void HandleBackPressed (MainMenuButton.ACTION act)
	{
		if (act == MainMenuButton.ACTION.HIDE_SELECT_HERO) {
			MainMenuButton.Pressed -= HandleBackPressed;
			isWaiting = false;
		}
	}

	/// <summary>
	/// Polls once per frame until one of the Handle*Pressed methods clears isWaiting.
	/// </summary>
	IEnumerator WaitButton ()
	{
		isWaiting = true;
		
		while (isWaiting) {
			yield return null;
		}
	}

	IEnumerator WaitButton (Collider[] buttons)
	{
		isWaiting = true;
		
		while (isWaiting) {
			DisableCollidersExcept (buttons);
			yield return null;
		}
	}
	
	/// <summary>
	/// Moves every MainMenuRotator's t from 0 to -7.4 over 0.3 seconds; t is clamped to dur, so the
	/// last frame lands exactly on -7.4. Example: at 0.15 seconds each rotator gets 0.15 / 0.3 *
	/// -7.4 = -3.7.
	/// </summary>
	IEnumerator Slide()
	{
		float t = 0;
		float dur = 0.3f;
		
		while (t < dur) {
			
			t += Time.deltaTime;
			if(t > dur) t = dur;
			
			for(int i=0; i<rotators.Length; i++) {
				rotators[i].t = t/dur*-7.4f;
				rotators[i].AdjustT(Vector3.zero);
			}
			
			yield return null;
		}
		
	}
}
