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
			typeof(AzureScaleTweenerHelper), typeof(CommandPanelController),
		};

		public static IEnumerable<GameObject> Build()
		{
			var roots = Scenes.Cameras().ToList();
			Camera main = roots[0].GetComponent<Camera>();
			main.transform.position = new Vector3(0f, 0f, -100f);
			Camera hud = roots[1].GetComponentInChildren<Camera>();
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
			return roots;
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
				world.fortressReleaseButton.SetActive(false);
				Clock(world.clockController);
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
				Button<ConfirmShowButton>("ConfirmShowButton END_TURN", confirm.transform.parent).state = ConfirmWindowController.STATE.END_TURN;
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
				command.tacticsCurve = Linear();
				command.tacticsButtons = new[]
				{
					Tactic<CommandButton>(command, "CommandButton GUILD"),
					Tactic<ScoutButton>(command, "ScoutButton SCOUT_ON"),
					Tactic<RiotButton>(command, "RiotButton RIOT_ON"),
					Tactic<AssassinateButton>(command, "AssassinateButton ASSASSINATE_ON"),
				};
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
