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
			}
		}

		/// <summary>The hero gallery: one button per hero, four to a page.</summary>
		static void Heroes(SelectHeroController c)
		{
			int[] ids = ZenvonixConstants.DATA_HERO.Keys.ToArray();
			c.pages = Enumerable.Range(1, (ids.Length + 3) / 4).Select(p => Compose.Node("Page " + p, c.transform)).ToArray();
			c.heroes = ids.Select((id, i) =>
			{
				var hero = Compose.Add<SelectHeroButton>("SelectHeroButton " + ZenvonixData.UnitDictionary[id].Name, c.pages[i / 4].transform);
				hero.unitID = id;
				hero.gameObject.AddComponent<UI2DSprite>();
				hero.gameObject.AddComponent<BoxCollider>();
				return hero;
			}).ToArray();
		}

	}
}
