/*
 * Builds the MainMenu scene's roots: the cameras first, then one component per entry of screens,
 * each passed through Setup, then a Menu node of buttons and the city. Setup adds each screen's
 * per-type objects, passes the component to the shop, hero, PvP and dungeon setups, and hides it
 * unless it is in shown. Build then creates one MainMenuButton per action except those in debug
 * and noScreen, and places each through PlaceOf under the screen field listed in places. Extras
 * and Tutorial then look up those buttons by their "Type ACTION" names, so they must run after the
 * button loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>The MainMenu scene: the menu controller, every screen it finds, the currency labels and one button per action.</summary>
	public static class MainMenu
	{
		/// <summary>
		/// Setup runs in this order, so ShopFusionSpecialController has to stay ahead of
		/// SpecialFusionAnimationController: the animation's setup reads the special screen that
		/// MainMenuShops stored while setting up the screen.
		/// </summary>
		static readonly Type[] screens =
		{
			typeof(MainMenuController), typeof(PlayerController), typeof(RankInfoController), typeof(ShopJewelController),
			typeof(ShopChestController), typeof(ShopController), typeof(SelectHeroController), typeof(MainEquipmentMenuController),
			typeof(SelectMapController), typeof(BattleTopController), typeof(OpenBoxController), typeof(ShopFusionController),
			typeof(ShopFusionHelpController), typeof(SelectUnitDungeonController), typeof(AchievementController), typeof(CreditsController),
			typeof(PVPController), typeof(MainMenuNotifController), typeof(NewMapNotifController), typeof(NewUnitNotifController),
			typeof(NewModeNotifController), typeof(MainMenuPopupController), typeof(MainMenuEventPanelController),
			typeof(ShopFusionSpecialController), typeof(AzureAdMobAds), typeof(AzureVideoAdsController), typeof(NotEnoughJewelController),
			typeof(UpgradeBonusController), typeof(FusionAnimationController), typeof(SpecialFusionAnimationController),
			typeof(MainMenuEmeraldController), typeof(MainMenuSapphireController), typeof(TutorialController),
			typeof(TutorialModuleGreetings), typeof(TutorialModuleEquipHero), typeof(TutorialGoSkirmish), typeof(TutorialLevelUp),
		};

		/// <summary>Buttons that hand out free currency: a release scene holds none.</summary>
		static readonly MainMenuButton.ACTION[] debug = { MainMenuButton.ACTION.DEBUG_GETGP, MainMenuButton.ACTION.DEBUG_GETJEWEL };

		/// <summary>Close buttons of screens the menu holds none of (their show actions do nothing), so no back key lands on them.</summary>
		static readonly MainMenuButton.ACTION[] noScreen = { MainMenuButton.ACTION.CLOSE_REDEEM, MainMenuButton.ACTION.FB_LIKE_CONFIRM_HIDE };

		/// <summary>What a screen holds beyond its filled references: its arrays and starting state.</summary>
		static Component Setup(Component c)
		{
			// Cases that break go on to the shared setups and the shown check below. The rank case
			// returns early, so it skips them and hides itself with its own call.
			switch (c)
			{
			case RankInfoController rank:
				// The scene's own infoRoot is dropped and the panel's object becomes the root that
				// is switched on and off.
				UnityEngine.Object.DestroyImmediate(rank.infoRoot);
				rank.infoRoot = rank.panel.gameObject;
				// One UpgradeBonusButton per stat, each with a collider for its taps.
				foreach (UpgradeBonus.STATS stat in Enum.GetValues(typeof(UpgradeBonus.STATS)))
				{
					var plus = Compose.Add<UpgradeBonusButton>("UpgradeBonusButton " + stat, rank.transform);
					plus.stat = stat;
					plus.gameObject.AddComponent<BoxCollider>();
				}
				// The four named children stay outside the container, so they remain visible while
				// the container is off.
				Hidden(rank, "level", "progressLabel", "progressBar", "levelBonus");
				// The window is stored opaque: the level-up shows it as it is, only the rank info fades it in.
				rank.panel.alpha = 1f;
				return c;
			// The menu's background starts transparent and switched off.
			case MainMenuController menu:
				menu.backgroundPanel.alpha = 0f;
				menu.backgroundPanel.gameObject.SetActive(false);
				break;
			case TutorialLevelUp hint:
				hint.dialogs = new[] { "Your rank went up, my lord!", "A higher rank gives your units more HP, damage, evasion and accuracy." };
				hint.tweeners = new[] { Compose.Add<AzureTweener>("tweener", hint.transform) };
				break;
			case UpgradeBonusController upgrade:
				// One confirm button per action, named "UpgradeBonusConfirmButton ACTION".
				Buttons<UpgradeBonusConfirmButton, UpgradeBonusConfirmButton.ACTION>(upgrade.transform, (b, a) => b.action = a);
				break;
			case NotEnoughJewelController jewel:
				Buttons<NotEnoughJewelButton, NotEnoughJewelButton.ACTION>(jewel.transform, (b, a) => b.action = a);
				break;
			case NewUnitNotifController unit:
				Compose.Add<NewUnitNotifButton>("NewUnitNotifButton", unit.transform).gameObject.AddComponent<BoxCollider>();
				break;
			case AchievementController achievements:
				Achievements(achievements);
				break;
			case SelectMapController maps:
				Maps(maps);
				break;
			}
			// Every component passes through all four setups. Each one acts only on its own screen
			// types, so other screens go through them unchanged.
			MainMenuShops.Setup(c);
			MainMenuHeroes.Setup(c);
			MainMenuPvp.Setup(c);
			MainMenuDungeon.Setup(c);
			// Screens not listed in shown start hidden. For example, ShopController ends up with
			// its shopRoot switched off.
			if (!shown.Contains(c.GetType()))
				Hidden(c);
			return c;
		}

		/// <summary>What is on screen from the start; every other screen starts hidden.</summary>
		static readonly Type[] shown =
		{
			typeof(MainMenuController), typeof(PlayerController), typeof(MainMenuNotifController), typeof(MainMenuPopupController),
			typeof(AzureAdMobAds), typeof(MainMenuEmeraldController), typeof(MainMenuSapphireController), typeof(TutorialController),
		};

		/// <summary>
		/// A hidden screen: its widgets go under its root (or panel), which starts switched off and
		/// transparent, as the scene stores it; the named children stay outside.
		/// </summary>
		internal static void Hidden(Component c, params string[] outside)
		{
			// Picks the first of root, shopRoot and panel that is a public field holding a
			// GameObject or a Component. GetField gives null for a missing field, so a screen
			// without the first name falls through to the next.
			GameObject container = new[] { "root", "shopRoot", "panel" }
				.Select(n => c.GetType().GetField(n)?.GetValue(c))
				.Select(v => v as GameObject ?? (v as Component)?.gameObject)
				.FirstOrDefault(g => g != null);
			// A screen with none of the three fields is left as it is.
			if (container == null)
				return;
			// Moves the children under the container, except the container itself and the names in
			// outside, so turning the container off hides them.
			foreach (Transform child in c.transform)
			{
				if (child.gameObject != container && !outside.Contains(child.name))
					child.SetParent(container.transform, false);
			}
			container.SetActive(false);
			// Both the panel and shopPanel fields are set transparent when they hold a UIPanel.
			foreach (UIPanel panel in new[] { "panel", "shopPanel" }.Select(n => c.GetType().GetField(n)?.GetValue(c) as UIPanel).Where(p => p != null))
				panel.alpha = 0f;
		}

		/// <summary>Where a button lives: the screen (and its field) that holds it; the others are on the menu.</summary>
		static readonly (MainMenuButton.ACTION, Type, string)[] places =
		{
			(MainMenuButton.ACTION.CLOSE_RANK_INFO, typeof(RankInfoController), "panel"),
			(MainMenuButton.ACTION.HIDE_SHOP_JEWEL, typeof(ShopJewelController), "root"),
			(MainMenuButton.ACTION.HIDE_SHOP_CHEST, typeof(ShopChestController), "root"),
			(MainMenuButton.ACTION.HIDE_SHOP, typeof(ShopController), "shopRoot"),
			(MainMenuButton.ACTION.SHOW_SHOP_CHEST, typeof(ShopController), "shopRoot"),
			(MainMenuButton.ACTION.SHOW_FUSION_MENU, typeof(ShopController), "shopRoot"),
			(MainMenuButton.ACTION.SHOW_FUSION, typeof(ShopController), "shopRoot"),
			(MainMenuButton.ACTION.SHOW_FUSION_SAFE, typeof(ShopController), "shopRoot"),
			(MainMenuButton.ACTION.SHOW_FUSION_SPECIAL, typeof(ShopController), "shopRoot"),
			(MainMenuButton.ACTION.HIDE_SELECT_HERO, typeof(SelectHeroController), "panel"),
			(MainMenuButton.ACTION.SHOW_EQUIPMENT, typeof(SelectHeroController), "panel"),
			(MainMenuButton.ACTION.HIDE_EQUIPMENT, typeof(MainEquipmentMenuController), "panel"),
			(MainMenuButton.ACTION.SHOW_MAPS, typeof(BattleTopController), "panel"),
			(MainMenuButton.ACTION.HIDE_MAPS, typeof(SelectMapController), "panel"),
			(MainMenuButton.ACTION.HIDE_BATTLE_TOP, typeof(BattleTopController), "panel"),
			(MainMenuButton.ACTION.SHOW_UNLOCK_DUNGEON, typeof(BattleTopController), "dungeonLocked"),
			(MainMenuButton.ACTION.SHOW_ASSEMBLE_DUNGEON, typeof(BattleTopController), "dungeonUnlocked"),
			(MainMenuButton.ACTION.HIDE_UNLOCK_DUNGEON, typeof(BattleTopController), "unlockPanel"),
			(MainMenuButton.ACTION.UNLOCK_DUNGEON, typeof(BattleTopController), "unlockPanel"),
			(MainMenuButton.ACTION.HIDE_ASSEMBLE_DUNGEON, typeof(SelectUnitDungeonController), "panel"),
			(MainMenuButton.ACTION.HIDE_ACHIEVEMENT, typeof(AchievementController), "panel"),
			(MainMenuButton.ACTION.HIDE_CREDITS, typeof(CreditsController), "panel"),
			(MainMenuButton.ACTION.SHOW_FUSION_HELP, typeof(ShopFusionController), "panel"),
			(MainMenuButton.ACTION.HIDE_HELP_FUSION, typeof(ShopFusionHelpController), "panel"),
			(MainMenuButton.ACTION.HIDE_FUSION, typeof(ShopFusionController), "panel"),
			(MainMenuButton.ACTION.HIDE_FUSION_SPECIAL, typeof(ShopFusionSpecialController), "panel"),
			(MainMenuButton.ACTION.PVP_CLOSE, typeof(PVPController), "panel"),
		};

		/// <summary>
		/// Takes the first entry of places for the action. It reads that entry's field on the first
		/// built component of its type, which may hold a GameObject or a Component. For example,
		/// SHOW_FUSION lands under ShopController.shopRoot. First throws if no built component has
		/// that type.
		/// </summary>
		static Transform PlaceOf(MainMenuButton.ACTION action, Transform menu, List<Component> built)
		{
			foreach (var (a, type, field) in places)
			{
				if (a != action)
					continue;
				object holder = type.GetField(field).GetValue(built.First(type.IsInstanceOfType));
				return (holder as GameObject)?.transform ?? ((Component)holder).transform;
			}
			// Actions without an entry in places go on the menu node.
			return menu;
		}

		/// <summary>The badges and ads-only parts that check the save when they show.</summary>
		static void Extras(Transform menu, List<Component> built)
		{
			Compose.Add<RemoveAdsChecker>("RemoveAdsChecker", menu);
			Compose.Add<MainMenuEventStore>("MainMenuEventStore", menu);
			// These Finds rely on the buttons Build made under the menu with the name
			// "MainMenuButton ACTION".
			menu.Find("MainMenuButton FB_LIKE_REDIRECT").gameObject.AddComponent<FBRedirect>();
			Compose.With<AchievementNotification>(menu.Find("MainMenuButton SHOW_ACHIEVEMENT").gameObject);
			// The fusion menu button sits under ShopController's shopRoot, as places puts it, so
			// it is looked up there rather than on the menu.
			Transform fusion = built.OfType<ShopController>().First().shopRoot.transform.Find("MainMenuButton SHOW_FUSION_MENU");
			fusion.gameObject.AddComponent<NewFusionNotifButton>();
			Compose.Add<NewFusionNotifController>("NewFusionNotif", fusion);
			Compose.Add<PromoSapphireInjector>("PromoSapphireInjector", built.OfType<ShopJewelController>().First().root.transform);
			Transform videos = built.OfType<AzureVideoAdsController>().First().panel.transform;
			foreach (WatchVideoButton.ACTION action in Enum.GetValues(typeof(WatchVideoButton.ACTION)))
			{
				// The SHOW button goes on the menu. Every other video action goes on the video ads
				// panel, which is switched off below.
				var b = Compose.Add<WatchVideoButton>("WatchVideoButton " + action, action == WatchVideoButton.ACTION.SHOW ? menu : videos);
				b.action = action;
				b.gameObject.AddComponent<BoxCollider>();
				b.gameObject.AddComponent<UIButton>();
			}
			videos.gameObject.SetActive(false);
		}

		/// <summary>
		/// The menu's tutorial steps: the buttons each waits for (the only colliders left on), its
		/// overlays beside its dialog panel and each hand pointer under a holder of its own.
		/// </summary>
		static void Tutorial(Transform menu, List<Component> built)
		{
			// Gathers the colliders of every built screen and of the menu, inactive ones included,
			// so buttons inside hidden screens are found too.
			Collider[] all = built.Select(c => c.transform).Append(menu).SelectMany(t => t.GetComponentsInChildren<Collider>(true)).ToArray();
			// Matches by object name, for example "SelectMapItem TUTORIAL" from Maps. First throws
			// when no collider has the name.
			Collider[] Of(params string[] names) => names.Select(n => all.First(c => c.name == n)).ToArray();
			var equip = built.OfType<TutorialModuleEquipHero>().First();
			equip.heroesButton = Of("MainMenuButton SHOW_SELECT_HERO");
			equip.heroButton = Of("SelectHeroButton Noistra");
			equip.statusButton = Of("SelectHeroDetailButton SHOW");
			equip.equipButton = Of("SelectHeroDetailButton EQUIP_UNEQUIP");
			equip.equipWeaponButton = Of("SelectHeroDetailButton EQUIP");
			// The back step waits on either of two buttons: the detail's HIDE and the gallery's
			// close.
			equip.backButton = Of("SelectHeroDetailButton HIDE", "MainMenuButton HIDE_SELECT_HERO");
			foreach (UIWidget pointer in new[] { equip.pointer1, equip.pointer2, equip.pointerEq, equip.pointerWep, equip.pointerBack })
			{
				// Each pointer moves under a new holder node of its own under the select panel,
				// and starts transparent.
				pointer.transform.SetParent(Compose.Node(pointer.name, equip.selectPanel.transform, pointer == equip.pointer1).transform, false);
				pointer.alpha = 0f;
			}
			equip.selectPanel.gameObject.SetActive(false);
			equip.blocker.gameObject.SetActive(false);
			var skirmish = built.OfType<TutorialGoSkirmish>().First();
			skirmish.battleButton = Of("MainMenuButton SHOW_BATTLE_TOP");
			skirmish.skirmishButton = Of("MainMenuButton SHOW_MAPS");
			skirmish.tutorialButton = Of("SelectMapItem TUTORIAL");
			// The three overlays move from wherever the scene had them to under the skirmish step,
			// and start off.
			foreach (UIPanel overlay in new[] { skirmish.battlePanel, skirmish.topPanel, skirmish.mapPanel })
			{
				overlay.transform.SetParent(skirmish.transform, false);
				overlay.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The menu's city: a rotator and the drag handler on its collider, seen by the main camera
		/// below the menu's buttons, so a drag on it never starts on a button.
		/// </summary>
		static GameObject City(Camera cam)
		{
			GameObject city = Compose.Node("City");
			// The city sits at y = -3 and z = 1. Its collider is 16 wide, 3 high and 1 deep around
			// that point.
			city.transform.position = new Vector3(0f, -3f, 1f);
			var drag = city.AddComponent<MainMenuRotatorDrag>();
			drag.rotator = city.AddComponent<MainMenuRotator>();
			drag.cam = cam;
			city.AddComponent<BoxCollider>().size = new Vector3(16f, 3f, 1f);
			return city;
		}

		/// <summary>One button per action of a button type, named after its class and action.</summary>
		internal static void Buttons<T, A>(Transform parent, Action<T, A> set) where T : Component
		{
			// Goes through every value of the enum A. For example, ShopChestButton's actions give
			// objects such as "ShopChestButton CHEST_STARTER", the names MainMenuShops later
			// finds.
			foreach (A action in Enum.GetValues(typeof(A)))
			{
				var b = Compose.Add<T>(typeof(T).Name + " " + action, parent);
				set(b, action);
				b.gameObject.AddComponent<BoxCollider>();
			}
		}

		/// <summary>The achievement list: one row per achievement, four to a page with its dot.</summary>
		static void Achievements(AchievementController c)
		{
			var ids = Enum.GetValues(typeof(ZenvonixAchievement.Achievement)).Cast<ZenvonixAchievement.Achievement>().ToArray();
			// Rounds up to whole pages of four. For example, 10 achievements give (10 + 3) / 4 = 3
			// pages, and achievement index 9 lands on page index 9 / 4 = 2.
			int pages = (ids.Length + 3) / 4;
			// Groups and dots are both sized by pages, so each page has exactly one dot.
			c.groups = Enumerable.Range(1, pages).Select(p => Compose.Node("Page " + p, c.scroll.transform)).ToArray();
			c.dots = Enumerable.Range(1, pages).Select(p => Compose.Add<UISprite>("Dot " + p, c.transform)).ToArray();
			for (int i = 0; i < ids.Length; i++)
			{
				var item = Compose.Add<AchievementItem>("AchievementItem " + ids[i], c.groups[i / 4].transform);
				item.achievementID = ids[i];
				item.claimButton.AddComponent<AchievementClaimButton>();
				item.claimButton.AddComponent<UISprite>();
				item.claimButton.AddComponent<BoxCollider>();
				// The progress widget moves under a new progressBox node inside the item.
				item.progress.transform.SetParent(Compose.Node("progressBox", item.transform).transform, false);
			}
		}

		/// <summary>The map list: one entry per map, a button on it (the tutorial's own action for its map).</summary>
		static void Maps(SelectMapController c)
		{
			// One entry per key of MAP_NAMES, named after its stage.
			foreach (ZenvonixConstants.STAGES stage in ZenvonixConstants.MAP_NAMES.Keys)
			{
				var item = Compose.Add<SelectMapItem>("SelectMapItem " + stage, c.transform);
				item.stage = stage;
				item.lockIcon.AddComponent<UISprite>().spriteName = "lock";
				var b = item.gameObject.AddComponent<SelectMapItemButton>();
				b.item = item;
				// Only the tutorial stage's button gets the TUTORIAL action. Every other map gets
				// SELECT.
				b.action = stage == ZenvonixConstants.STAGES.TUTORIAL ? SelectMapItemButton.ACTION.TUTORIAL : SelectMapItemButton.ACTION.SELECT;
				item.gameObject.AddComponent<BoxCollider>();
			}
		}

		public static IEnumerable<GameObject> Build()
		{
			// The cameras come first, so roots[0] is a camera root when City looks for its camera.
			var roots = Scenes.Cameras().ToList();
			// Setup runs as each screen is created, in the order of screens.
			var built = screens.Select(type => Setup(Compose.Add(type, type.Name))).ToList();
			roots.AddRange(built.Select(c => c.gameObject));
			GameObject menu = Compose.Node("Menu");
			// Every action outside the debug and noScreen lists gets one button, placed by
			// PlaceOf, so the screens must already be built.
			foreach (MainMenuButton.ACTION action in Enum.GetValues(typeof(MainMenuButton.ACTION)).Cast<MainMenuButton.ACTION>().Except(debug).Except(noScreen))
			{
				var b = Compose.Add<MainMenuButton>("MainMenuButton " + action, PlaceOf(action, menu.transform, built));
				b.action = action;
				b.gameObject.AddComponent<BoxCollider>();
			}
			Compose.Add<ResetButton>("ResetButton", menu.transform);
			Extras(menu.transform, built);
			Tutorial(menu.transform, built);
			roots.Add(menu);
			roots.Add(City(roots[0].GetComponent<Camera>()));
			return roots;
		}
	}
}
