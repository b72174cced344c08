/*
 * Opening greeting tutorial that fades the panel in with the NPC and the first dialog, waits for a
 * tap, swaps to the second dialog, waits again, then fades everything out. It then shows the shop
 * background and plays the open-box animation with the rare chest sprite. The finished event is
 * raised only from that animation's callback, after the background is hidden, so the step ends
 * when the animation reports back rather than when the dialogs close.
 */
using UnityEngine;
using System.Collections;

public class TutorialModuleGreetings : TutorialModule 
{
	public AzureTweener npc;
	public AzureTweener dialog1;
	public AzureTweener dialog2;

	private OpenBoxController openBox;
	private MainMenuController mainController;
	
	protected override void Start ()
	{
		base.Start ();
		openBox = FindObjectOfType<OpenBoxController> ();
		mainController = FindObjectOfType<MainMenuController> ();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy ();
	}
	
	protected override IEnumerator StartTrigger()
	{
		panel.gameObject.SetActive (true);
		
		Coroutine fadePanel = FadePanel(false, 0.3f);
		Coroutine tweenNPC = Tween(npc, true);
		Coroutine tweenDialog1 = Tween(dialog1, true);
		
		yield return tweenNPC;
		yield return tweenDialog1;
		yield return WaitTap();
		yield return Tween(dialog1, false);
		
		yield return Tween(dialog2, true);
		yield return WaitTap();
		
		fadePanel = FadePanel(true, 0.3f);
		tweenNPC = Tween(npc, false);
		Coroutine tweenDialog2 = Tween(dialog2, false);
		
		
		yield return tweenNPC;
		yield return tweenDialog2;
		
		yield return fadePanel;

		panel.gameObject.SetActive (false);
		mainController.ShowBackground (MainMenuController.BACKGROUND.SHOP);
		openBox.Animate (ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.RARE], ZenvonixConstants.DEFAULT_EQ_1, FinishedOpeningCallback);
	}

	private void FinishedOpeningCallback()
	{
		mainController.HideBackground ();
		ThrowFinishedEvent ();
	}
}
