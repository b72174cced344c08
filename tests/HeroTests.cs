/*
 * Walks the hero gallery in one test. It checks a locked hero on the second page and equips item
 * 23 on Noistra from the first page. It then confirms the equipped item was saved and that only
 * Noistra's gallery button shows the equip icon.
 */
using System.Collections.Generic;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J17: the hero gallery and the equipment screen.</summary>
	public class HeroTests
	{
		[Fact]
		public void PagesSwitchALockedHeroIsGreyAndAnEquippedItemIsSavedAndShown()
		{
			using (var play = new Play().ToMenu())
			{
				var gallery = Object.FindObjectOfType<SelectHeroController>();
				play.Run("tap MainMenuButton SHOW_SELECT_HERO", "wait 2", "tap SelectHeroPageButton 2", "wait 1");
				Assert.True(Host.Find("SelectHeroButton Erazul").activeInHierarchy);
				Assert.False(gallery.pages[0].activeSelf);
				// A locked hero is drawn with the gallery's grey material, and its disabled
				// collider means it cannot be tapped.
				Assert.Same(gallery.grayMaterial, Play.Find<UI2DSprite>("SelectHeroButton Erazul").material);
				Assert.True(Host.Find("SelectHeroButton Erazul/lockIcon").activeSelf);
				Assert.False(Play.Find<Collider>("SelectHeroButton Erazul").enabled);

				// Item 23 is the equipment a fresh save already holds one of.
				int item = 23;
				int owned = PlayerController.Instance.GetEquipAmount(item);
				play.Run("tap SelectHeroPageButton 1", "wait 1", "tap SelectHeroButton Noistra", "wait 1", "tap SelectHeroDetailButton SHOW", "wait 1");
				Assert.Equal("NO EQUIPMENT", Play.Find<UILabel>("MainEquipmentMenuController/panel/equipmentPage/equipName").text);
				play.Run("tap SelectHeroDetailButton EQUIP_UNEQUIP", "wait 1", "tap SelectHeroDetailButton EQUIP", "wait 1");
				// The equipped item is read back from hero index 10, which this test ties to
				// Noistra.
				Assert.Equal(item, Data.LoadHeroEquipment(10));
				// GetValueOrDefault yields 0 if the count's key is removed once the last copy is
				// equipped.
				Assert.Equal(owned - 1, Data.LoadEquipments().GetValueOrDefault(item));
				play.Run("tap SelectHeroDetailButton HIDE", "wait 1");
				Assert.True(Host.Find("SelectHeroButton Noistra/equipIcon").activeSelf);
				// Levanti's icon staying off shows the icon is set per hero.
				Assert.False(Host.Find("SelectHeroButton Levanti").transform.Find("equipIcon").gameObject.activeSelf);
			}
		}
	}
}
