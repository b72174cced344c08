using System.Collections.Generic;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J30–J33: a campaign battle from the attack to the world map, the player's commands, the enemy's AI, and the battle rules.</summary>
	public class BattleTests
	{
		/// <summary>
		/// Fills Communicator as the world does for a battle over a fort (campaign, the units as
		/// Character lists, the fort, the weather) and loads the battle up to its opening banner.
		/// </summary>
		static Play Battle(int[] allies, int[] enemies, bool attacking = true, FORTRESS_TYPE fort = FORTRESS_TYPE.STONE, int weather = 0)
		{
			var play = new Play().ToMenu();
			Communicator.Mode = Communicator.GameMode.Campaign;
			Communicator.IsAttacking = attacking;
			Communicator.Allies = allies.Select(id => new Character(id, 5)).ToList();
			Communicator.Enemies = enemies.Select(id => new Character(id, 1)).ToList();
			Communicator.FortressType = fort;
			Communicator.FortressLevel = 1;
			Communicator.FortressIndex = 3;
			Communicator.FortressIndexAttacker = 1;
			Communicator.CurrentWeather = weather;
			Communicator.CurrentRegion = 1;
			Communicator.Items = new Dictionary<int, int> { { 1, 2 } };
			LoadingController.LoadLevel("BattleSimulator");
			for (int i = 0; i < 40 && !BattleMiddleTextAnimation.IsPlaying; i++)
				play.Run("wait 0.25");
			return play;
		}

		/// <summary>Runs the battle until the player may give a command.</summary>
		static void ToCommand(Play play)
		{
			play.Run("wait 0.5");
			for (int i = 0; i < 120 && (Input.State != InGameInputController.STATE.NONE || !Input.IsInputEnabled); i++)
				play.Run("wait 0.25");
			play.Run("wait 0.5");
		}

		static InGameInputController Input
		{
			get { return InGameInputController.Instance; }
		}

		static InGameCharacter Unit(string name)
		{
			return Play.Find<InGameCharacter>(name);
		}

		[Fact]
		public void J30_ADefendedFortOpensWithItsUnitsAndBadgesTheEnemyMovesFirstAndTurnsTickPoisonAndRegeneration()
		{
			using (var play = Battle(new[] { 1, 2 }, new[] { 4, 5, 6 }, attacking: false, weather: 1))
			{
				Assert.Equal("BATTLE START", Play.Find<UILabel>("BattleMiddleTextAnimation/panel/label").text);
				Assert.Equal(2, Input.allies.Count(u => u.IsExist));
				Assert.Equal(5, Unit("Ally 0").level);
				Assert.Equal(new[] { 4, 5, 6 }, Input.enemies.Where(u => u.IsExist).Select(u => u.BaseChar.ID));
				int hp = Input.allies.Sum(u => u.Health);

				ToCommand(play);
				Assert.Equal(ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[FORTRESS_TYPE.STONE][1] + "%", Input.reductionLabel.text);
				Assert.Equal("weather_1", Input.weatherIcon.spriteName);
				Assert.True(Input.allies.Sum(u => u.Health) < hp);

				// A poisoned unit loses health at the end of the player's action; the regeneration
				// phase gives back AP.
				InGameCharacter archer = Unit("Ally 1");
				archer.ApplyPoison(2);
				archer.ReduceAP(archer.AP);
				hp = archer.Health;
				play.Run("tap ButtonSkip");
				ToCommand(play);
				Assert.InRange(hp - archer.Health, ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN, ZenvonixConstants.AILMENTS_POISON_DAMAGE_MAX + 1000);
				Assert.Equal(1 + archer.BaseChar.APRegen, archer.AP);
			}
		}

		[Fact]
		public void J31_ThePlayerSelectsAttacksUsesSkillsSkipsUsesItemsAndArrangesUnits()
		{
			using (var play = Battle(new[] { 1, 2 }, new[] { 4, 5, 6 }))
			{
				ToCommand(play);
				InGameCharacter knight = Unit("Ally 0"), archer = Unit("Ally 1"), front = Unit("Enemy 0"), back = Unit("Enemy 2");

				// Select, attack: a melee unit cannot reach the back row.
				int backHp = back.Health;
				play.Run("tap Ally 0", "wait 0.5");
				Assert.Equal(InGameInputController.STATE.ACTION, Input.State);
				Assert.Equal("Knight", Play.Find<UILabel>("StatusBarContoller/panel/charName").text);
				play.Run("tap UIButton ATTACK", "wait 0.5", "tap Enemy 2", "wait 0.5");
				Assert.Equal(InGameInputController.STATE.TARGETING, Input.State);
				Assert.Equal(backHp, back.Health);
				int hp = front.Health;
				play.Run("tap Enemy 0", "wait 1");
				Assert.True(front.Health < hp);
				Assert.Equal(knight.AP.ToString(), knight.apLabel.text);
				Assert.Contains(Object.FindObjectsOfType<DamageTextAnimation>(), t => t.text.text.EndsWith((hp - front.Health).ToString()));
				ToCommand(play);

				// A skill short of AP is refused with the reason, also while an enemy is inspected; with
				// the AP it hits and costs its AP.
				SkillData smash = ZenvonixData.SkillDictionary[knight.Skill1];
				knight.ReduceAP(knight.AP - (smash.APCost - 1));
				play.Run("tap Ally 0", "wait 0.5", "tap Enemy 0", "wait 0.5");
				play.Run("tap ButtonSkill FIRST_SKILL", "wait 0.5");
				Assert.Equal(InGameInputController.STATE.ACTION, Input.State);
				Assert.Equal("Not enough AP".Capitalize(), Play.Find<UILabel>("InGameInfoController/panel/infoText").text);
				knight.RecoverAP(1);
				hp = front.Health;
				play.Run("tap Ally 0", "wait 0.5", "tap ButtonSkill FIRST_SKILL", "wait 0.5");
				Assert.Equal(InGameInputController.STATE.TARGETING_SKILL, Input.State);
				play.Run("tap Enemy 0", "wait 0.1");
				Assert.Equal(0, knight.AP);
				Assert.True(front.Health < hp);
				ToCommand(play);

				// Skip: every ally gains 1 AP, then its regeneration.
				archer.ReduceAP(archer.AP);
				play.Run("tap ButtonSkip");
				ToCommand(play);
				Assert.Equal(1 + archer.BaseChar.APRegen, archer.AP);

				// An item on a hurt ally: it heals, the owned count and the uses left drop.
				archer.ReduceHealth(archer.Health - 60);
				hp = archer.Health;
				play.Run("tap ButtonShowInventory", "wait 1", "tap InGameItemElement 1", "wait 1", "tap Ally 1", "wait 3");
				Assert.Equal(hp + 100, archer.Health);
				Assert.Equal(1, Communicator.Items[1]);
				Assert.Equal("4", Play.Find<UILabel>("ButtonShowInventory/usesLeft").text);
				// Picked again, the item shows the count left.
				ToCommand(play);
				play.Run("tap ButtonShowInventory", "wait 1", "tap InGameItemElement 1", "wait 1");
				Assert.Equal("1", Object.FindObjectOfType<InGameItemDescriptionController>().itemAmount.text);
				play.Run("tap Ally 1", "wait 3");

				// Arrange: swipe to the own side, confirm, drag the knight onto the archer's slot, done.
				ToCommand(play);
				play.Run("drag screen 400 0", "wait 1", "tap OrganizeButton SHOW_OR_END", "wait 1", "tap OrganizeButton START_ORGANIZE", "wait 1");
				Assert.Equal(InGameInputController.STATE.ORGANIZE, Input.State);
				play.Run("drag Ally 0 0 -180", "wait 0.5", "tap OrganizeButton SHOW_OR_END");
				ToCommand(play);
				Assert.Same(Input.allyPositions[1], knight.Position);
				Assert.Same(archer, Input.allies[0]);
			}
		}
	
		[Fact]
		public void J32_WinningSavesTheResultPaysLootShowsTheResultAndReturnsToTheWorldMap()
		{
			using (var play = Battle(new[] { 2 }, new[] { 4 }))
			{
				ToCommand(play);
				InGameCharacter thief = Unit("Enemy 0");
				thief.ReduceHealth(thief.Health - 1);
				int emerald = Data.LoadEmerald();
				play.Run("tap Ally 0", "wait 0.5", "tap UIButton ATTACK", "wait 0.5", "tap Enemy 0", "wait 8");
				Assert.True(thief.IsDead);
				Assert.Equal("VICTORY", Play.Find<UILabel>("BattleResultController/panel/titleLabel").text);
				Assert.True(Data.LoadBattleResult().isAttackerWin);
				Assert.Equal(3, Data.LoadBattleResult().fortressIndex);
				Assert.NotNull(Data.LoadBattleRewardAttacker());
				Assert.InRange(Data.LoadEmerald() - emerald, 0, 2);
				play.Run("tap", "wait 0.1");
				Assert.True(LoadingController.IsLoading);
				Assert.False(Object.FindObjectOfType<BattleResultController>().IsAnimating);
			}
		}

		[Fact]
		public void RetreatReturnsToTheWorldMapButNotFromADefendedCapital()
		{
			using (var play = Battle(new[] { 1 }, new[] { 4 }, attacking: false, fort: FORTRESS_TYPE.CAPITAL))
			{
				ToCommand(play);
				Assert.True(Host.Find("ConfirmRetreatButton SHOW/disabler").activeSelf);
				play.Run("tap ConfirmRetreatButton SHOW", "wait 1");
				Assert.False(Object.FindObjectOfType<ConfirmRetreatController>().ConfirmRetreatWindow.activeSelf);
			}
			using (var play = Battle(new[] { 1 }, new[] { 4 }))
			{
				ToCommand(play);
				int retreats = 0;
				System.Action count = () => retreats++;
				ConfirmRetreatController.Retreated += count;
				play.Run("tap ConfirmRetreatButton SHOW", "wait 1", "tap ConfirmRetreatButton RETREAT", "wait 1", "tap ConfirmRetreatButton RETREAT");
				ConfirmRetreatController.Retreated -= count;
				Assert.Equal(1, retreats);
				Assert.True(Data.LoadBattleResult().isAttackerRetreated);
				Assert.Equal("RETREAT", Play.Find<UILabel>("BattleMiddleTextAnimation/panel/label").text);
			}
		}

		[Fact]
		public void J33_TheEnemyHealsAHurtUnitWithAnItemAttacksAndOnlyRegainsAPWhenItCanDoNothing()
		{
			using (var play = Battle(new[] { 1, 2 }, new[] { 4, 5, 6 }))
			{
				ToCommand(play);
				InGameCharacter thief = Unit("Enemy 0");
				thief.ReduceHealth(thief.Health - 10);
				int hp = Input.allies.Sum(u => u.Health);
				play.Run("tap ButtonSkip");
				ToCommand(play);
				Assert.True(thief.Health >= 10 + 100);
				Assert.True(Input.allies.Sum(u => u.Health) < hp);

				// Stunned, the enemies can neither attack nor use skills: they only regain AP.
				Communicator.AICanOrganize = false;
				foreach (InGameCharacter enemy in Input.enemies.Where(u => !u.IsDead))
				{
					enemy.ApplyStun(1);
					enemy.ReduceAP(enemy.AP);
				}
				hp = Input.allies.Sum(u => u.Health);
				play.Run("tap ButtonSkip");
				ToCommand(play);
				Assert.Equal(hp, Input.allies.Sum(u => u.Health));
				Assert.All(Input.enemies.Where(u => !u.IsDead), u => Assert.True(u.AP >= 1));
			}
		}

		[Fact]
		public void TheRulesOfHitsCriticalsShieldsAilmentsAndCostsHold()
		{
			using (var play = Battle(new[] { 2, 12, 27 }, new[] { 4 }))
			{
				ToCommand(play);
				InGameCharacter archer = Unit("Ally 0"), thief = Unit("Enemy 0");

				// AP: an attack costs AP_COST_ATTACK; below it there is no attack.
				int ap = archer.AP;
				Assert.NotNull(archer.Attack(thief));
				Assert.Equal(ap - ZenvonixConstants.AP_COST_ATTACK, archer.AP);
				archer.ReduceAP(archer.AP - 1);
				Assert.False(archer.CanAttack());
				Assert.Null(archer.Attack(thief));
				archer.RecoverAP(archer.BaseChar.MaxAP);

				// No hit chance: a miss, no damage.
				thief.ApplyBuff(new Buff { buffName = "Test Evasion", eva = 1000, duration = 2 });
				Assert.Equal(0f, archer.ApproxHit(thief));
				int hp = thief.Health;
				Assert.False(archer.Attack(thief).IsHit);
				Assert.Equal(hp, thief.Health);

				// A sure critical deals (1 + critical damage) times the damage; a full shield takes it all.
				thief.ApplyBuff(new Buff { buffName = "Test Evasion", eva = -1000, duration = 2 });
				archer.ApplyBuff(new Buff { buffName = "Test Critical", cr = 1000, duration = 2 });
				AttackResult critical = archer.Attack(thief);
				Assert.True(critical.IsCritical);
				float reduction = ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[FORTRESS_TYPE.STONE][1];
				Assert.Equal((int)(archer.TotalDamage * (1f + archer.CriticalDamage) * (100f - reduction) / 100f), critical.Damage);
				Assert.Equal(System.Math.Max(0, hp - critical.Damage), thief.Health);
				thief.Revive();
				archer.RecoverAP(archer.BaseChar.MaxAP);
				thief.ApplyBuff(new Buff { buffName = "Test Shield", shield = 100, duration = 2 });
				Assert.Equal(0, archer.Attack(thief).Damage);

				// Stun stops attacks and skills; silence only skills; both run out as turns pass.
				archer.RecoverAP(archer.BaseChar.MaxAP);
				archer.ApplySilence(1);
				Assert.True(archer.CanAttack());
				Assert.False(archer.CanUseSkill(archer.Skill1));
				archer.ApplyStun(1);
				Assert.False(archer.CanAttack());
				archer.ProgressBuff();
				archer.ProgressBuff();
				Assert.True(archer.CanAttack());
				Assert.True(archer.CanUseSkill(archer.Skill1));

				// A skill pays its AP before it rolls.
				ap = archer.AP;
				Assert.NotNull(archer.UseSkill(thief, 0));
				Assert.Equal(ap - ZenvonixData.SkillDictionary[archer.Skill1].APCost, archer.AP);

				// A group or random-target skill with no living enemy is not used and costs nothing.
				thief.ReduceHealth(thief.Health);
				foreach (InGameCharacter user in new[] { Unit("Ally 1"), Unit("Ally 2") })
				{
					user.RecoverAP(user.BaseChar.MaxAP);
					ap = user.AP;
					Assert.Null(user.UseSkill(thief, 0));
					Assert.Equal(ap, user.AP);
				}
				thief.Revive();

				// The poison tick takes 15 to 30 health.
				thief.ApplyPoison(2);
				hp = thief.Health;
				play.Run("tap ButtonSkip");
				ToCommand(play);
				Assert.True(thief.IsDead || hp - thief.Health >= ZenvonixConstants.AILMENTS_POISON_DAMAGE_MIN);
			}
		}

		[Fact]
		public void TheAIScoresAKillAtZeroAndANeedlessBuffAtOne()
		{
			using (var play = Battle(new[] { 2 }, new[] { 4 }))
			{
				ToCommand(play);
				InGameCharacter archer = Unit("Ally 0"), thief = Unit("Enemy 0");
				thief.Revive();
				SkillData vulcan = ZenvonixData.SkillDictionary[(int)ZenvonixConstants.SKILL_ID.ARROW_VULCAN];
				float hurt = SkillAIScore.CalculateSkillScore(archer, vulcan, 0, thief, new List<InGameCharacter> { thief });
				Assert.InRange(hurt, 0.01f, 0.99f);
				thief.ReduceHealth(thief.Health - 1);
				Assert.Equal(0f, SkillAIScore.CalculateSkillScore(archer, vulcan, 0, thief, new List<InGameCharacter> { thief }));
				SkillData hawk = ZenvonixData.SkillDictionary[11];
				Assert.Equal(1f, SkillAIScore.CalculateSkillScore(archer, hawk, 0, archer, new List<InGameCharacter> { archer }));

				// A stunned ally, none able to attack, no enemy: the stun cure goes to it.
				archer.ApplyStun(1);
				var cure = ItemAIScore.CalculateScore(ZenvonixData.ItemDictionary[10], new List<InGameCharacter> { archer }, new List<InGameCharacter>());
				Assert.Same(archer, cure.Key);
			}
		}
}
}
