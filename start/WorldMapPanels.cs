using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>The WorldMap1 scene's panels: unit menu and status, fortress upgrade, guild quest, random events, campaign end.</summary>
	public static class WorldMapPanels
	{
		/// <summary>Adds this part's objects under the UI root, to the scene's built controllers.</summary>
		public static void Build(Transform ui, List<Component> built)
		{
			var actions = built.OfType<WorldActionButtonController>().First();
			var upgrade = Compose.Add<UpgradeFortressController>("UpgradeFortressController", ui);
			UpgradeFortress(upgrade);
			var units = Compose.Add<UnitMenuController>("UnitMenuController", ui);
			UnitMenu(units);
			// The scene binds the fort's action buttons to the panels they open (UIButton.onClick).
			actions.organizeButton.AddComponent<UIButton>().onClick.Add(units.Show);
			actions.upgradeButton.AddComponent<UIButton>().onClick.Add(upgrade.Show);
			var guild = Compose.Add<GuildQuestController>("GuildQuestController", ui);
			Guild(guild);
			var ep = Compose.Add<NotEnoughEPController>("NotEnoughEPController", ui);
			Compose.Add<NotEnoughCloseButton>("NotEnoughCloseButton", ep.transform).gameObject.AddComponent<BoxCollider>();
			Hidden(ep);
			Quests(built.OfType<QuestEventController>().First());
			var events = Compose.Add<RandomEventController>("RandomEventController", ui);
			var box = Compose.Add<RandomEventMysteriousBox>("RandomEventMysteriousBox", events.transform);
			box.itemSprites = Parts<UISprite>(box.layouter.transform, "item", 3);
			box.lightAnim = Light(box.transform);
			box.tweeners = Tweener(box.transform);
			box.buttons = Choices(box.transform);
			Hidden(box);
			var potion = Compose.Add<RandomEventMysteriousPotion>("RandomEventMysteriousPotion", events.transform);
			potion.lightAnim = Light(potion.transform);
			potion.tweeners = Tweener(potion.transform);
			potion.buttons = Choices(potion.transform);
			Hidden(potion);
			events.modules = new RandomEventModule[] { box, potion };
			Victory(built.OfType<WorldVictoryController>().First());
			GameOver(built.OfType<WorldGameOverController>().First());
			StagePopups(built.OfType<WorldStagePopupController>().First());
			var claimed = Compose.Add<CapitalClaimedModule>("CapitalClaimedModule", ui);
			claimed.explosion.gameObject.SetActive(false);
			claimed.reward.gameObject.SetActive(false);
			built.AddRange(new Component[] { upgrade, units, units.statusController, guild, ep, events, claimed });
		}

		/// <summary>
		/// The victory screen: its parts in its panel (the rewards on their widgets, OK and FB on
		/// theirs), its tweeners, shaders and title; OK goes back to the main menu, which pays the reward.
		/// </summary>
		static void Victory(WorldVictoryController c)
		{
			c.label.text = "VICTORY";
			c.fadeCurve = Linear();
			c.defaultShader = Shader.Find("Unlit/Transparent Colored");
			c.whiteShader = Shader.Find("Custom/White");
			c.tweeners = new[] { c.paperTweener, c.paperTweener2, c.charTweener };
			c.delays = new[] { 0f, 0.4f, 0f };
			c.earnedGP.transform.SetParent(c.exp.transform, false);
			c.earnedJewel.transform.SetParent(c.jewel.transform, false);
			c.okButton = End("WorldVictoryController OK", c.ok, c.okButton);
			c.fbButton = End("WorldVictoryController FB", c.fb, c.fbButton);
			UnityEngine.Object.DestroyImmediate(c.fbShare.gameObject);
			c.fbShare = c.fbButton.gameObject.AddComponent<FBShareButton>();
			Paneled(c.panel, c.transition);
		}

		/// <summary>The game over screen, as the victory screen without the illustration and FB.</summary>
		static void GameOver(WorldGameOverController c)
		{
			c.label.text = "DEFEATED";
			c.fadeCurve = Linear();
			c.defaultShader = Shader.Find("Unlit/Transparent Colored");
			c.whiteShader = Shader.Find("Custom/White");
			c.earnedGP.transform.SetParent(c.exp.transform, false);
			c.earnedJewel.transform.SetParent(c.jewel.transform, false);
			c.okButton = End("WorldGameOverController OK", c.ok, c.okButton);
			Paneled(c.panel, c.transition);
		}

		/// <summary>An end screen's button on its widget, with its collider; the scene binds it to the way back to the menu.</summary>
		static UIButton End(string name, UIWidget widget, UIButton empty)
		{
			UnityEngine.Object.DestroyImmediate(empty.gameObject);
			return Bound(name, widget.transform, () => LoadingController.LoadLevel("MainMenu"));
		}

		/// <summary>
		/// The stage popups on one shared panel, indexed by stage (1, 2, 3, 5 and the boss stage 13),
		/// and the duelist's: each with its card's tweener, its OK (a PopupButton) and its text pages.
		/// </summary>
		static void StagePopups(WorldStagePopupController c)
		{
			var panel = Compose.Add<UIPanel>("panel", c.transform);
			var stage1 = Popup<WorldStage1Popup>(panel, "Take every fortress of the other rulers to win the map.");
			stage1.tweeners = Tweener(stage1.transform);
			var stage2 = Popup<WorldStage2Popup>(panel, "New rulers, new lands.");
			stage2.tweeners = Tweener(stage2.parent1.transform);
			Ok(stage2.ok, stage2.parent1.transform);
			stage2.tweeners2 = Tweener(stage2.parent2.transform);
			stage2.texts = Pages(stage2.parent2.transform, stage2.mainText, "Each ruler fights from its capital.", "A ruler without forts is defeated.");
			var stage3 = Popup<WorldStage3Popup>(panel, "The rulers here hold more troops.");
			stage3.tweeners = Tweener(stage3.transform);
			Ok(stage3.ok, stage3.transform);
			var stage5 = Popup<WorldStage5Popup>(panel, "The hard maps begin here.");
			stage5.tweeners = Tweener(stage5.center.transform);
			stage5.texts = Pages(stage5.center.transform, stage5.mainText, "The rulers' troops are stronger.", "Their forts are harder to take.");
			var boss = Popup<WorldStage13Popup>(panel, "The boss's map.");
			boss.strongholdTweener.transform.SetParent(boss.centerStronghold.transform, false);
			Compose.Add<UILabel>("text", boss.centerStronghold.transform).text = "Strongholds guard the boss's lands.";
			Ok(boss.ok, boss.centerStronghold.transform);
			boss.centerStronghold.SetActive(false);
			boss.tweeners = Tweener(boss.center.transform);
			boss.labels = new[] { "A boss waits on this map.", "The boss is back, stronger.", "The boss rises again." }.Select((text, i) =>
			{
				var label = Compose.Add<UILabel>("label " + (i + 1), boss.center.transform);
				label.text = text;
				return label.gameObject;
			}).ToArray();
			UnityEngine.Object.DestroyImmediate(c.duelist.gameObject);
			c.duelist = Popup<WorldStageDuelistPopup>(panel, "A duelist may now join your army from a bandit quest.");
			Ok(c.duelist.ok, c.duelist.duelistTweener.transform);
			c.popups = new PopupNotifModule[(int)ZenvonixConstants.STAGES.BOSS1 + 1];
			c.popups[1] = stage1;
			c.popups[2] = stage2;
			c.popups[3] = stage3;
			c.popups[5] = stage5;
			c.popups[(int)ZenvonixConstants.STAGES.BOSS1] = boss;
			panel.gameObject.SetActive(false);
		}

		/// <summary>A popup's OK in its card, with its collider.</summary>
		static void Ok(PopupButton ok, Transform parent)
		{
			ok.name = "PopupButton OK";
			ok.transform.SetParent(parent, false);
			Collide(ok);
		}

		/// <summary>A popup on the shared panel with its text, hidden until triggered.</summary>
		static T Popup<T>(UIPanel panel, string text) where T : PopupNotifModule
		{
			var popup = Compose.Add<T>(typeof(T).Name, panel.transform);
			UnityEngine.Object.DestroyImmediate(popup.panel.gameObject);
			popup.panel = panel;
			Compose.Add<UILabel>("text", popup.transform).text = text;
			popup.gameObject.SetActive(false);
			return popup;
		}

		/// <summary>A popup's text pages: the shown label, and the hidden labels whose texts it takes in turn.</summary>
		internal static UILabel[] Pages(Transform parent, UILabel shown, params string[] texts)
		{
			shown.transform.SetParent(parent, false);
			return texts.Select((text, i) =>
			{
				var page = Compose.Add<UILabel>("page " + (i + 1), parent);
				page.text = text;
				page.gameObject.SetActive(false);
				return page;
			}).ToArray();
		}

		/// <summary>A screen's parts go under its panel, which starts switched off; the screen's transition stays beside it.</summary>
		static void Paneled(UIPanel panel, Component beside)
		{
			foreach (Transform child in panel.transform.parent.Cast<Transform>().ToArray())
			{
				if (child != panel.transform && child != beside.transform)
					child.SetParent(panel.transform, false);
			}
			panel.gameObject.SetActive(false);
		}

		/// <summary>
		/// The fortress upgrade panel: the next level's rows (each arrow on its own row), UPGRADE
		/// and CLOSE bound to Upgrade and UnShow.
		/// </summary>
		static void UpgradeFortress(UpgradeFortressController c)
		{
			c.upgradeButton.gameObject.AddComponent<BoxCollider>();
			c.upgradeButton.onClick.Add(c.Upgrade);
			c.upgradeButton.name = "UpgradeFortressController UPGRADE";
			c.reductionArrow = Row(c.layouter.transform, "reduction", c.nextReduction);
			c.resource1Arrow = Row(c.layouter.transform, "resource1", c.resource1Value, c.resource1Icon);
			c.resource2Arrow = Row(c.layouter.transform, "resource2", c.resource2Value, c.resource2Icon);
			c.populationArrow = Row(c.layouter.transform, "population", c.populationValue);
			Bound("UpgradeFortressController CLOSE", c.transform, c.UnShow);
			Hidden(c);
		}

		/// <summary>A row of the upgrade panel: its labels and a looping arrow.</summary>
		static AzureTweener Row(Transform parent, string name, params Component[] parts)
		{
			Transform row = Compose.Node(name, parent).transform;
			foreach (Component part in parts)
				part.transform.SetParent(row, false);
			var arrow = Compose.Add<AzureScaleTweener>("arrow", row);
			arrow.curve = Linear();
			return arrow;
		}

		/// <summary>
		/// The unit menu: the two heroes, units 1–4 and 5–8 and the duelist, each with its HIRE (or
		/// REVIVE), EXPEL and INFO buttons; the expel window; CLOSE bound to Hide; and the status
		/// panel beside it.
		/// </summary>
		static void UnitMenu(UnitMenuController c)
		{
			Transform list = c.layouter.transform;
			c.UnitHeroes = new[] { UnitItemHero.HERO_INDEX.HERO1, UnitItemHero.HERO_INDEX.HERO2 }.Select(i =>
			{
				var hero = Item<UnitItemHero>("UnitItemHero " + i, list, UnitMenuButton.ACTION.UNIT_REVIVE);
				hero.heroIndex = i;
				hero.lifeBoxes = Parts<UISprite>(hero.transform, "life", 3);
				hero.lifeTweeners = Parts<AzureTweener>(hero.transform, "lifeTweener", 3);
				hero.lifeLabels = Parts<UILabel>(hero.transform, "lifeLabel", 3);
				return (UnitItem)hero;
			}).ToArray();
			c.UnitItems = Enumerable.Range(1, 4).Select(i => Item<UnitItem>("UnitItem " + i, list, UnitMenuButton.ACTION.UNIT_BUY)).ToArray();
			c.UnitItems2 = Enumerable.Range(5, 4).Select(i => Item<UnitItem>("UnitItem " + i, list, UnitMenuButton.ACTION.UNIT_BUY)).ToArray();
			c.UnitDuelist = Item<UnitItem>("UnitItem 23", list, UnitMenuButton.ACTION.UNIT_BUY);
			c.ones = Parts<ParticleSystem>(c.transform, "one", 3);
			c.fadeCurve = Linear();
			foreach (var action in new[] { UnitMenuButton.ACTION.UNIT_EXPEL_OK, UnitMenuButton.ACTION.UNIT_EXPEL_CANCEL })
				Button<UnitMenuButton>("UnitMenuButton " + action, c.ExpelWindow.transform).action = action;
			c.ExpelWindow.SetActive(false);
			Bound("UnitMenuController CLOSE", c.transform, c.Hide);
			UnitStatus(c.statusController);
			// The menu is its own panel: its items take their units when it first shows (Start), with the world loaded.
			UnityEngine.Object.DestroyImmediate(c.panel.gameObject);
			c.panel = c.gameObject.AddComponent<UIPanel>();
			Hidden(c);
		}

		/// <summary>A unit's entry: its HIRE (or REVIVE) button is its buy button, EXPEL and INFO beside it.</summary>
		static T Item<T>(string name, Transform parent, UnitMenuButton.ACTION buy) where T : UnitItem
		{
			var item = Compose.Add<T>(name, parent);
			UnityEngine.Object.DestroyImmediate(item.buyButton.gameObject);
			UnityEngine.Object.DestroyImmediate(item.buyButtonHandler.gameObject);
			UnityEngine.Object.DestroyImmediate(item.expelButton.gameObject);
			item.buyButtonHandler = Button<UnitMenuButton>("UnitMenuButton " + buy, item.transform);
			item.buyButtonHandler.action = buy;
			item.buyButtonHandler.unitItem = item;
			item.buyButton = item.buyButtonHandler.gameObject.AddComponent<UIButton>();
			foreach (Component part in new Component[] { item.buttonLabel, item.cost, item.costIcon })
				part.transform.SetParent(item.buyButton.transform, false);
			var expel = Button<UnitMenuButton>("UnitMenuButton " + UnitMenuButton.ACTION.UNIT_EXPEL, item.transform);
			expel.action = UnitMenuButton.ACTION.UNIT_EXPEL;
			expel.unitItem = item;
			item.expelButton = expel.gameObject.AddComponent<UIButton>();
			var info = Button<UnitMenuButton>("UnitMenuButton " + UnitMenuButton.ACTION.UNIT_INFO, item.transform);
			info.action = UnitMenuButton.ACTION.UNIT_INFO;
			info.unitItem = item;
			item.infos = new[] { item.unitLevel.gameObject, item.totalUnit.gameObject, item.unassignedUnit.gameObject };
			item.tweeners = Parts<AzureTweener>(item.transform, "infoTweener", 3);
			item.stars = Parts<UISprite>(item.starLayouter.transform, "star", 5).Select(s => s.gameObject).ToArray();
			return item;
		}

		/// <summary>The unit status panel: a page and a tab button per tab, the upgrade buttons and the confirm window.</summary>
		static void UnitStatus(UnitStatusMenuController c)
		{
			c.name = "UnitStatusMenuController";
			var tabs = new[] { UnitStatusMenuButton.ACTION.TAB_SKILL1, UnitStatusMenuButton.ACTION.TAB_SKILL2, UnitStatusMenuButton.ACTION.TAB_EQUIPMENT };
			c.tabButtons = tabs.Select(a => Status(a, c.transform).gameObject).ToArray();
			GameObject skills = Compose.Node("page skills", c.transform);
			c.tabPages = new[] { skills, skills, Compose.Node("page " + tabs[2], c.transform) };
			foreach (Component part in new Component[] { c.skillIcon, c.skillName, c.skillLevel, c.skillDescription, c.skillCostGold, c.skillCostStone, c.skillUpgradeButton.transform, c.skillMaxLabel.transform })
				part.transform.SetParent(c.tabPages[0].transform, false);
			foreach (Component part in new Component[] { c.equipIcon, c.equipName, c.equipStats })
				part.transform.SetParent(c.tabPages[2].transform, false);
			Collide(Compose.With<UnitStatusMenuButton>(c.unitUpgradeButton)).action = UnitStatusMenuButton.ACTION.CONFIRM_UNIT;
			c.unitUpgradeButton.name = "UnitStatusMenuButton CONFIRM_UNIT";
			Collide(Compose.With<UnitStatusMenuButton>(c.skillUpgradeButton)).action = UnitStatusMenuButton.ACTION.CONFIRM_SKILL;
			c.skillUpgradeButton.name = "UnitStatusMenuButton CONFIRM_SKILL";
			foreach (Component part in new Component[] { c.confirmText, c.confirmCostGold, c.confirmCostStone })
				part.transform.SetParent(c.confirmWindow.transform, false);
			Status(UnitStatusMenuButton.ACTION.CONFIRM_OK, c.confirmWindow.transform);
			Status(UnitStatusMenuButton.ACTION.CONFIRM_CLOSE, c.confirmWindow.transform);
			c.confirmWindow.SetActive(false);
		}

		static UnitStatusMenuButton Status(UnitStatusMenuButton.ACTION action, Transform parent)
		{
			var b = Button<UnitStatusMenuButton>("UnitStatusMenuButton " + action, parent);
			b.action = action;
			return b;
		}

		/// <summary>The guild quest panel: a slot per campaign hero, BEGIN, and CLOSE bound to Hide.</summary>
		static void Guild(GuildQuestController c)
		{
			c.heroImages = Parts<UISprite>(c.transform, "heroImage", 2);
			c.heroNames = Parts<UILabel>(c.transform, "heroName", 2);
			c.sprites = Parts<UISprite>(c.transform, "sprite", 2);
			c.circles = Parts<UISprite>(c.transform, "circle", 2);
			c.fadeCurve = Linear();
			for (int i = 0; i < 2; i++)
				Button<GuildQuestSelectHeroButton>("GuildQuestSelectHeroButton " + i, c.transform).heroIndex = i;
			Button<GuildQuestBeginButton>("GuildQuestBeginButton", c.transform);
			Bound("GuildQuestController CLOSE", c.transform, () => c.StartCoroutine(c.Hide()));
			Hidden(c);
		}

		/// <summary>The guild quest's events, each on its own panel with its lines ("#H" is the hero).</summary>
		static void Quests(QuestEventController c)
		{
			var thief = Quest<QuestEventThief>(c, "#H goes after a thief who robbed the guild.", "#H caught the thief and brings the loot back!", "The thief got away from #H.");
			thief.tweeners = new AzureTweener[0];
			var villager = Quest<QuestEventVillager>(c, "A villager asks #H for help.", "#H helped the villager, who gives a gift.", "#H could not help the villager.");
			villager.tweeners = new AzureTweener[0];
			villager.rewards = Parts<UISprite>(villager.layouter.transform, "reward", 3);
			villager.rewardTweeners = villager.rewards.Select(r => Compose.Add<AzureTweener>("tweener", r.transform)).ToArray();
			var bandit = Quest<QuestEventBandit>(c, "#H meets a band of bandits.", "#H won the fight and a bandit joins the army!", "#H was driven off by the bandits.");
			bandit.tweeners = new AzureTweener[0];
			c.modules = new QuestEventModule[] { thief, villager, bandit };
		}

		static T Quest<T>(QuestEventController c, string pre, string success, string failed) where T : QuestEventModule
		{
			var quest = Compose.Add<T>(typeof(T).Name, c.transform);
			quest.PreDialog = new[] { pre };
			quest.SuccessDialog = new[] { success };
			quest.FailedDialog = new[] { failed };
			Hidden(quest);
			return quest;
		}

		/// <summary>A leprechaun event's light: a fading sprite.</summary>
		static AzureNGUIAnimation Light(Transform parent)
		{
			return Compose.Add<NGUIFadeInFadeOut>("lightAnim", parent);
		}

		static AzureTweener[] Tweener(Transform parent)
		{
			return new[] { Compose.Add<AzureTweener>("tweener", parent) };
		}

		/// <summary>The event's YES and NO buttons: their colliders, off until the event asks.</summary>
		static Collider[] Choices(Transform parent)
		{
			return new[] { RandomEventButton.ACTION.YES, RandomEventButton.ACTION.NO }.Select(a =>
			{
				var b = Button<RandomEventButton>("RandomEventButton " + a, parent);
				b.action = a;
				var col = b.GetComponent<Collider>();
				col.enabled = false;
				return col;
			}).ToArray();
		}

		/// <summary>
		/// A hidden panel: the controller's other children go under its panel, which starts
		/// switched off and transparent.
		/// </summary>
		static void Hidden(Component c)
		{
			UIPanel panel = (UIPanel)c.GetType().GetField("panel").GetValue(c);
			panel.alpha = 0f;
			panel.gameObject.SetActive(false);
			if (panel.transform == c.transform)
				return;
			foreach (Transform child in c.transform.Cast<Transform>().ToArray())
			{
				if (child != panel.transform)
					child.SetParent(panel.transform, false);
			}
		}

		/// <summary>A button the scene binds to a controller's method (UIButton.onClick), with its collider.</summary>
		static UIButton Bound(string name, Transform parent, Action click)
		{
			var b = Button<UIButton>(name, parent);
			b.onClick.Add(click);
			return b;
		}

		static T[] Parts<T>(Transform parent, string name, int count) where T : Component
		{
			return Enumerable.Range(1, count).Select(i => Compose.Add<T>(name + " " + i, parent)).ToArray();
		}

		/// <summary>A button object with the collider that takes its taps.</summary>
		static T Button<T>(string name, Transform parent) where T : Component
		{
			return Collide(Compose.Add<T>(name, parent));
		}

		static T Collide<T>(T c) where T : Component
		{
			c.gameObject.AddComponent<BoxCollider>();
			return c;
		}

		static AnimationCurve Linear()
		{
			return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		}
	}
}
