/*
 * Coordinates the main menu. It finds each panel controller in the scene and routes button actions
 * to them one at a time. It also fades a shared background in and out. Start waits for loading to
 * end, starts the music and subscribes to button, jewel-store and menu-shown events. It then
 * claims any saved campaign reward and either opens PvP, runs unlock notifications or begins the
 * tutorial. lastShownGUI records the panel to hide before another replaces it, and one
 * InterpolateBackground coroutine moves the background toward whatever target ShowBackground or
 * HideBackground last set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("MainMenu/MainMenuController")]
public class MainMenuController : MonoBehaviour
{
	/// <summary>
	/// Each controller field is filled once in Awake from the scene and stays null if no object of
	/// that type exists.
	/// </summary>
	private PlayerController playerController;
	private RankInfoController rankController;
	private ShopJewelController shopJewelController;
	private ShopChestController shopChestController;
	private ShopFusionController shopFusionController;
	private ShopFusionSpecialController specialFusionController;
	private ShopFusionHelpController shopFusionHelpController;
	private ShopController shopController;
	private SelectHeroController selectHeroController;
	/// <summary>
	/// Panel currently recorded as on screen, or null for none. HandleMenuShown and the action
	/// cases keep it current, and it is hidden before a new full-screen panel is shown.
	/// </summary>
	private MainMenuGUIController lastShownGUI;
	private MainEquipmentMenuController mainEquipController;
	private SelectMapController mapController;
	private BattleTopController battleTopController;
	private OpenBoxController openBoxController;
	private SelectUnitDungeonController dungeonController;
	private AchievementController achievementController;
	private CreditsController creditsController;
	private PVPController pvpController;
	private MainMenuNotifController menuNotifController;
	private MainMenuPopupController popupController;
	private MainMenuEventPanelController eventController;
	/// <summary>
	/// May be null, so the button handler checks it before hiding the banner.
	/// </summary>
	private AzureAdMobAds admob;
	
	//Animating background using Panel alpha
	public UIPanel backgroundPanel;
	/// <summary>
	/// Its Duration sets how long a background fade takes, and it is driven with the same time
	/// value as the panel alpha.
	/// </summary>
	public AzureTweener backgroundTweener;
	
	public UISprite longBackground;
	public GameObject darkTransparentBackground;
	public GameObject plainBackground;
	
	/// <summary>
	/// True while InterpolateBackground runs, so only one fade coroutine exists at a time. Later
	/// show and hide calls only flip shouldShowBackground, which the running loop rereads each
	/// frame.
	/// </summary>
	private bool isBackgroundAnimating;
	private bool shouldShowBackground;
	/// <summary>
	/// Fade position in seconds, kept between 0 and the tweener's Duration. It persists between
	/// fades, so a reversed fade starts from where the last one stopped.
	/// </summary>
	private float backgroundT;
	/// <summary>
	/// Starts as NONE, the enum's first value, and lets ShowBackground skip a request for the look
	/// already set.
	/// </summary>
	private BACKGROUND lastBackground;
	/// <summary>
	/// Set while HandlePressedButton runs its switch, so HandlePressed ignores presses until the
	/// current action's awaited Show or Hide completes.
	/// </summary>
	private bool isHandlingButton;
	
	public enum BACKGROUND
	{
		NONE,
		SHOP,
		BAR,
		PLAIN,
		DARK
	}
	// Use this for initialization

	void Awake ()
	{
		// Each lookup is skipped when the field is already set. The ad component below is looked
		// up every time.
		if (!rankController)
			rankController = FindObjectOfType<RankInfoController>();
		
		if (!playerController)
			playerController = FindObjectOfType<PlayerController>();
		
		if (!shopJewelController)
			shopJewelController = FindObjectOfType<ShopJewelController>();
		
		if (!shopChestController)
			shopChestController = FindObjectOfType<ShopChestController>();
		
		if (!shopController)
			shopController = FindObjectOfType<ShopController>();
		
		if (!selectHeroController)
			selectHeroController = FindObjectOfType<SelectHeroController>();
		
		if (!mainEquipController)
			mainEquipController = FindObjectOfType<MainEquipmentMenuController>();
		
		if (!mapController)
			mapController = FindObjectOfType<SelectMapController>();
		
		if (!battleTopController)
			battleTopController = FindObjectOfType<BattleTopController>();
		
		if (!openBoxController)
			openBoxController = FindObjectOfType<OpenBoxController>();
		
		if (!shopFusionController)
			shopFusionController = FindObjectOfType<ShopFusionController>();
		
		if (!shopFusionHelpController)
			shopFusionHelpController = FindObjectOfType<ShopFusionHelpController>();
		
		if (!dungeonController)
			dungeonController = FindObjectOfType<SelectUnitDungeonController>();
		
		if (!achievementController)
			achievementController = FindObjectOfType<AchievementController>();
		
		if (!creditsController)
			creditsController = FindObjectOfType<CreditsController>();
		
		if (!pvpController) 
			pvpController = FindObjectOfType<PVPController>();
		
		if (!menuNotifController)
			menuNotifController = FindObjectOfType<MainMenuNotifController>();
		
		if (!popupController)
			popupController = FindObjectOfType<MainMenuPopupController>();
		
		if (!eventController)
			eventController = FindObjectOfType<MainMenuEventPanelController>();
		
		if (!specialFusionController)
			specialFusionController = FindObjectOfType<ShopFusionSpecialController>();
		
		admob = FindObjectOfType<AzureAdMobAds>();

	}
	
	void OnDestroy ()
	{
		// Removes the static-event handlers added in Start, so those events no longer call into
		// this destroyed object.
		MainMenuButton.Pressed -= HandlePressed;
		NotEnoughJewelController.JewelStoreRequest -= HandleJewelStoreRequest;
		MainMenuGUIController.MenuShown -= HandleMenuShown;
	}

	IEnumerator Start ()
	{
		// Nothing below, including event subscription, happens until the loading screen reports it
		// is done, so presses made during loading are not handled here.
		while (LoadingController.IsLoading)
			yield return null;
		
		AzureSoundManager2D.PlayBGM("Zenvonix - Main Menu");
		AzureSoundManager2D.SetBGMVolume(1f, 1f);
		
		MainMenuButton.Pressed += HandlePressed;
		NotEnoughJewelController.JewelStoreRequest += HandleJewelStoreRequest;
		MainMenuGUIController.MenuShown += HandleMenuShown;
		
		// Check if player returned from campaign
		CampaignReward reward = Data.LoadCampaignReward();
		// A saved reward is claimed before notifications are checked. ClaimRewards queues its
		// waits on menuNotifController, and those run ahead of the notification routines.
		if (reward != null)
			yield return StartCoroutine(ClaimRewards(reward));
		
		if (Data.IsFinishedTutorial()) {	
			// Returning for PvP opens that panel directly, at lowered music volume, and skips
			// TryUnlock and the notifications.
			if (Communicator.ShouldGoToPVP) {
				pvpController.Show();
				AzureSoundManager2D.SetBGMVolume(0.4f, true);
				lastShownGUI = pvpController;
			}
			else {
				Data.TryUnlock();
				yield return menuNotifController.CheckAndShowNotif();
			}
		}
		else		
			TutorialController.Begin();
	}
	
	/// <summary>
	/// Adds the reward's Jewel as emeralds and GP as experience, then opens each listed box. It
	/// deletes the saved reward so it is claimed only once. The rank level-up and a wait for the
	/// rank panel to close are queued on menuNotifController, so notifications start only after
	/// both.
	/// </summary>
	IEnumerator ClaimRewards (CampaignReward reward)
	{
		yield return new WaitForSeconds(1f);
		playerController.AddEmerald(reward.Jewel);
		playerController.AddExp(reward.GP);
		
		int[] ids = new int[reward.Boxes.Length];
		for (int a = 0; a < reward.Boxes.Length; a++)
			ids[a] = playerController.OpenEquipmentBox(reward.Boxes[a]);
		
		Data.DeleteCampaignReward();
		
		yield return new WaitForSeconds(1f);

		// Check Rank Level
		menuNotifController.AddWait(rankController.TryLevelUp());
		
		// Lets one frame pass before WaitRankInfo begins; that wait ends at once if the rank panel
		// is inactive when checked.
		yield return null;
		
		menuNotifController.AddWait(StartCoroutine(WaitRankInfo()));
	}
	
	/// <summary>
	/// Follows MainMenuGUIController.MenuShown. A shown panel becomes the recorded one, and a
	/// hidden panel clears the record only if it is still the recorded one, so hiding an older
	/// panel does not forget a newer one.
	/// </summary>
	void HandleMenuShown (MainMenuGUIController menu, bool shown)
	{
		if (shown) {
			if (lastShownGUI != menu)
				lastShownGUI = menu;
		}
		else {
			if (lastShownGUI == menu)
				lastShownGUI = null;
		}
	}

	/// <summary>
	/// Opens the jewel shop when the not-enough-jewel prompt asks for it. It neither waits for Hide
	/// or Show nor checks isHandlingButton, and it does nothing if the jewel shop is already
	/// recorded.
	/// </summary>
	void HandleJewelStoreRequest ()
	{
		if (lastShownGUI == shopJewelController)
			return;
		
		if (lastShownGUI != null)
			lastShownGUI.Hide();
		
		ShowBackground(BACKGROUND.SHOP);
		shopJewelController.Show();
		lastShownGUI = shopJewelController;
	}
	
	/// <summary>
	/// Finishes on the first frame in which the rank panel's GameObject is inactive.
	/// </summary>
	IEnumerator WaitRankInfo ()
	{
		while (rankController.panel.gameObject.activeSelf)
			yield return null;
	}

	/// <summary>
	/// Runs one button action as a coroutine, so Show and Hide animations can be awaited in order.
	/// </summary>
	IEnumerator HandlePressedButton (MainMenuButton.ACTION action)
	{
		isHandlingButton = true;
		
		// The listed actions leave the banner as it is; every other action hides it when the ad
		// component exists.
		if (
			action == MainMenuButton.ACTION.HIDE_SHOP ||
			action == MainMenuButton.ACTION.HIDE_SELECT_HERO ||
			action == MainMenuButton.ACTION.HIDE_ACHIEVEMENT ||
			action == MainMenuButton.ACTION.HIDE_CREDITS ||
			action == MainMenuButton.ACTION.RANK_INFO ||
			action == MainMenuButton.ACTION.HIDE_BATTLE_TOP) {
			// Nothing
		}
		else if (admob)
			admob.HideBanner();
		
		switch (action) {
			case MainMenuButton.ACTION.RANK_INFO:
				yield return rankController.Show();
				break;
			case MainMenuButton.ACTION.CLOSE_RANK_INFO:
				yield return rankController.Hide();
				break;
			case MainMenuButton.ACTION.SHOW_SHOP_JEWEL:
				// Does nothing if the jewel shop is already recorded. Otherwise the previous panel
				// finishes hiding before the background and shop appear, and the record is updated
				// before the shop's Show is awaited.
				if (lastShownGUI != shopJewelController) {
					if (lastShownGUI != null)
						yield return lastShownGUI.Hide();
					
					ShowBackground(BACKGROUND.SHOP);
					lastShownGUI = shopJewelController;
					yield return shopJewelController.Show();
				}
				break;
			case MainMenuButton.ACTION.HIDE_SHOP_JEWEL:
				yield return shopJewelController.Hide();
				break;
			case MainMenuButton.ACTION.SHOW_REDEEM:
				break;
			case MainMenuButton.ACTION.CLOSE_REDEEM:
				break;
			case MainMenuButton.ACTION.SHOW_SHOP_CHEST:
				if (lastShownGUI != null)
					yield return lastShownGUI.Hide();
				
				ShowBackground(BACKGROUND.SHOP);
				lastShownGUI = shopChestController;
				yield return shopChestController.Show();
				break;
			case MainMenuButton.ACTION.HIDE_SHOP_CHEST:
				yield return shopChestController.Hide();
				break;
			case MainMenuButton.ACTION.SHOW_SHOP:
				if (lastShownGUI != shopController) {
					if (lastShownGUI != null)
						yield return lastShownGUI.Hide();
					
					ShowBackground(BACKGROUND.SHOP);
					lastShownGUI = shopController;
					yield return shopController.Show();
				}
				break;
			case MainMenuButton.ACTION.SHOW_SHOP_FROM_MENU:
				if (lastShownGUI != shopController) {
					if (lastShownGUI != null)
						yield return lastShownGUI.Hide();
					
					ShowBackground(BACKGROUND.SHOP);
					lastShownGUI = shopController;
					yield return shopController.Show();
				}
				break;
			case MainMenuButton.ACTION.HIDE_SHOP:
				// Back from the shop's top level closes the shop and its background; from a deeper
				// page it returns to the top level instead.
				if (shopController.IsTop) {
					HideBackground();
					lastShownGUI = null;
					yield return shopController.Hide();
				}
				else
					yield return shopController.ShowTop();
				break;
			case MainMenuButton.ACTION.SHOW_SELECT_HERO:
				// Overlays such as this one lower the music to 0.4, and their hide cases restore
				// it to 1.
				AzureSoundManager2D.SetBGMVolume(0.4f, true);
				yield return selectHeroController.Show();
				break;
			case MainMenuButton.ACTION.HIDE_SELECT_HERO:
				AzureSoundManager2D.SetBGMVolume(1f, true);
				yield return selectHeroController.Hide();
				break;
			case MainMenuButton.ACTION.SHOW_EQUIPMENT:
				// Equipment and credits are shown and hidden without awaiting, so the busy flag
				// clears at once.
				mainEquipController.Show();
				break;
			case MainMenuButton.ACTION.HIDE_EQUIPMENT:
				mainEquipController.Hide();
				break;
			case MainMenuButton.ACTION.SHOW_MAPS:
				if (lastShownGUI != null)
					yield return lastShownGUI.Hide();
				
				yield return mapController.Show();
				break;
			case MainMenuButton.ACTION.HIDE_MAPS:
				// Hide may return null; in that case the battle top screen is not reopened.
				Coroutine hideMap = mapController.Hide();
				if (hideMap != null) {
					yield return hideMap;
					ShowBackground(BACKGROUND.SHOP);
					AzureSoundManager2D.SetBGMVolume(0.4f, true);
					lastShownGUI = battleTopController;
					yield return battleTopController.Show();
				}
				break;
			case MainMenuButton.ACTION.SHOW_BATTLE_TOP:
				ShowBackground(BACKGROUND.SHOP);
				AzureSoundManager2D.SetBGMVolume(0.4f, true);
				lastShownGUI = battleTopController;
				yield return battleTopController.Show();
				break;
			case MainMenuButton.ACTION.HIDE_BATTLE_TOP:
				HideBackground();
				AzureSoundManager2D.SetBGMVolume(1f, true);
				lastShownGUI = null;
				yield return battleTopController.Hide();
				break;
			case MainMenuButton.ACTION.SHOW_UNLOCK_DUNGEON:
				yield return battleTopController.ShowUnlock();
				break;
			case MainMenuButton.ACTION.HIDE_UNLOCK_DUNGEON:
				yield return battleTopController.HideUnlock();
				break;
			case MainMenuButton.ACTION.UNLOCK_DUNGEON:
				// The cost is checked before anything changes. On success it unlocks the dungeon
				// stage, clears pending unlocked-map notices, takes the sapphire, then plays
				// battle top's unlock. Otherwise the not-enough-jewel prompt opens.
				if (playerController.CanReduceSapphire(ZenvonixConstants.DUNGEON_UNLOCK_COST)) {
					Data.UnlockStage(ZenvonixConstants.STAGES.DUNGEON);
					Data.ClearUnlockedMap();
					playerController.ReduceSapphire(ZenvonixConstants.DUNGEON_UNLOCK_COST);
					yield return battleTopController.Unlock();
				}
				else
					NotEnoughJewelController.Show();
				break;
			case MainMenuButton.ACTION.SHOW_ASSEMBLE_DUNGEON:
				// The dungeon panel is shown before the previous panel's Hide is awaited, and this
				// case does not set lastShownGUI itself.
				HideBackground();
				dungeonController.Show();
				if (lastShownGUI != null)
					yield return lastShownGUI.Hide();
				break;
			case MainMenuButton.ACTION.HIDE_ASSEMBLE_DUNGEON:
				// Returns to battle top without awaiting either animation.
				dungeonController.Hide();
				ShowBackground(BACKGROUND.SHOP);
				battleTopController.Show();
				lastShownGUI = battleTopController;
				break;
			case MainMenuButton.ACTION.SHOW_ACHIEVEMENT:
				ShowBackground(BACKGROUND.DARK);
				achievementController.Show();
				AzureSoundManager2D.SetBGMVolume(0.4f, true);

				lastShownGUI = achievementController;
				break;
			case MainMenuButton.ACTION.HIDE_ACHIEVEMENT:
				HideBackground();
				achievementController.Hide();
				AzureSoundManager2D.SetBGMVolume(1f, true);
				break;
			case MainMenuButton.ACTION.SHOW_CREDITS:
				creditsController.Show();
				break;
			case MainMenuButton.ACTION.HIDE_CREDITS:
				creditsController.Hide();
				break;
			case MainMenuButton.ACTION.FREE_JEWEL:
				break;
			case MainMenuButton.ACTION.FB_LIKE_CONFIRM_SHOW:
				break;
			case MainMenuButton.ACTION.FB_LIKE_CONFIRM_HIDE:
				break;
			case MainMenuButton.ACTION.FB_LIKE_REDIRECT:
				// The page opens only when Data.ShouldLike allows it, and the like is saved before
				// it opens.
				if (Data.ShouldLike()) {
					Data.SaveLike();
					Application.OpenURL("https://www.facebook.com/plugins/likebox.php?href=https%3A%2F%2Fwww.facebook.com%2FexampleGamePage&width&height=590&colorscheme=light&show_faces=true&header=true&stream=true&show_border=true");
				}
				break;
			case MainMenuButton.ACTION.SHOW_FUSION:
				// The shop is hidden before fusion opens. SetSafe(false) here and SetSafe(true) in
				// SHOW_FUSION_SAFE are set before Show runs.
				ShowBackground(BACKGROUND.SHOP);
				yield return shopController.Hide();
				shopFusionController.SetSafe(false);
				lastShownGUI = shopFusionController;
				yield return shopFusionController.Show();
				break;
			case MainMenuButton.ACTION.SHOW_FUSION_SPECIAL:
				ShowBackground(BACKGROUND.SHOP);
				yield return shopController.Hide();
				lastShownGUI = specialFusionController;
				yield return specialFusionController.Show();
				break;
			case MainMenuButton.ACTION.SHOW_FUSION_SAFE:
				ShowBackground(BACKGROUND.SHOP);
				yield return shopController.Hide();
				shopFusionController.SetSafe(true);
				lastShownGUI = shopFusionController;
				yield return shopFusionController.Show();
				break;
			case MainMenuButton.ACTION.SHOW_FUSION_HELP:
				yield return shopFusionHelpController.Show();
				break;
			case MainMenuButton.ACTION.HIDE_HELP_FUSION:
				shopFusionHelpController.Hide();
				break;
			case MainMenuButton.ACTION.SHOW_FUSION_MENU:
				yield return shopController.ShowFusion();
				break;
			case MainMenuButton.ACTION.HIDE_FUSION:
				yield return shopFusionController.Hide();
				ShowBackground(BACKGROUND.SHOP);
				// Closing a fusion screen always returns to the shop and records it as current.
				lastShownGUI = shopController;
				yield return shopController.Show();
				break;
			case MainMenuButton.ACTION.HIDE_FUSION_SPECIAL:
				yield return specialFusionController.Hide();
				ShowBackground(BACKGROUND.SHOP);
				lastShownGUI = shopController;
				yield return shopController.Show();
				break;
			case MainMenuButton.ACTION.PVP_SHOW:
				pvpController.Show();
				AzureSoundManager2D.SetBGMVolume(0.4f, true);
				lastShownGUI = pvpController;
				break;
			case MainMenuButton.ACTION.PVP_CLOSE:
				pvpController.Hide();
				AzureSoundManager2D.SetBGMVolume(1f, true);
				break;
			// Grants 1000 experience, emeralds and sapphires, opens boxes 1 to 5 and adds one
			// victory to each of the twelve stages.
			case MainMenuButton.ACTION.DEBUG_GETGP:
				playerController.AddExp(1000);
				playerController.AddEmerald(1000);
				playerController.AddSapphire(1000);
				playerController.OpenEquipmentBox(1);
				playerController.OpenEquipmentBox(2);
				playerController.OpenEquipmentBox(3);
				playerController.OpenEquipmentBox(4);
				playerController.OpenEquipmentBox(5);
				Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE1);
				Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE2);
				Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE3);
				Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE4);
				Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE5);
				Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE6);
				Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE7);
				Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE8);
				Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE9);
				Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE10);
				Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE11);
				Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE12);
				break;
			case MainMenuButton.ACTION.DEBUG_GETJEWEL:
				playerController.AddEmerald(1000);
				break;
		}

		// Cleared before the 0.3 second pause, so new presses are accepted during it.
		isHandlingButton = false;

		yield return new WaitForSeconds(0.3f);
		// After the pause, closing one of these listed panels calls AddButtonExit on the
		// back-button controller.
		if (action == MainMenuButton.ACTION.HIDE_CREDITS || action == MainMenuButton.ACTION.HIDE_SHOP ||
			action == MainMenuButton.ACTION.HIDE_BATTLE_TOP || action == MainMenuButton.ACTION.HIDE_ACHIEVEMENT ||
			action == MainMenuButton.ACTION.HIDE_SELECT_HERO || action == MainMenuButton.ACTION.CLOSE_RANK_INFO)
		AndroidBackButtonController.instance.AddButtonExit();

	}
	
	void HandlePressed (MainMenuButton.ACTION action)
	{
		if (!isHandlingButton)
			StartCoroutine(HandlePressedButton(action));
	}
	
	/// <summary>
	/// A request for the look already set returns early. Otherwise the fade target becomes shown,
	/// and a fade starts only if none is running. BAR and SHOP enable the same objects, PLAIN shows
	/// only plainBackground and DARK shows only the dark overlay. NONE matches no case and leaves
	/// the objects as they are.
	/// </summary>
	public void ShowBackground (BACKGROUND bgr)
	{
		if (lastBackground == bgr)
			return;
		
		shouldShowBackground = true;
		
		if (!isBackgroundAnimating)
			StartCoroutine(InterpolateBackground());
		
		switch (bgr) {
			case BACKGROUND.BAR:
				longBackground.gameObject.SetActive(true);
				darkTransparentBackground.SetActive(true);
				plainBackground.SetActive(false);
				break;
			case BACKGROUND.SHOP:
				longBackground.gameObject.SetActive(true);
				darkTransparentBackground.SetActive(true);
				plainBackground.SetActive(false);
				break;
			case BACKGROUND.PLAIN:
				longBackground.gameObject.SetActive(false);
				darkTransparentBackground.SetActive(false);
				plainBackground.SetActive(true);
				break;
			case BACKGROUND.DARK:
				longBackground.gameObject.SetActive(false);
				darkTransparentBackground.SetActive(true);
				plainBackground.SetActive(false);
				break;
		}
		
		lastBackground = bgr;
	}
	
	/// <summary>
	/// Sets the fade target to hidden and resets lastBackground to NONE, so the next ShowBackground
	/// call is not skipped whatever look it asks for.
	/// </summary>
	public void HideBackground ()
	{
		shouldShowBackground = false;
		if (!isBackgroundAnimating)
			StartCoroutine(InterpolateBackground());
		
		lastBackground = BACKGROUND.NONE;
	}
	
	/// <summary>
	/// Each frame, moves backgroundT by the frame time toward Duration when showing or toward 0
	/// when hiding, and clamps it. It sets alpha to backgroundT / Duration; for example, Duration
	/// 0.5 and backgroundT 0.2 give alpha 0.4. The direction is reread every frame, so a hide
	/// during a show reverses the running fade. The panel stays active at the end only if the
	/// target is shown.
	/// </summary>
	IEnumerator InterpolateBackground ()
	{
		isBackgroundAnimating = true;
		
		float dur = backgroundTweener.Duration;
		backgroundPanel.gameObject.SetActive(true);
		while (shouldShowBackground ? backgroundT < dur : backgroundT > 0f) {
			backgroundT += shouldShowBackground ? Time.deltaTime : -Time.deltaTime;
			if (shouldShowBackground ? backgroundT > dur : backgroundT < 0f)
				backgroundT = shouldShowBackground ? dur : 0f;
			
			backgroundPanel.alpha = backgroundT / dur;
			backgroundTweener.Interpolate(backgroundT);
			
			yield return null;
		}
		backgroundPanel.gameObject.SetActive(shouldShowBackground);
		
		isBackgroundAnimating = false;
	}
	
	/// <summary>
	/// Returns a coroutine that ends on the first release of the primary button after a press seen
	/// while it runs. A press already held when it starts does not count.
	/// </summary>
	protected Coroutine WaitTap ()
	{
		return StartCoroutine(StartWaitTap());
	}
	
	
	IEnumerator StartWaitTap ()
	{
		bool isTapping = false;
		while (true) {
			if (Input.GetMouseButtonDown(0))
				isTapping = true;
			else if (isTapping && Input.GetMouseButtonUp(0))
				break;
			
			yield return null;
		}
	}
}
