using System;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>The MainMenu scene's dungeon team screen.</summary>
	public static class MainMenuDungeon
	{
		/// <summary>The team: four in front and the two in reserve, as the battle deploys them.</summary>
		const int Slots = 6;

		/// <summary>The wave rewards, claimed in order once the best wave reaches their requirement.</summary>
		static readonly PlayerReward[] rewards =
		{
			Reward(5, "Common Chest", PlayerReward.Type.Equipment, (int)ZenvonixConstants.CHEST.COMMON),
			Reward(10, "Rare Chest", PlayerReward.Type.Equipment, (int)ZenvonixConstants.CHEST.RARE),
			Reward(15, "Mystery Chest", PlayerReward.Type.Equipment, (int)ZenvonixConstants.CHEST.MYSTERY),
			Reward(20, "Amdier", PlayerReward.Type.Hero, ZenvonixConstants.HERO_REWARD_DUNGEON),
			Reward(30, "Legend Chest", PlayerReward.Type.Equipment, (int)ZenvonixConstants.CHEST.LEGEND),
		};

		public static void Setup(Component c)
		{
			switch (c)
			{
			case SelectUnitDungeonController dungeon:
				Dungeon(dungeon);
				break;
			}
		}

		static PlayerReward Reward(int wave, string name, PlayerReward.Type type, int value)
		{
			return new PlayerReward { Requirement = wave, RewardName = name, RewardType = type, RewardValue = value };
		}

		/// <summary>
		/// The dungeon screen: a picker per unit a player can own (common, special and hero units) in
		/// the grid, a slot per team member (its unit sprite on the Character layer, circle and draw
		/// order), BEGIN under the disabler and HELP with its popup; the reward list (current white,
		/// disabled grey, claimed green) with SHOW, HIDE and CLAIM (under the claim blocker) in its
		/// own panel.
		/// </summary>
		static void Dungeon(SelectUnitDungeonController c)
		{
			c.defaultShader = Shader.Find("Unlit/Transparent Colored");
			c.scroll.transform.SetParent(c.panel.transform, false);
			c.grid.transform.SetParent(c.scroll.transform, false);
			foreach (UnitData u in ZenvonixData.UnitDictionary.Values.Where(u => u.Category <= ZenvonixConstants.UNIT_CATEGORY_SPECIAL || u.IsHero()))
			{
				var item = Collide(Compose.Add<SelectUnitDungeonItem>("SelectUnitDungeonItem " + u.Name, c.grid.transform));
				item.unitID = u.ID;
			}
			c.circles = Enumerable.Range(1, Slots).Select(i => Compose.Add<UISprite>("circle " + i, c.transform)).ToArray();
			c.sprites = Enumerable.Range(1, Slots).Select(i =>
			{
				GameObject slot = Compose.Node("slot " + i, c.transform);
				slot.transform.localPosition = new Vector3(-375f + 150f * (i - 1), 100f, 0f);
				slot.AddComponent<tk2dSprite>();
				slot.AddComponent<Renderer>();
				slot.AddComponent<BoxCollider>().size = new Vector3(100f, 140f, 10f);
				return slot.AddComponent<tk2dSpriteAnimator>();
			}).ToArray();
			c.helpers = c.sprites.Select((s, i) =>
			{
				var helper = Compose.With<Tk2dNGUIDrawOrder>(s.gameObject);
				UnityEngine.Object.DestroyImmediate(helper.widget.gameObject);
				helper.widget = c.circles[i];
				return helper;
			}).ToArray();

			Button(SelectUnitDungeonButton.ACTION.BEGIN, c.transform, c.disabler);
			Button(SelectUnitDungeonButton.ACTION.HELP, c.transform, null);
			Button(SelectUnitDungeonButton.ACTION.REWARD_SHOW, c.transform, null);
			c.info.panel.gameObject.SetActive(false);

			c.rewards = rewards;
			c.textColorCurrent = c.frameColorCurrent = Color.white;
			c.textColorDisabled = c.frameColorDisabled = Color.gray;
			c.textColorClaimed = c.frameColorClaimed = new Color(0.4f, 0.8f, 0.3f, 1f);
			Transform list = c.rewardPanel.transform;
			c.rewardRequirements = rewards.Select((r, i) => Compose.Add<UILabel>("requirement " + (i + 1), list)).ToArray();
			c.rewardLabels = rewards.Select((r, i) => Compose.Add<UILabel>("reward " + (i + 1), list)).ToArray();
			c.rewardFrames = rewards.Select((r, i) => Compose.Add<UISprite>("frame " + (i + 1), list)).ToArray();
			MainMenu.Hidden(c, "rewardPanel");
			foreach (string part in new[] { "rewardPaper", "rewardBack", "currentBest", "bestRequirement", "chestReward", "unitReward",
				"claimButton", "claimBlocker", "requirementFrame", "requirementWaveFrame", "claimed" })
				c.panel.transform.Find(part).SetParent(list, false);
			list.SetParent(c.panel.transform, false);
			Button(SelectUnitDungeonButton.ACTION.REWARD_HIDE, list, null);
			Button(SelectUnitDungeonButton.ACTION.REWARD_CLAIM, c.claimButton.transform, c.claimBlocker);
			c.rewardPanel.gameObject.SetActive(false);
		}

		/// <summary>A button of the screen, named after its action, that a cover (when shown) keeps from taps.</summary>
		static void Button(SelectUnitDungeonButton.ACTION action, Transform parent, GameObject cover)
		{
			var b = Collide(Compose.Add<SelectUnitDungeonButton>("SelectUnitDungeonButton " + action, parent));
			b.action = action;
			if (cover != null)
				b.gameObject.AddComponent<Covered>().cover = cover;
		}

		static T Collide<T>(T c) where T : Component
		{
			c.gameObject.AddComponent<BoxCollider>();
			return c;
		}

		/// <summary>
		/// A widget laid over a button in the scene (a disabler, a blocker): while it shows, it takes
		/// the taps meant for the button, so the button's collider is off.
		/// </summary>
		public class Covered : MonoBehaviour
		{
			public GameObject cover;

			void Update()
			{
				GetComponent<Collider>().enabled = !cover.activeInHierarchy;
			}
		}
	}
}
