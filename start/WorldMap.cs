using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>The WorldMap1 scene: the campaign's world map, and the prefabs it loads.</summary>
	public static class WorldMap
	{
		/// <summary>What the world finds by type; what it holds in fields comes as their children.</summary>
		static readonly Type[] screens =
		{
			typeof(WorldController), typeof(TopBarController), typeof(UnitMarchController), typeof(HintPanelController),
			typeof(QuestEventController), typeof(WorldStagePopupController), typeof(TutorialTactics), typeof(ScoutAnimationController),
			typeof(RiotAnimationController), typeof(AssassinateAnimationController), typeof(UnitFormationController),
			typeof(LeprechaunController), typeof(WorldGameOverController), typeof(WorldVictoryController),
			typeof(ConfirmWindowController), typeof(ExitController), typeof(OptionPanelController), typeof(PlayerController),
			typeof(TutorialController), typeof(WorldActionButtonController), typeof(LevelUnitLabelController),
			typeof(AzureScaleTweenerHelper), typeof(CommandPanelController), typeof(EnemyInfoController),
			typeof(InvasionPanelController), typeof(BottomPanelController),
		};

		public static IEnumerable<GameObject> Build()
		{
			var roots = Scenes.Cameras().ToList();
			Camera main = roots[0].GetComponent<Camera>();
			main.transform.position = new Vector3(0f, 0f, -100f);
			// Centring on a fort gives the camera that fort's depth (0, or -30 when highlighted); as on
			// a 2D map camera the near plane lies behind it, so a tap's ray meets the highlighted forts,
			// then the overlay, then the rest.
			main.nearClipPlane = -80f;
			Camera hud = roots[1].GetComponentInChildren<Camera>();
			// The HUD lies apart from the map, so a tap on a button never lands on a fort or the overlay.
			roots[1].transform.position = new Vector3(0f, 10000f, 0f);
			var built = screens.Select(type => Setup(Compose.Add(type, type.Name, roots[1].transform))).ToList();
			WorldMapPanels.Build(roots[1].transform, built);
			WorldMapTutorial.Build(roots[1].transform, built);
			var world = built.OfType<WorldController>().First();
			UnityEngine.Object.DestroyImmediate(world.mainCamera.gameObject);
			UnityEngine.Object.DestroyImmediate(world.HUDCamera.gameObject);
			world.mainCamera = main;
			world.HUDCamera = hud;
			var actions = built.OfType<WorldActionButtonController>().First();
			UnityEngine.Object.DestroyImmediate(actions.mainCam.gameObject);
			UnityEngine.Object.DestroyImmediate(actions.guiCam.gameObject);
			actions.mainCam = main;
			actions.guiCam = hud;
			foreach (TransitionAnimator transition in roots[1].GetComponentsInChildren<TransitionAnimator>(true))
			{
				transition.gameObject.AddComponent<Renderer>();
				transition.curve = Linear();
			}
			roots.Add(Overlay());
			return roots;
		}

		/// <summary>
		/// The map's dimmer: a quad over the whole map on the Overlay layer, in front of the forts'
		/// colliders and behind those of the highlighted ones (z -30), so only highlighted forts take
		/// taps while it shows.
		/// </summary>
		static GameObject Overlay()
		{
			GameObject overlay = Compose.Node("MapOverlayController");
			overlay.layer = LayerMask.NameToLayer("Overlay");
			overlay.transform.position = new Vector3(0f, 0f, -50f);
			overlay.AddComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 0.5f);
			overlay.AddComponent<BoxCollider>().size = new Vector3(4000f, 4000f, 1f);
			overlay.AddComponent<MapOverlayController>();
			return overlay;
		}

		/// <summary>A linear curve from 0 to 1, as the scene's tweens use.</summary>
		static AnimationCurve Linear()
		{
			return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		}

		/// <summary>What a controller holds beyond its filled references: its arrays, curves and starting state.</summary>
		static Component Setup(Component c)
		{
			switch (c)
			{
			case WorldController world:
				world.cameraCurve = Linear();
				world.scoutTweeners = Tweeners(world.scoutPanel.transform);
				world.riotTweeners = Tweeners(world.riotPanel.transform);
				world.assassinateTweeners = Tweeners(world.assassinatePanel.transform);
				foreach (UIPanel panel in new[] { world.scoutPanel, world.riotPanel, world.assassinatePanel, world.notifPanel })
					panel.gameObject.SetActive(false);
				// The scene's release button takes the fort's selection back, so the side panels (end turn) show again.
				world.fortressReleaseButton.AddComponent<BoxCollider>();
				world.fortressReleaseButton.AddComponent<UIButton>().onClick.Add(world.RelaseaseSelectedFortress);
				world.fortressReleaseButton.SetActive(false);
				Cancel<ScoutButton>(world.scoutCancel, "ScoutButton SCOUT_OFF").action = ScoutButton.ACTION.SCOUT_OFF;
				Cancel<RiotButton>(world.riotCancel, "RiotButton RIOT_OFF").action = RiotButton.ACTION.RIOT_OFF;
				Cancel<AssassinateButton>(world.assassinateCancel, "AssassinateButton ASSASSINATE_OFF").action = AssassinateButton.ACTION.ASSASSINATE_OFF;
				Clock(world.clockController);
				break;
			case EnemyInfoController enemies:
				Slots(enemies.panel.transform, out enemies.circles, out enemies.levels, out enemies.sprites);
				enemies.title.transform.SetParent(enemies.panel.transform, false);
				enemies.attackButton.name = "FortressInfoButton ATTACK";
				enemies.attackButton.transform.SetParent(enemies.panel.transform, false);
				enemies.attackButton.gameObject.AddComponent<BoxCollider>();
				enemies.attackButton.gameObject.AddComponent<FortressInfoButton>().action = FortressInfoButton.ACTION.ATTACK;
				Button<FortressInfoButton>("FortressInfoButton HIDE", enemies.panel.transform).action = FortressInfoButton.ACTION.HIDE;
				enemies.panel.gameObject.SetActive(false);
				break;
			case UnitFormationController formation:
				Slots(formation.panel.transform, out formation.circles, out formation.levels, out formation.sprites);
				foreach (Component part in new Component[] { formation.title, formation.fortName })
					part.transform.SetParent(formation.panel.transform, false);
				break;
			case InvasionPanelController invasion:
				Cancel<InvadeButton>(invasion.cancelButton, "InvadeButton INVADE_OFF").action = InvadeButton.ACTION.INVADE_OFF;
				break;
			case HintPanelController hint:
				hint.labels = new[] { "Not enough EP", "No units to march" }.Select((text, i) =>
				{
					var label = Compose.Add<UILabel>("hint " + i, hint.panel.transform);
					label.text = text;
					return label;
				}).ToArray();
				hint.panel.gameObject.SetActive(false);
				break;
			case BottomPanelController bottom:
				Transform info = bottom.panel.transform;
				bottom.units = Enumerable.Range(1, 6).Select(i => Compose.Add<UISprite>("unit " + i, info)).ToArray();
				foreach (Component part in new Component[] { bottom.fortName, bottom.ownerName, bottom.level, bottom.incomeGold, bottom.incomeStone, bottom.troops, bottom.flag })
					part.transform.SetParent(info, false);
				var fortification = Button<FortificationButton>("FortificationButton", info);
				Popup(fortification.panel, fortification.reductionRate, fortification.level, fortification.description);
				var weather = Button<WeatherInfoButton>("WeatherInfoButton", info);
				Popup(weather.panel, weather.weather, weather.activeLabel, weather.description, weather.weatherIcon);
				break;
			case ScoutAnimationController scout:
				Icon(scout.iconPrefab, "icon_scout");
				break;
			case TacticAnimationController tactic:
				Icon(tactic.iconPrefab, tactic is RiotAnimationController ? "icon_riot" : "icon_assassinate");
				tactic.resultText.gameObject.SetActive(false);
				break;
			case TutorialTactics intro:
				Transform page = intro.panel.transform;
				foreach (Component part in new Component[] { intro.newDialog, intro.newTactics })
					part.transform.SetParent(page, false);
				Intro(page, intro.dialogQuest, intro.questLabel1, intro.questLabel2, intro.newQuest, "GUILD: send a hero on a quest", "A quest costs 1 EP");
				Intro(page, intro.dialogScout, intro.scoutLabel1, intro.scoutLabel2, intro.newScout, "SCOUT: see the troops of a fortress", "Scouting costs 1 EP");
				Intro(page, intro.dialogRiot, intro.riotLabel1, intro.riotLabel2, intro.newRiot, "RIOT: a fortress fights at level 0", "A riot costs 2 EP; fewer troops, more chance");
				Intro(page, intro.dialogAssassin, intro.assassinLabel1, intro.assassinLabel2, intro.newAssassin, "ASSASSINATE: kill up to two units", "Each kill has a 65% chance; it costs 3 EP");
				intro.panel.gameObject.SetActive(false);
				break;
			case ConfirmWindowController confirm:
				confirm.buttons = new[] { ConfirmButton.ACTION.CONFIRM, ConfirmButton.ACTION.CANCEL }.Select(action =>
				{
					var b = Button<ConfirmButton>("ConfirmButton " + action, confirm.ConfirmPanel.transform);
					b.action = action;
					return b.gameObject.AddComponent<UIButton>();
				}).ToArray();
				confirm.text.transform.SetParent(confirm.ConfirmPanel.transform, false);
				confirm.subText.transform.SetParent(confirm.ConfirmPanel.transform, false);
				confirm.ConfirmPanel.SetActive(false);
				break;
			case WorldActionButtonController actions:
				actions.attackButton = Action<InvadeButton>(actions, actions.attackButton, "InvadeButton INVADE_ON");
				actions.infoButton = Action<FortressInfoButton>(actions, actions.infoButton, "FortressInfoButton SHOW");
				actions.organizeButton = Action<OrganizeButton>(actions, actions.organizeButton, "OrganizeButton SHOW_OR_END");
				actions.upgradeButton = Action<BoxCollider>(actions, actions.upgradeButton, "upgradeButton");
				actions.attackCostLabel.transform.SetParent(actions.attackButton.transform, false);
				actions.attackButtonDisabler.transform.SetParent(actions.attackButton.transform, false);
				actions.grid.transform.SetParent(actions.panel.transform, false);
				actions.panel.gameObject.SetActive(false);
				break;
			case LevelUnitLabelController labels:
				labels.labels = Enumerable.Range(1, 7).Select(i =>
				{
					var label = Compose.Add<LevelUnitLabel>("LevelUnitLabel " + i, labels.transform);
					foreach (Component part in new Component[] { label.level, label.unit, label.frame })
						part.transform.SetParent(label.panel.transform, false);
					label.panel.gameObject.SetActive(false);
					return label;
				}).ToArray();
				break;
			case CommandPanelController command:
				var tactics = Button<CommandButton>("CommandButton TACTICS", command.transform);
				tactics.action = CommandButton.ACTION.TACTICS;
				tactics.gameObject.AddComponent<UIButton>();
				// End turn is one of the player's commands; the panel's colliders start off until a player turn shows it.
				Button<ConfirmShowButton>("ConfirmShowButton END_TURN", command.transform).state = ConfirmWindowController.STATE.END_TURN;
				command.tacticsCurve = Linear();
				command.tacticsButtons = new[]
				{
					Tactic<CommandButton>(command, "CommandButton GUILD"),
					Tactic<ScoutButton>(command, "ScoutButton SCOUT_ON"),
					Tactic<RiotButton>(command, "RiotButton RIOT_ON"),
					Tactic<AssassinateButton>(command, "AssassinateButton ASSASSINATE_ON"),
				};
				foreach (Collider button in command.GetComponentsInChildren<Collider>(true))
					button.enabled = false;
				break;
			case ExitController exit:
				foreach (ConfirmExitButton.ACTION action in Enum.GetValues(typeof(ConfirmExitButton.ACTION)))
					Button<ConfirmExitButton>("ConfirmExitButton " + action, exit.panel.transform).action = action;
				break;
			case OptionPanelController option:
				foreach (OptionButton.ACTION action in Enum.GetValues(typeof(OptionButton.ACTION)))
				{
					var b = Button<OptionButton>("OptionButton " + action, action == OptionButton.ACTION.Option ? option.transform.parent : option.OptionPanel.transform);
					b.action = action;
				}
				option.OptionPanel.SetActive(false);
				break;
			}
			return c;
		}

		/// <summary>A panel's six unit slots: circle, portrait and level.</summary>
		static void Slots(Transform panel, out UISprite[] circles, out UILabel[] levels, out UISprite[] sprites)
		{
			circles = new UISprite[6];
			levels = new UILabel[6];
			sprites = new UISprite[6];
			for (int i = 0; i < 6; i++)
			{
				circles[i] = Compose.Add<UISprite>("slot " + (i + 1), panel);
				sprites[i] = Compose.Add<UISprite>("unit", circles[i].transform);
				levels[i] = Compose.Add<UILabel>("level", circles[i].transform);
			}
		}

		/// <summary>A cancel panel made a button of its own: its name, collider and button component.</summary>
		static T Cancel<T>(UIPanel cancel, string name) where T : Component
		{
			cancel.name = name;
			cancel.gameObject.AddComponent<BoxCollider>();
			return cancel.gameObject.AddComponent<T>();
		}

		/// <summary>An info popup: its parts inside its panel, hidden until pressed.</summary>
		static void Popup(UIPanel panel, params Component[] parts)
		{
			foreach (Component part in parts)
				part.transform.SetParent(panel.transform, false);
			panel.gameObject.SetActive(false);
		}

		/// <summary>A tactic's map icon, copied per fort: a sprite kept hidden as the template.</summary>
		static void Icon(GameObject prefab, string sprite)
		{
			prefab.AddComponent<tk2dSprite>().SetSprite(sprite);
			prefab.SetActive(false);
		}

		/// <summary>A tactic's intro dialog with its two pages and its "new" badge, hidden until shown.</summary>
		static void Intro(Transform page, UISprite dialog, UILabel first, UILabel second, UISprite badge, string text1, string text2)
		{
			dialog.transform.SetParent(page, false);
			foreach (Component part in new Component[] { first, second, badge })
				part.transform.SetParent(dialog.transform, false);
			first.text = text1;
			second.text = text2;
			dialog.gameObject.SetActive(false);
		}

		/// <summary>A fort's action button in the action grid, in place of the empty one, with its collider.</summary>
		static GameObject Action<T>(WorldActionButtonController actions, GameObject empty, string name) where T : Component
		{
			UnityEngine.Object.DestroyImmediate(empty);
			var b = Compose.Add<T>(name, actions.grid.transform);
			if (b.GetComponent<BoxCollider>() == null)
				b.gameObject.AddComponent<BoxCollider>();
			return b.gameObject;
		}

		/// <summary>A tactic's button in the command panel: a sprite with its collider.</summary>
		static UIWidget Tactic<T>(CommandPanelController command, string name) where T : Component
		{
			var b = Button<T>(name, command.transform);
			return b.gameObject.AddComponent<UISprite>();
		}

		/// <summary>The weather clock: its four jewels and curves.</summary>
		static void Clock(ClockController clock)
		{
			clock.jewels = Enumerable.Range(1, 4).Select(i => Compose.Add<tk2dSprite>("jewel " + i, clock.transform)).ToArray();
			clock.weatherIcon.gameObject.AddComponent<Renderer>();
			clock.glow.gameObject.SetActive(false);
			clock.needleCurve = Linear();
			clock.innerCurve = Linear();
			clock.iconCurve = Linear();
		}

		static AzureTweener[] Tweeners(Transform parent)
		{
			return new[] { Compose.Add<AzureTweener>("tweener", parent) };
		}

		/// <summary>A button object with the collider that takes its taps.</summary>
		static T Button<T>(string name, Transform parent) where T : Component
		{
			var b = Compose.Add<T>(name, parent);
			b.gameObject.AddComponent<BoxCollider>();
			return b;
		}

		/// <summary>A prefab this scene loads by path, or null.</summary>
		public static GameObject Prefab(string path)
		{
			if (path.StartsWith("Stages/Stage"))
				return Stage(path);
			if (path == "Prefabs/ReductionIcon")
				return Compose.Add<SpriteRenderer>("ReductionIcon").gameObject;
			if (path.StartsWith("Prefabs/WeatherParticles/WeatherParticle"))
				return Compose.Add<ParticleSystem>(path.Substring("Prefabs/WeatherParticles/".Length)).gameObject;
			return null;
		}

		/// <summary>
		/// A stage map from its table (src/Resources/Stages/StageN): the map's four quarters and
		/// corners, a fort per "fort" line on the Fortress layer with its collider, and the rulers'
		/// starting fort groups.
		/// </summary>
		static GameObject Stage(string path)
		{
			TextAsset table = Resources.Load<TextAsset>(path);
			if (table == null)
				return null;
			var stage = Compose.Add<StageData>(path.Substring("Stages/".Length));
			Transform t = stage.transform;
			stage.MapParts = Enumerable.Range(1, 4).Select(i => Compose.Node("map part " + i, t)).ToArray();
			var forts = new List<Fortress>();
			var neighbours = new List<int[]>();
			var rulers = new List<RulerData>();
			int layer = LayerMask.NameToLayer("Fortress");
			foreach (string line in table.text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
			{
				string[] f = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				switch (f[0])
				{
				case "map":
					stage.topLeft.position = new Vector3(Number(f[1]), Number(f[2]), 0f);
					stage.bottomRight.position = new Vector3(Number(f[3]), Number(f[4]), 0f);
					break;
				case "fort":
					var fort = Compose.Add<Fortress>(f[1], t);
					fort.fortName = f[1];
					fort.transform.position = new Vector3(Number(f[2]), Number(f[3]), 0f);
					fort.type = (FORTRESS_TYPE)Enum.Parse(typeof(FORTRESS_TYPE), f[4]);
					fort.region = (ZenvonixConstants.REGION)Enum.Parse(typeof(ZenvonixConstants.REGION), f[5]);
					fort.difficulty = int.Parse(f[6]);
					fort.gameObject.layer = layer;
					fort.gameObject.AddComponent<Renderer>();
					fort.gameObject.AddComponent<BoxCollider>().size = new Vector3(120f, 120f, 80f);
					forts.Add(fort);
					neighbours.Add(Numbers(f[7]));
					break;
				case "ruler":
					rulers.Add(new RulerData { weaponRank = int.Parse(f[1]), fortresses = Numbers(f[2]).Select(i => forts[i]).ToArray() });
					break;
				}
			}
			for (int i = 0; i < forts.Count; i++)
				forts[i].neighbors = neighbours[i].Select(n => forts[n]).ToArray();
			stage.rulers = rulers.ToArray();
			return stage.gameObject;
		}

		static float Number(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		static int[] Numbers(string s)
		{
			return s.Split(',').Select(int.Parse).ToArray();
		}
	}
}
