/*
 * Adds the extra objects of the shop screens, the fusion screens and their animations, for each
 * component that MainMenu.Setup passes in. The special field keeps the special fusion screen so
 * that the later SpecialFusionAnimationController case can replace that screen's fusionAnim with
 * itself. If the animation is set up before the screen, special is null and that step throws.
 * Button gives every button it creates a BoxCollider, and Sprite gives every sprite the Equipment
 * atlas.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>The MainMenu scene's shops: chests, jewels, fusion and special fusion.</summary>
	public static class MainMenuShops
	{
		/// <summary>The special fusion screen, built before the animation it plays.</summary>
		static ShopFusionSpecialController special;

		public static void Setup(Component c)
		{
			switch (c)
			{
			case ShopChestController chest:
				// MainMenu.Buttons names each button "ShopChestButton ACTION", which is the name
				// the Finds below depend on.
				MainMenu.Buttons<ShopChestButton, ShopChestButton.ACTION>(chest.transform, (b, a) => b.action = a);
				// The character and starter chest buttons move into their own boxes.
				chest.transform.Find("ShopChestButton CHEST_CHARACTER").SetParent(chest.charBox.transform, false);
				chest.transform.Find("ShopChestButton CHEST_STARTER").SetParent(chest.promoBox.transform, false);
				// Neither the button nor the shop sells CHEST_EPIC2.
				UnityEngine.Object.DestroyImmediate(chest.transform.Find("ShopChestButton CHEST_EPIC2").gameObject);
				// A cancel button with a collider, directly under the chest shop.
				Button<ShopChestCancelButton>("ShopChestCancelButton", chest.transform);
				break;
			case ShopJewelController jewel:
				// Only the packs with a table entry: JEWEL1-JEWEL6 would add emerald with no payment.
				foreach (ShopJewelButton.ACTION action in ZenvonixConstants.IAPJewel.Keys)
					Button<ShopJewelButton>("ShopJewelButton " + action, jewel.transform).action = action;
				// One navigation button per navigation action.
				MainMenu.Buttons<ShopJewelNavigationButton, ShopJewelNavigationButton.ACTION>(jewel.transform, (b, a) => b.action = a);
				break;
			case OpenBoxController box:
				Button<OpenBoxButton>("OpenBoxButton", box.transform);
				break;
			case ShopFusionController fusion:
				Fusion(fusion);
				break;
			case FusionAnimationController anim:
				// Two item sprites for the fusion animation.
				anim.items = Enumerable.Range(1, 2).Select(i => Compose.Add<UISprite>("item " + i, anim.transform)).ToArray();
				Button<ShopFusionFuseButton>("ShopFusionFuseButton CLOSE_FUSION", anim.transform).action = ShopFusionFuseButton.ACTION.CLOSE_FUSION;
				break;
			case ShopFusionSpecialController screen:
				special = screen;
				Special(screen);
				break;
			case SpecialFusionAnimationController anim:
				// Destroys the special screen's own fusionAnim object and points the screen at
				// this animation instead.
				UnityEngine.Object.DestroyImmediate(special.fusionAnim.gameObject);
				special.fusionAnim = anim;
				// Each material flies in on its own tweener.
				anim.positionTweeners = Enumerable.Range(1, 3).Select(i => Compose.Add<AzureTweener>("positionTweener " + i, anim.transform)).ToArray();
				// One item sprite under each position tweener, so moving a tweener moves its
				// sprite.
				anim.items = anim.positionTweeners.Select(t => Sprite("item", t.transform)).ToArray();
				anim.itemResult.atlas = Resources.Load<UIAtlas>("Atlas/Equipment");
				// The result sprite goes under the scale tweener, so it scales with it.
				anim.itemResult.transform.SetParent(anim.scaleTweener.transform, false);
				Button<ShopFusionSpecialConfirmButton>("ShopFusionSpecialConfirmButton CLOSE_FUSION", anim.transform).action = ShopFusionSpecialConfirmButton.ACTION.CLOSE_FUSION;
				break;
			}
		}

		/// <summary>A button object with the collider that takes its taps.</summary>
		static T Button<T>(string name, Transform parent) where T : Component
		{
			var b = Compose.Add<T>(name, parent);
			b.gameObject.AddComponent<BoxCollider>();
			return b;
		}

		/// <summary>An equipment sprite on the atlas it starts with.</summary>
		static UISprite Sprite(string name, Transform parent)
		{
			var s = Compose.Add<UISprite>(name, parent);
			s.atlas = Resources.Load<UIAtlas>("Atlas/Equipment");
			return s;
		}

		/// <summary>The fusion screen: six stat rows, a tab per rarity, the fuse button and its confirm window.</summary>
		static void Fusion(ShopFusionController c)
		{
			// Six stat labels. itemStats holds the transforms of these same labels.
			c.equipDescs = Enumerable.Range(1, 6).Select(i => Compose.Add<UILabel>("equipDesc " + i, c.transform)).ToArray();
			c.itemStats = c.equipDescs.Select(l => l.transform).ToArray();
			// One tab per rarity, RARITY_COUNT consecutive values starting at RARITY_COMMON. Each
			// tab's scroll view goes under its root and the grid under the scroll view, and the
			// root starts off.
			c.tabs = Enumerable.Range(ZenvonixConstants.RARITY_COMMON, ZenvonixConstants.RARITY_COUNT).Select(rarity =>
			{
				var tab = Button<MainEquipmentTab>("MainEquipmentTab " + rarity, c.equipmentRoot.transform);
				tab.rarity = rarity;
				tab.scrollView.transform.SetParent(tab.root.transform, false);
				tab.grid.transform.SetParent(tab.scrollView.transform, false);
				tab.root.SetActive(false);
				return tab;
			}).ToArray();
			// The scene's fuse button object is replaced by a new TRY_FUSE button that has a
			// collider.
			UnityEngine.Object.DestroyImmediate(c.fuseButton);
			c.fuseButton = Button<ShopFusionFuseButton>("ShopFusionFuseButton TRY_FUSE", c.transform).gameObject;
			foreach (var action in new[] { ShopFusionFuseButton.ACTION.CANCEL_FUSE, ShopFusionFuseButton.ACTION.CONFIRM_FUSE })
			{
				var b = Button<ShopFusionFuseButton>("ShopFusionFuseButton " + action, c.confirmPanel.transform);
				b.action = action;
				b.gameObject.AddComponent<UIButton>();
			}
			c.successRate.transform.SetParent(c.confirmPanel.transform, false);
			// The confirm window starts transparent and switched off.
			c.confirmPanel.alpha = 0f;
			c.confirmPanel.gameObject.SetActive(false);
		}

		/// <summary>
		/// The special fusion screen: a button and a thumbnail per recipe, the three materials, the
		/// create button under its grey cover and the confirm window.
		/// </summary>
		static void Special(ShopFusionSpecialController c)
		{
			// One button per fusion recipe key, holding that key as its id.
			c.buttons = ZenvonixData.FusionDictionary.Keys.Select(id =>
			{
				var b = Button<ShopFusionSpecialButton>("ShopFusionSpecialButton " + id, c.transform);
				b.id = id;
				return b;
			}).ToArray();
			// One thumbnail sprite inside each recipe button.
			c.items = c.buttons.Select(b => Sprite("item", b.transform)).ToArray();
			c.materials = Enumerable.Range(1, 3).Select(i => Sprite("material " + i, c.transform)).ToArray();
			c.eqSprite.atlas = Resources.Load<UIAtlas>("Atlas/Equipment");
			UnityEngine.Object.DestroyImmediate(c.lastButton.gameObject);
			// The first recipe button stands in as lastButton. This index throws if
			// FusionDictionary is empty.
			c.lastButton = c.buttons[0];
			// The old create collider's object is removed, and the SHOW_CONFIRM button's
			// BoxCollider replaces it, with the create button moved under it.
			UnityEngine.Object.DestroyImmediate(c.createButtonCollider.gameObject);
			var create = Button<ShopFusionSpecialConfirmButton>("ShopFusionSpecialConfirmButton SHOW_CONFIRM", c.transform);
			create.action = ShopFusionSpecialConfirmButton.ACTION.SHOW_CONFIRM;
			c.createButtonCollider = create.GetComponent<BoxCollider>();
			c.createButton.transform.SetParent(create.transform, false);
			// HIDE_CONFIRM and CONFIRM, each with a UIButton, in the confirm window.
			c.confirmButtons = new[] { ShopFusionSpecialConfirmButton.ACTION.HIDE_CONFIRM, ShopFusionSpecialConfirmButton.ACTION.CONFIRM }.Select(action =>
			{
				var b = Button<ShopFusionSpecialConfirmButton>("ShopFusionSpecialConfirmButton " + action, c.confirmPanel.transform);
				b.action = action;
				return b.gameObject.AddComponent<UIButton>();
			}).ToArray();
			c.confirmPanel.alpha = 0f;
			c.confirmPanel.gameObject.SetActive(false);
		}
	}
}
