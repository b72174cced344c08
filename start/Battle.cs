using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The BattleSimulator scene: the turn-based battle, and the prefabs it loads. World units are
	/// pixels (both cameras see 1280 x 720 around the origin); allies stand left, enemies right,
	/// slots 0 and 1 in front, 2 and 3 behind them, 4 and 5 in reserve; the HUD is along the bottom.
	/// </summary>
	public static class Battle
	{
		/// <summary>Where the HUD's buttons sit: below the units, seen by both cameras alike.</summary>
		static readonly Vector3 hud = new Vector3(0f, -320f, 0f);

		/// <summary>The controllers the battle files find or that listen to the battle, each on its own object.</summary>
		static readonly Type[] controllers =
		{
			typeof(BattleAnimationController), typeof(InGameEffectsModule), typeof(PopUpTextController), typeof(LootController),
			typeof(LootAnimationController), typeof(SkillNameController), typeof(SkillTargetAnimationController),
			typeof(TargetArrowShower), typeof(HandPointersController), typeof(StatusBarContoller), typeof(DetailedStatusController),
			typeof(SkillDescriptionController), typeof(InGameInventoryController), typeof(InGameItemDescriptionController),
			typeof(OrganizeController), typeof(ConfirmRetreatController), typeof(BattleMiddleTextAnimation),
			typeof(BattleWaveClearedAnimation), typeof(BattleResultController), typeof(BackgroundLoader), typeof(BattleWeather),
			typeof(InGameOptionButtonHelper), typeof(InGameInfoController), typeof(SlideArrowController), typeof(SubMenuController),
			typeof(EmptySpaceController), typeof(PlayerController), typeof(DungeonGameOverController), typeof(InGamePVPController),
			typeof(InGamePVPResultAnimation),
		};

		public static IEnumerable<GameObject> Build()
		{
			var roots = new List<GameObject>();
			GameObject cam = Compose.Node("Main Camera");
			cam.tag = "MainCamera";
			Camera main = Lens(cam);
			GameObject ui = Compose.Node("UI Root");
			Camera gui = Lens(Compose.Node("Camera", ui.transform));
			gui.gameObject.AddComponent<UICamera>();
			roots.Add(cam);
			roots.Add(ui);

			GameObject field = Compose.Node("Field");
			BattlePosition[] allyPositions = Positions("Ally Position", -1f, field.transform);
			BattlePosition[] enemyPositions = Positions("Enemy Position", 1f, field.transform);
			InGameCharacter[] allies = Enumerable.Range(0, 6).Select(i => Unit("Ally " + i, false, allyPositions[i], field.transform)).ToArray();
			InGameCharacter[] enemies = Enumerable.Range(0, 6).Select(i => Unit("Enemy " + i, true, enemyPositions[i], field.transform)).ToArray();
			roots.Add(field);

			var input = Compose.Add<InGameInputController>("InGameInputController");
			Input(input, main, gui, allies, enemies, allyPositions, enemyPositions);
			roots.Add(input.gameObject);

			var built = controllers.Select(type => Compose.Add(type, type.Name)).ToList();
			foreach (Component c in built)
				Setup(c, input);
			BattleTutorial.Build(ui.transform, input, built);
			roots.AddRange(built.Select(c => c.gameObject));

			roots.Add(Hud(input));
			return roots;
		}

		/// <summary>An orthographic camera 100 in front of the field that sees the screen in pixels.</summary>
		static Camera Lens(GameObject go)
		{
			go.transform.position = new Vector3(0f, 0f, -100f);
			Camera c = go.AddComponent<Camera>();
			c.orthographicSize = Screen.height / 2f;
			return c;
		}

		/// <summary>A side's six slots with their colliders (for dropping units while arranging).</summary>
		static BattlePosition[] Positions(string name, float side, Transform parent)
		{
			var result = new BattlePosition[6];
			for (int i = 0; i < 6; i++)
			{
				var p = Compose.Add<BattlePosition>(name + " " + i, parent);
				p.range = (BattlePosition.RANGE)(i / 2);
				p.transform.position = new Vector3(side * (140f + 150f * (i / 2)), i % 2 == 0 ? 60f : -120f, 0f);
				p.gameObject.layer = LayerMask.NameToLayer("BattlePosition");
				p.gameObject.AddComponent<BoxCollider>().size = new Vector3(100f, 140f, 10f);
				result[i] = p;
			}
			return result;
		}

		/// <summary>A unit: its sprite and collider on the side's layer, health bar, AP count, ailment clip, and the tweener its retreat runs.</summary>
		static InGameCharacter Unit(string name, bool enemy, BattlePosition position, Transform parent)
		{
			GameObject go = Compose.Node(name, parent);
			go.layer = LayerMask.NameToLayer(enemy ? "Enemy" : "Character");
			go.transform.position = position.transform.position;
			go.AddComponent<tk2dSprite>();
			go.AddComponent<tk2dSpriteAnimator>();
			go.AddComponent<Renderer>();
			go.AddComponent<BoxCollider>().size = new Vector3(80f, 120f, 10f);
			Compose.With<ObjectTweener>(go);
			var unit = Compose.With<InGameCharacter>(go);
			unit.isEnemy = enemy;
			unit.healthBarFill.transform.SetParent(unit.healthBarRoot.transform, false);
			unit.ailmentAnimator.gameObject.SetActive(false);
			return unit;
		}

		static void Input(InGameInputController c, Camera main, Camera gui, InGameCharacter[] allies, InGameCharacter[] enemies,
			BattlePosition[] allyPositions, BattlePosition[] enemyPositions)
		{
			UnityEngine.Object.DestroyImmediate(c.mainCamera.gameObject);
			UnityEngine.Object.DestroyImmediate(c.GUICamera.gameObject);
			UnityEngine.Object.DestroyImmediate(c.cameraTweener.gameObject);
			c.mainCamera = main;
			c.GUICamera = gui;
			c.allies = allies;
			c.enemies = enemies;
			c.allyPositions = allyPositions;
			c.enemyPositions = enemyPositions;
			c.centerBattlePosAlly.position = new Vector3(-215f, -30f, 0f);
			c.centerBattlePosEnemy.position = new Vector3(215f, -30f, 0f);
			c.cameraLeftAnchor.position = new Vector3(-300f, 0f, -100f);
			c.cameraRightAnchor.position = new Vector3(300f, 0f, -100f);

			// The camera slides between the battle view and either side's reserve.
			var tweener = Compose.With<AzurePositionTweener>(main.gameObject);
			tweener.startPosition.SetParent(c.transform, true);
			tweener.targetPosition = c.cameraLeftAnchor;
			c.cameraTweener = tweener;

			// Fortress reduction and weather badges: the reduction's icon and label share a group.
			Transform panel = c.reductionPanel.transform;
			c.layouter.transform.SetParent(panel, false);
			GameObject reduction = Compose.Node("reduction", panel);
			c.reductionIcon.transform.SetParent(reduction.transform, false);
			c.reductionLabel.transform.SetParent(reduction.transform, false);
			c.weatherIcon.transform.SetParent(panel, false);
			c.transition.gameObject.AddComponent<Renderer>();
			c.transition.gameObject.SetActive(false);
		}

		/// <summary>A HUD button: named after its class (and action), on the GUI layer with its collider.</summary>
		static T Button<T>(string name, Transform parent) where T : Component
		{
			var b = Compose.Add<T>(name, parent);
			Gui(b.gameObject);
			return b;
		}

		static void Gui(GameObject go)
		{
			go.transform.position = hud;
			go.layer = LayerMask.NameToLayer("GUI");
			if (go.GetComponent<Collider>() == null)
				go.AddComponent<BoxCollider>();
		}

		/// <summary>What a controller holds beyond its filled references: its arrays, children and starting state.</summary>
		static void Setup(Component c, InGameInputController input)
		{
			switch (c)
			{
			case InGameEffectsModule effects:
				effects.characters = input.allies.Concat(input.enemies).ToArray();
				break;
			case PopUpTextController texts:
				texts.textAnimations = Enumerable.Range(0, 8).Select(i => Compose.Add<DamageTextAnimation>("text " + i, c.transform)).ToArray();
				foreach (DamageTextAnimation t in texts.textAnimations)
					t.gameObject.SetActive(false);
				break;
			case LootAnimationController loot:
				loot.sprites = Enum.GetNames(typeof(LootAnimationController.SPRITES)).Select(n => Resources.Load<UnityEngine.Sprite>("Loot/" + n)).ToArray();
				for (int i = 0; i < 4; i++)
					Compose.Add<LootAnimation>("loot " + i, c.transform).gameObject.SetActive(false);
				break;
			case SkillNameController name:
				name.skillNameLabel.transform.SetParent(name.panel.transform, false);
				name.panel.gameObject.SetActive(false);
				break;
			case SkillTargetAnimationController target:
				Targets(target, input);
				break;
			case TargetArrowShower arrows:
				arrows.hitRates = Enumerable.Range(0, 6).Select(i => Compose.Add<HitRateShower>("hitRate " + i, c.transform)).ToArray();
				foreach (HitRateShower h in arrows.hitRates)
					h.gameObject.SetActive(false);
				break;
			case HandPointersController hands:
				hands.pointers = Enumerable.Range(0, 6).Select(i => Compose.Add<HandPointer>("pointer " + i, c.transform)).ToArray();
				foreach (HandPointer p in hands.pointers)
					p.gameObject.SetActive(false);
				break;
			case StatusBarContoller status:
				status.buffs = Enumerable.Range(0, ZenvonixConstants.BUFF_LIMIT + 3).Select(i => Compose.Add<UISprite>("buff " + i, status.panel.transform)).ToArray();
				status.buffsDuration = status.buffs.Select(b => Compose.Add<UILabel>("duration", b.transform)).ToArray();
				Under(status.panel.transform, c, "charImage", "charName", "damage", "rangeLabel", "rangeFrame");
				break;
			case DetailedStatusController detail:
				foreach (UILabel l in new[] { detail.acc, detail.eva, detail.cr, detail.cd, detail.hp, detail.ap })
					l.transform.SetParent(detail.tweener.transform, false);
				break;
			case SkillDescriptionController skill:
				skill.tweeners = new[] { Compose.Add<AzurePositionTweener>("tweener", skill.panel.transform) };
				Under(skill.panel.transform, c, "skillName", "skillDescription", "skillCost", "skillCostLabel", "skillIcon", "skillFrame");
				break;
			case InGameInventoryController inventory:
				Inventory(inventory);
				break;
			case InGameItemDescriptionController description:
				description.tweeners = new[] { Compose.Add<AzurePositionTweener>("tweener", description.panel.transform) };
				Under(description.panel.transform, c, "itemName", "itemDescription", "itemAmount", "itemSprite", "glow");
				break;
			case OrganizeController organize:
				Organize(organize);
				break;
			case ConfirmRetreatController retreat:
				retreat.allies = input.allies;
				Under(retreat.ConfirmRetreatWindow.transform, c, "background", "tweener", "miniLabel");
				foreach (ConfirmRetreatButton.ACTION action in new[] { ConfirmRetreatButton.ACTION.HIDE, ConfirmRetreatButton.ACTION.RETREAT })
					Button<ConfirmRetreatButton>("ConfirmRetreatButton " + action, retreat.ConfirmRetreatWindow.transform).action = action;
				retreat.ConfirmRetreatWindow.SetActive(false);
				break;
			case BattleMiddleTextAnimation banner:
				banner.label.transform.SetParent(banner.panel.transform, false);
				break;
			case BattleWaveClearedAnimation wave:
				wave.label.transform.SetParent(wave.panel.transform, false);
				break;
			case BattleResultController result:
				Under(result.panel.transform, c, "titleLabel", "goldLabel", "stoneLabel", "crownLabel", "itemsLabel", "continueLabel");
				break;
			case InGameOptionButtonHelper option:
				Gui(option.button);
				break;
			case InGameInfoController info:
				info.infoText.transform.SetParent(info.panel.transform, false);
				info.panel.gameObject.SetActive(false);
				break;
			case SlideArrowController slide:
				slide.arrowLeft.transform.SetParent(Compose.Node("left", c.transform).transform, false);
				slide.arrowRight.transform.SetParent(Compose.Node("right", c.transform).transform, false);
				slide.tweeners = new[] { Compose.Add<AzureTweener>("tweener", c.transform) };
				break;
			case DungeonGameOverController gameOver:
				GameOver(gameOver, input);
				break;
			case InGamePVPController pvp:
				pvp.leftPositions = input.allyPositions;
				pvp.rightPositions = input.enemyPositions;
				break;
			case InGamePVPResultAnimation medals:
				Under(medals.panel.transform, c, "barTweener", "bar", "tweener", "resultRoot", "medalLabel", "medalGainLabel");
				medals.panel.gameObject.SetActive(false);
				break;
			case EmptySpaceController empty:
				empty.emptySpaces = input.allyPositions.Select(p => Compose.Add<tk2dSprite>("empty", p.transform)).ToArray();
				foreach (tk2dSprite s in empty.emptySpaces)
					s.gameObject.SetActive(false);
				break;
			}
		}

		/// <summary>
		/// The dungeon's end of a run: the revive panel (its cost, the emeralds owned, REVIVE,
		/// BUY_JEWEL and SHOW_GAMEOVER) over the game-over window (score, best, the rewards, the
		/// share button and MAIN_MENU on its OK button), and the revive's heal over the ally slots.
		/// DungeonController is no scene object: the battle makes it on its first wave.
		/// </summary>
		static void GameOver(DungeonGameOverController c, InGameInputController input)
		{
			Under(c.revivePanel.transform, c, "reviveTweener", "reviveCost", "ownedJewel", "redder", "blinker", "sparkle");
			foreach (DungeonGameOverButton.ACTION action in new[] { DungeonGameOverButton.ACTION.REVIVE, DungeonGameOverButton.ACTION.BUY_JEWEL, DungeonGameOverButton.ACTION.SHOW_GAMEOVER })
				Button<DungeonGameOverButton>("DungeonGameOverButton " + action, c.revivePanel.transform).action = action;
			c.revivePanel.gameObject.SetActive(false);
			Under(c.panel.transform, c, "tweener", "tweener2", "jewelValue", "expValue", "score", "best", "window", "window2", "gameover", "fb", "ok");
			c.fbButton.transform.SetParent(c.fb.transform, false);
			c.okButton.transform.SetParent(c.ok.transform, false);
			c.okButton.name = "DungeonGameOverButton " + DungeonGameOverButton.ACTION.MAIN_MENU;
			c.okButton.gameObject.AddComponent<DungeonGameOverButton>().action = DungeonGameOverButton.ACTION.MAIN_MENU;
			Gui(c.okButton.gameObject);
			c.panel.gameObject.SetActive(false);
			SkillAnimationRevive revive = c.reviveAnim;
			revive.positions = input.allyPositions;
			revive.heals = input.allyPositions.Select(p => Compose.Add<ParticleSystem>("heal", revive.transform)).ToArray();
			foreach (ParticleSystem p in revive.GetComponentsInChildren<ParticleSystem>(true))
				p.duration = 0.5f;
			revive.gameObject.SetActive(false);
		}

		/// <summary>Moves the named children of a controller under its panel, so they show and hide with it.</summary>
		static void Under(Transform panel, Component c, params string[] names)
		{
			foreach (string n in names)
				c.transform.Find(n)?.SetParent(panel, false);
		}

		/// <summary>The target markers: a circle over each enemy or ally slot of the field, row arrows and column circles.</summary>
		static void Targets(SkillTargetAnimationController c, InGameInputController input)
		{
			UnityEngine.Object.DestroyImmediate(c.allEnemies.gameObject);
			UnityEngine.Object.DestroyImmediate(c.allAllies.gameObject);
			UnityEngine.Object.DestroyImmediate(c.row.gameObject);
			UnityEngine.Object.DestroyImmediate(c.column.gameObject);
			c.allEnemies = Circles<SkillTargetAnimationAll>("allEnemies", c.transform, input.enemyPositions.Take(4).ToArray());
			c.allAllies = Circles<SkillTargetAnimationAll>("allAllies", c.transform, input.allyPositions.Take(4).ToArray());
			c.column = Circles<SkillTargetAnimationColumn>("column", c.transform, input.enemyPositions.Take(4).ToArray());
			var row = Compose.Add<SkillTargetAnimationRow>("row", c.transform);
			row.upperPos = new[] { input.enemyPositions[0], input.enemyPositions[2] };
			row.bottomPos = new[] { input.enemyPositions[1], input.enemyPositions[3] };
			row.upperArrows = row.upperPos.Select(p => Compose.Add<tk2dSprite>("upper", row.root.transform)).ToArray();
			row.lowerArrows = row.bottomPos.Select(p => Compose.Add<tk2dSprite>("lower", row.root.transform)).ToArray();
			row.root.SetActive(false);
			c.row = row;
		}

		static SkillTargetAnimation Circles<T>(string name, Transform parent, BattlePosition[] positions) where T : SkillTargetAnimation
		{
			var a = Compose.Add<T>(name, parent);
			GameObject root = (GameObject)typeof(T).GetField("root").GetValue(a);
			typeof(T).GetField("affectedPos").SetValue(a, positions);
			typeof(T).GetField("circles").SetValue(a, positions.Select(p =>
			{
				var s = Compose.Add<tk2dSprite>("circle", root.transform);
				s.gameObject.AddComponent<Renderer>();
				return s;
			}).ToArray());
			root.SetActive(false);
			return a;
		}

		/// <summary>The inventory: one slot per item, and the close button; its description panel beside it.</summary>
		static void Inventory(InGameInventoryController c)
		{
			c.tweeners = new[] { Compose.Add<AzurePositionTweener>("tweener", c.panel.transform) };
			c.scroll.transform.SetParent(c.panel.transform, false);
			c.items = ZenvonixData.ItemDictionary.Keys.Select(id =>
			{
				var item = Button<InGameItemElement>("InGameItemElement " + id, c.scroll.transform);
				item.ID = id;
				item.gameObject.AddComponent<UISprite>();
				item.gameObject.AddComponent<UIButton>();
				return item;
			}).ToArray();
			Button<InGameInventoryCloseButton>("InGameInventoryCloseButton", c.panel.transform);
		}

		/// <summary>The arrange panel (its button reads "ARRANGE UNITS" or "DONE"), its help and the confirm window.</summary>
		static void Organize(OrganizeController c)
		{
			c.tweenRoots = Enumerable.Range(0, 4).Select(i => Compose.Node("tweenRoot " + i, c.transform).transform).ToArray();
			c.tweener.transform.SetParent(c.panel.transform, false);
			c.tweener.startPosition = c.tweenRoots[0];
			c.tweener.targetPosition = c.tweenRoots[1];
			var end = Button<OrganizeButton>("OrganizeButton " + OrganizeButton.ACTION.SHOW_OR_END, c.panel.transform);
			end.action = OrganizeButton.ACTION.SHOW_OR_END;
			c.buttonLabel.transform.SetParent(end.transform, false);
			c.help.gameObject.SetActive(false);
			c.confirmBackground.transform.SetParent(c.confirmWindow.transform, false);
			foreach (OrganizeButton.ACTION action in new[] { OrganizeButton.ACTION.HIDE_CONFIRM, OrganizeButton.ACTION.START_ORGANIZE })
				Button<OrganizeButton>("OrganizeButton " + action, c.confirmWindow.transform).action = action;
			c.confirmWindow.SetActive(false);
		}

		/// <summary>
		/// The command bar: attack, the two skills, skip, the inventory and retreat. The attack button
		/// is bound in the scene (its click enters TARGETING, as UIButton.onClick calls
		/// InGameInputController.ChangeState), so it is a plain UIButton with that binding.
		/// </summary>
		static GameObject Hud(InGameInputController input)
		{
			GameObject bar = Compose.Node("Commands");
			var attack = Button<UIButton>("UIButton ATTACK", bar.transform);
			attack.gameObject.AddComponent<UISprite>();
			attack.gameObject.AddComponent<AttackBinding>();
			foreach (ButtonSkill.SKILL index in Enum.GetValues(typeof(ButtonSkill.SKILL)))
			{
				var skill = Button<ButtonSkill>("ButtonSkill " + index, bar.transform);
				skill.skillIndex = index;
				skill.gameObject.AddComponent<UISprite>();
				skill.gameObject.AddComponent<UIButton>();
			}
			Button<ButtonSkip>("ButtonSkip", bar.transform).gameObject.AddComponent<UISprite>();
			var inventory = Button<ButtonShowInventory>("ButtonShowInventory", bar.transform);
			inventory.gameObject.AddComponent<UIButton>();
			Button<ConfirmRetreatButton>("ConfirmRetreatButton " + ConfirmRetreatButton.ACTION.SHOW, bar.transform).gameObject.AddComponent<UIButton>();
			return bar;
		}

		/// <summary>
		/// The scene's binding of the attack button: a click enters TARGETING when the selected unit
		/// can attack, and the button takes clicks only while the player may give a command and
		/// InGameInputController.CanAttack() holds.
		/// </summary>
		public class AttackBinding : MonoBehaviour
		{
			void Update()
			{
				InGameInputController input = InGameInputController.Instance;
				var state = input != null ? input.State : InGameInputController.STATE.BATTLE;
				GetComponent<UIButton>().isEnabled = (state == InGameInputController.STATE.NONE || state == InGameInputController.STATE.ACTION) && input.CanAttack();
			}

			void OnClick()
			{
				InGameInputController input = InGameInputController.Instance;
				if (input.CanAttack())
					input.ChangeState(InGameInputController.STATE.TARGETING);
			}
		}

		/// <summary>A prefab this scene loads by path, or null.</summary>
		public static GameObject Prefab(string path)
		{
			if (!path.StartsWith("Effects/"))
				return null;
			string name = path.Substring("Effects/".Length);
			if (ZenvonixData.SkillDictionary.Values.Any(s => s.Name == name))
				return SkillEffect(ZenvonixData.SkillDictionary.Values.First(s => s.Name == name));
			string weather = ZenvonixConstants.WEATHER_EFFECT.Values.FirstOrDefault(w => w == name);
			if (weather != null)
			{
				var w = Compose.Add<WeatherAnimationDefault>(name);
				w.weatherName = name;
				w.particle.duration = 1f;
				return w.gameObject;
			}
			if (effects.Contains(name) || ZenvonixData.ItemDictionary.Values.Any(i => i.EffectName == name) || ZenvonixConstants.SPLASH_NAME.ContainsValue(name))
			{
				var go = Compose.Node(name);
				go.AddComponent<ParticleSystem>().duration = 0.5f;
				return go;
			}
			return null;
		}

		/// <summary>The effects every battle pools besides the items', splashes' and skills'.</summary>
		static readonly string[] effects = { "CriticalEffect", "Charge", "SPT_Dust", "SPT_DustBack" };

		/// <summary>
		/// A skill's cast: the skill's own SkillAnimation class where one is named after it, else the
		/// default one (a buff on the own side, an offensive cast on the enemy's). One prefab serves
		/// both sides (no "R" variant).
		/// </summary>
		static GameObject SkillEffect(SkillData skill)
		{
			string key = skill.Name.Replace(" ", "");
			Type type = typeof(SkillAnimationModule).Assembly.GetTypes().FirstOrDefault(t =>
				t.IsSubclassOf(typeof(SkillAnimationModule)) && string.Equals(t.Name, "SkillAnimation" + key, StringComparison.OrdinalIgnoreCase));
			var module = (SkillAnimationModule)Compose.Add(type ?? typeof(SkillAnimationDefault), skill.Name);
			if (module is SkillAnimationDefault d)
			{
				int target = skill.Effects[0][0].Target;
				d.type = target == 1 || target == 2 || target == 6 ? SkillAnimationDefault.TYPE.BUFF : SkillAnimationDefault.TYPE.OFFENSIVE;
			}
			// Arrays of particles (one per target) get one for each of a side's six units.
			foreach (FieldInfo f in module.GetType().GetFields().Where(f => f.FieldType == typeof(ParticleSystem[])))
				f.SetValue(module, Enumerable.Range(0, 6).Select(i => Compose.Add<ParticleSystem>(f.Name + " " + i, module.transform)).ToArray());
			foreach (ParticleSystem p in module.GetComponentsInChildren<ParticleSystem>(true))
				p.duration = 0.5f;
			return module.gameObject;
		}
	}
}
