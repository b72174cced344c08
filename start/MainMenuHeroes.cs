using System;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>The MainMenu scene's hero gallery and equipment screen.</summary>
	public static class MainMenuHeroes
	{
		public static void Setup(Component c)
		{
			switch (c)
			{
			case SelectHeroController heroes:
				Heroes(heroes);
				break;
			case MainEquipmentMenuController equipment:
				Equipment(equipment);
				break;
			}
		}

		/// <summary>
		/// The hero gallery, in its panel: one button per hero (a lock icon, an equip icon), four to
		/// a page, a page button per page and the SHOW button of the hero's detail.
		/// </summary>
		static void Heroes(SelectHeroController c)
		{
			UnityEngine.Object.DestroyImmediate(c.root);
			c.root = c.panel.gameObject;
			c.normalMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
			c.sepiaMaterial = new Material(Shader.Find("Custom/Sepia"));
			c.grayMaterial = new Material(Shader.Find("Custom/Grayscale"));

			int[] ids = ZenvonixConstants.DATA_HERO.Keys.ToArray();
			c.pages = Enumerable.Range(1, (ids.Length + 3) / 4).Select(p => Compose.Node("Page " + p, c.transform)).ToArray();
			c.heroes = ids.Select((id, i) =>
			{
				var hero = Compose.Add<SelectHeroButton>("SelectHeroButton " + ZenvonixData.UnitDictionary[id].Name, c.pages[i / 4].transform);
				hero.unitID = id;
				hero.gameObject.AddComponent<UI2DSprite>();
				hero.gameObject.AddComponent<BoxCollider>();
				hero.lockIcon.spriteName = "lock";
				hero.equipIcon.spriteName = "equip";
				return hero;
			}).ToArray();
			for (int p = 1; p <= c.pages.Length; p++)
				Collide(Compose.Add<SelectHeroPageButton>("SelectHeroPageButton " + p, c.transform)).page = p;
			Detail(SelectHeroDetailButton.ACTION.SHOW, c.transform);
		}

		/// <summary>
		/// The equipment screen: the hero's status with the SHOW_SKILLS/SHOW_EQUIPMENT pages and
		/// HIDE; the worn item and EQUIP_UNEQUIP on the equipment page; the item list with a tab per
		/// rarity, EQUIP and HIDE_EQUIP.
		/// </summary>
		static void Equipment(MainEquipmentMenuController c)
		{
			foreach (var action in new[] { SelectHeroDetailButton.ACTION.SHOW_SKILLS, SelectHeroDetailButton.ACTION.SHOW_EQUIPMENT, SelectHeroDetailButton.ACTION.HIDE })
				Detail(action, c.transform);
			Transform page = c.equipmentPage.transform;
			c.equipSprite.transform.SetParent(page, false);
			c.equipName.transform.SetParent(page, false);
			c.equipButtonLabel.transform.SetParent(Detail(SelectHeroDetailButton.ACTION.EQUIP_UNEQUIP, page).transform, false);

			Transform picker = c.picker.transform;
			c.itemName.transform.SetParent(picker, false);
			c.equipButton.name = "SelectHeroDetailButton " + SelectHeroDetailButton.ACTION.EQUIP;
			c.equipButton.action = SelectHeroDetailButton.ACTION.EQUIP;
			c.equipButton.transform.SetParent(picker, false);
			Collide(c.equipButton);
			Detail(SelectHeroDetailButton.ACTION.HIDE_EQUIP, picker);
			c.tabs = Enumerable.Range(ZenvonixConstants.RARITY_COMMON, ZenvonixConstants.RARITY_COUNT).Select(r =>
			{
				var tab = Collide(Compose.Add<MainEquipmentTab>("MainEquipmentTab " + r, picker));
				tab.rarity = r;
				tab.scrollView.transform.SetParent(tab.root.transform, false);
				tab.grid.transform.SetParent(tab.root.transform, false);
				tab.root.SetActive(false);
				return tab;
			}).ToArray();
			c.picker.SetActive(false);
			c.skillsPage.SetActive(false);
		}

		static SelectHeroDetailButton Detail(SelectHeroDetailButton.ACTION action, Transform parent)
		{
			var b = Compose.Add<SelectHeroDetailButton>("SelectHeroDetailButton " + action, parent);
			b.action = action;
			return Collide(b);
		}

		static T Collide<T>(T c) where T : Component
		{
			c.gameObject.AddComponent<BoxCollider>();
			return c;
		}
	}
}
