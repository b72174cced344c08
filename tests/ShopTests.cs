/*
 * Exercises the shop's money flows by tapping through a save that starts with 300 emerald and 30
 * sapphire at the menu. The flows are a common chest, jewel packs, sapphire conversion, normal and
 * special fusion, and the jump from the not-enough-jewel popup to the jewel store. Each test reads
 * balances and equipment counts through Data before and after its taps and asserts the exact
 * change. Costs such as the chest's 15 emerald and fusion's 10 are therefore checked against the
 * save rather than against labels. Showing and Owned are the two shared probes, one for a panel's
 * visibility and one for an owned count.
 */
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J12–J16: chests, jewels, fusion, special fusion and the not-enough-jewel popup's way to the store.</summary>
	public class ShopTests
	{
		/// <summary>
		/// A panel counts as showing when its alpha is above zero, so a panel that is still fading
		/// in already counts.
		/// </summary>
		static bool Showing(string path)
		{
			return Host.Find(path).GetComponent<UIPanel>().alpha > 0f;
		}

		/// <summary>
		/// Returns the owned count for an equipment ID from the save, or 0 when the save has no
		/// entry for it.
		/// </summary>
		static int Owned(int id)
		{
			return Data.LoadEquipments().TryGetValue(id, out int n) ? n : 0;
		}

		[Fact]
		public void ACommonChestCosts15ShowsTheBoxAndAddsTheItem()
		{
			using (var play = new Play().ToMenu())
			{
				var before = Data.LoadEquipments();
				// Totals the counts over all IDs, so one new chest item shows as +1 whatever its
				// ID turns out to be.
				int items = before.Values.Sum();
				play.Run("tap MainMenuButton SHOW_SHOP", "wait 2", "tap MainMenuButton SHOW_SHOP_CHEST", "wait 2");
				// The epic chest button is absent from this screen; Host.Find throws
				// ArgumentException for this path.
				Assert.Throws<System.ArgumentException>(() => Host.Find("ShopChestButton CHEST_EPIC2"));
				play.Run("tap ShopChestButton CHEST_COMMON", "wait 1", "tap ShopChestCancelButton", "wait 2");
				// Cancelling the chest's confirmation costs nothing, so emerald stays at 300.
				Assert.Equal(300, Data.LoadEmerald());

				play.Run("tap ShopChestButton CHEST_COMMON", "wait 3");
				// This tap ends in the purchase: 300 − 15 = 285 emerald, and one more item.
				Assert.Equal(285, Data.LoadEmerald());
				Assert.Equal(items + 1, Data.LoadEquipments().Values.Sum());
				Assert.Equal("chest1.psd", Play.Find<UISprite>("OpenBoxController/panel/chest").spriteName);
				play.Run("tap OpenBoxButton", "wait 1");
				// The new item is the single key whose count rose above its earlier count (0 if it
				// was absent); Single throws if no key rose or several did.
				int id = Data.LoadEquipments().Keys.Single(k => Owned(k) > (before.TryGetValue(k, out int n) ? n : 0));
				// The box names the item with its dictionary name passed through Capitalize.
				Assert.Equal(ZenvonixData.EquipmentDictionary[id].Name.Capitalize(), Play.Find<UILabel>("OpenBoxController/panel/itemName").text);
				play.Run("tap OpenBoxButton", "wait 2");
				Assert.True(Showing("ShopChestController/root/panel"));

				// 285 − 275 leaves 10 emerald, below the chest's 15, so the next tap opens the
				// not-enough-jewel popup and changes neither emerald nor items.
				PlayerController.Instance.ReduceEmerald(275);
				play.Run("tap ShopChestButton CHEST_COMMON", "wait 3");
				Assert.True(Showing("NotEnoughJewelController/panel"));
				Assert.Equal(10, Data.LoadEmerald());
				Assert.Equal(items + 1, Data.LoadEquipments().Values.Sum());
			}
		}

		[Fact]
		public void SapphirePacksNeedAPaymentAndSapphireConvertsToEmerald()
		{
			using (var play = new Play().ToMenu())
			{
				play.Run("tap MainMenuButton SHOW_SHOP_JEWEL", "wait 2", "tap ShopJewelButton SAPPHIRE1", "wait 1");
				// The first SAPPHIRE1 tap finds no payment server and leaves a prompt pending,
				// which must be answered before the next tap.
				Assert.StartsWith("Cannot connect to payment server", AndroidNativePrompts.Pending);
				play.Run("answer OK", "tap ShopJewelButton SAPPHIRE1", "wait 1");
				Assert.DoesNotContain("payment server", AndroidNativePrompts.Pending);
				// A retry without a queued success shows no server prompt but adds no sapphire
				// either: it stays at 30.
				Assert.Equal(30, Data.LoadSapphire());
				// Queues one successful purchase, so the next tap adds the pack's IAPJewel amount.
				AndroidInAppPurchaseManager.SucceedNextPurchase();
				play.Run("tap ShopJewelButton SAPPHIRE1", "wait 1");
				Assert.Equal(30 + ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE1], Data.LoadSapphire());

				play.Run("tap ShopJewelButton SAPPHIRE_TO_EMERALD1", "wait 1");
				Assert.Equal(85, Data.LoadSapphire());
				// SAPPHIRE_TO_EMERALD1 brings sapphire to 85 and adds 25 emerald (300 → 325).
				Assert.Equal(325, Data.LoadEmerald());
				play.Run("tap ShopJewelButton SAPPHIRE_TO_EMERALD3", "wait 1");
				Assert.Equal(85, Data.LoadSapphire());
				// At 85 sapphire, SAPPHIRE_TO_EMERALD3 leaves both balances unchanged.
				Assert.Equal(325, Data.LoadEmerald());
			}
		}

		[Fact]
		public void FusingTwoCopiesTakesTheCostAndUpgradesByTheSuccessRate()
		{
			using (var play = new Play().ToMenu())
			{
				int sword = ZenvonixData.Equipments[0][0].ID;
				var next = ZenvonixData.Equipments[1].Select(e => e.ID).ToArray();
				PlayerController.Instance.AddToInventory(sword);
				// Two more copies of the first tier-0 item give the fuse its pair; next holds
				// every tier-1 ID, since any of them may be the result.
				PlayerController.Instance.AddToInventory(sword);
				int upgrades = next.Sum(Owned), copies = Owned(sword);
				play.Run("tap MainMenuButton SHOW_SHOP", "wait 2", "tap MainMenuButton SHOW_FUSION_MENU", "wait 2", "tap MainMenuButton SHOW_FUSION", "wait 2");
				play.Run("tap MainEquipmentItem" + sword, "wait 1");
				Assert.Equal("FUSE", Play.Find<UILabel>("ShopFusionController/panel/equipButtonLabel").text);
				play.Run("tap ShopFusionFuseButton TRY_FUSE", "wait 1");
				Assert.Equal("Success Rate: 90%", Play.Find<UILabel>("successRate").text);
				play.Run("tap ShopFusionFuseButton CONFIRM_FUSE", "wait 10");

				// The fuse costs 10 emerald (300 → 290) and uses two copies whether or not it
				// succeeds.
				Assert.Equal(290, Data.LoadEmerald());
				Assert.Equal(copies - 2, Owned(sword));
				// The 90% roll is random, so the shown result decides whether one more tier-1
				// piece is expected.
				bool success = Play.Find<UILabel>("FusionAnimationController/panel/fusionResult").text == "FUSION SUCCESS";
				Assert.Equal(upgrades + (success ? 1 : 0), next.Sum(Owned));
				play.Run("tap ShopFusionFuseButton CLOSE_FUSION", "wait 2");
				Assert.True(Showing("ShopFusionController/panel"));
			}
		}

		[Fact]
		public void SpecialFusionTakesTheMaterialsAndTheSapphireForTheRecipesItem()
		{
			using (var play = new Play().ToMenu())
			{
				FusionData recipe = ZenvonixData.FusionDictionary.Values.First();
				PlayerController.Instance.AddToInventory(recipe.requirements[0]);
				PlayerController.Instance.AddToInventory(recipe.requirements[1]);
				// The first recipe gets two of its materials and its sapphire cost; with the third
				// missing, the confirm button's collider stays off.
				PlayerController.Instance.AddSapphire(recipe.cost);
				play.Run("tap MainMenuButton SHOW_SHOP", "wait 2", "tap MainMenuButton SHOW_FUSION_MENU", "wait 2", "tap MainMenuButton SHOW_FUSION_SPECIAL", "wait 2");
				play.Run("tap ShopFusionSpecialButton " + recipe.ID, "wait 1");
				Assert.False(Play.Find<BoxCollider>("ShopFusionSpecialConfirmButton SHOW_CONFIRM").enabled);

				PlayerController.Instance.AddToInventory(recipe.requirements[2]);
				play.Run("tap ShopFusionSpecialButton " + recipe.ID, "wait 1");
				// With the third material added and the recipe tapped again, the create button is
				// fully visible (alpha 1).
				Assert.Equal(1f, Object.FindObjectOfType<ShopFusionSpecialController>().createButton.alpha);
				play.Run("tap ShopFusionSpecialConfirmButton SHOW_CONFIRM", "wait 1", "tap ShopFusionSpecialConfirmButton CONFIRM", "wait 12");
				// The result is asserted, not branched on: sapphire is back to 30 after the added
				// cost is paid, the item is owned once and every material is gone.
				Assert.Equal(30, Data.LoadSapphire());
				Assert.Equal(1, Owned(recipe.ID));
				Assert.All(recipe.requirements, id => Assert.Equal(0, Owned(id)));
				Assert.Equal("FUSION SUCCESS", Play.Find<UILabel>("SpecialFusionAnimationController/panel/fusionResult").text);
				play.Run("tap ShopFusionSpecialConfirmButton CLOSE_FUSION", "wait 2");
				Assert.True(Showing("ShopFusionSpecialController/panel"));
			}
		}

		[Fact]
		public void GoToStoreOnTheNotEnoughJewelPopupOpensTheJewelShop()
		{
			using (var play = new Play().ToMenu())
			{
				// Emerald drops from 300 to 0, so the chest tap opens the popup; GO_TO_STORE then
				// shows the jewel shop and turns off the chest shop's root.
				PlayerController.Instance.ReduceEmerald(300);
				play.Run("tap MainMenuButton SHOW_SHOP", "wait 2", "tap MainMenuButton SHOW_SHOP_CHEST", "wait 2", "tap ShopChestButton CHEST_COMMON", "wait 1");
				play.Run("tap NotEnoughJewelButton GO_TO_STORE", "wait 2");
				Assert.True(Showing("ShopJewelController/root/panel"));
				Assert.False(Host.Find("ShopChestController").transform.Find("root").gameObject.activeSelf);
			}
		}
	}
}
