/*
 * Tutorial step that leads the player from a greeting to the battle menu, then the skirmish
 * button, then a map's tutorial entry. Dialogs are tweened in and out around tap waits. At each
 * button stage every collider except the target is disabled, and WaitButton spins until the
 * matching MainMenuButton action clears isWaiting. The step finishes only when the map list's
 * tutorial button is pressed, which raises the finished event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialGoSkirmish : TutorialModule {
	public AzureTweener npc, dialog;
	public UIPanel battlePanel;
	public Collider[] battleButton;

	public AzureTweener dialog2;
	public UIPanel topPanel;
	public Collider[] skirmishButton;

	public UIPanel mapPanel;
	public Collider[] tutorialButton;

	bool isWaiting;
	MainMenuRotator[] rotators;

	protected override IEnumerator StartTrigger () {
		rotators = FindObjectsOfType<MainMenuRotator>();
		panel.gameObject.SetActive(true);

		// The panel fade and both tweens start together; yielding each tween in turn waits until
		// both have finished.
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
		panel.gameObject.SetActive(false);

		battlePanel.gameObject.SetActive(true);
		Coroutine slide = StartCoroutine(Slide());
		yield return FadePanel(battlePanel, false, 0.2f);
		yield return slide;
		// The handler removes itself only on the SHOW_BATTLE_TOP action, and other actions keep
		// the wait going.
		MainMenuButton.Pressed += HandleBattlePressed;
		DisableCollidersExcept(battleButton);
		yield return StartCoroutine(WaitButton());
		// After the press every collider is turned off, including the pressed button, until the
		// next DisableCollidersExcept enables a new target.
		EnableColliders(false);
		yield return FadePanel(battlePanel, true, 0.2f);
		battlePanel.gameObject.SetActive(false);

		panel.gameObject.SetActive(true);
		fadePanel = FadePanel(false, 0.2f);
		yield return Tween(dialog2, true);
		yield return fadePanel;
		yield return WaitTap();
		fadePanel = FadePanel(true, 0.2f);
		yield return Tween(dialog2, false);
		yield return fadePanel;
		panel.gameObject.SetActive(false);

		topPanel.gameObject.SetActive(true);
		yield return FadePanel(topPanel, false, 0.2f);
		MainMenuButton.Pressed += HandleSkirmishPressed;
		DisableCollidersExcept(skirmishButton);
		yield return StartCoroutine(WaitButton());
		EnableColliders(false);
		yield return FadePanel(topPanel, true, 0.2f);
		topPanel.gameObject.SetActive(false);

		mapPanel.gameObject.SetActive(true);
		yield return FadePanel(mapPanel, false, 0.2f);
		SelectMapItemButton.ButtonPressed += HandleMapPressed;
		// When this coroutine ends, only the tutorial button's colliders are enabled, and
		// HandleMapPressed completes the step.
		DisableCollidersExcept(tutorialButton);
	}

	IEnumerator WaitButton() {
		isWaiting = true;
		while(isWaiting) yield return null;
	}

	/// <summary>
	/// Moves every rotator's t from -7.4 to 2.8 over 0.3 s and applies it with AdjustT each frame;
	/// halfway, t is -2.3.
	/// </summary>
	IEnumerator Slide() {
		float t = 0;
		float dur = 0.3f;
		while(t < dur) {
			t += Time.deltaTime;
			if(t > dur) t = dur;

			for(int a = 0; a < rotators.Length; a++) {
				rotators[a].t = Mathf.Lerp(-7.4f, 2.8f, t / dur);
				rotators[a].AdjustT(Vector3.zero);
			}

			yield return null;
		}
	}

	void HandleBattlePressed(MainMenuButton.ACTION act) {
		if(act == MainMenuButton.ACTION.SHOW_BATTLE_TOP) {
			MainMenuButton.Pressed -= HandleBattlePressed;
			isWaiting = false;
		}
	}

	void HandleSkirmishPressed(MainMenuButton.ACTION act) {
		if(act == MainMenuButton.ACTION.SHOW_MAPS) {
			MainMenuButton.Pressed -= HandleSkirmishPressed;
			isWaiting = false;
		}
	}

	void HandleMapPressed(SelectMapItemButton.ACTION act, SelectMapItem item) {
		if(act == SelectMapItemButton.ACTION.TUTORIAL) {
			ThrowFinishedEvent();
			SelectMapItemButton.ButtonPressed -= HandleMapPressed;
		}
	}
}
