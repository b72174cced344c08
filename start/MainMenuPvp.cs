using System;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>The MainMenu scene's PvP screen.</summary>
	public static class MainMenuPvp
	{
		/// <summary>The rows of the ranking.</summary>
		const int Ranks = 10;

		public static void Setup(Component c)
		{
			switch (c)
			{
			case PVPController pvp:
				Pvp(pvp);
				break;
			}
		}

		/// <summary>
		/// The PvP screen: the ranking page with its rows, the team page with four slots and a picker
		/// per unit a player can own (common, special and hero units), the rival page with the rival's
		/// labels; a navigation button per page and BATTLE, and the result label, stay on the panel.
		/// </summary>
		static void Pvp(PVPController c)
		{
			c.rankItems = Enumerable.Range(1, Ranks).Select(rank => Collide(Compose.Add<PvpRankItem>("PvpRankItem " + rank, c.rankingPage.transform))).ToArray();
			Transform team = c.teamPage.transform;
			c.teamSlots = Enumerable.Range(1, 4).Select(i => Compose.Add<UISprite>("teamSlot " + i, team)).ToArray();
			c.units = ZenvonixData.UnitDictionary.Values.Where(u => u.Category <= ZenvonixConstants.UNIT_CATEGORY_SPECIAL || u.IsHero()).Select(u =>
			{
				var item = Collide(Compose.Add<SelectUnitPVPItem>("SelectUnitPVPItem " + u.Name, team));
				item.unitID = u.ID;
				return item;
			}).ToArray();
			c.rivalName.transform.SetParent(c.rivalPage.transform, false);
			c.rivalInfo.transform.SetParent(c.rivalPage.transform, false);
			foreach (PVPController.Page page in Enum.GetValues(typeof(PVPController.Page)))
			{
				var b = Collide(Compose.Add<PVPNavigationButton>("PVPNavigationButton " + page, c.transform));
				b.action = page;
			}
			c.resultLabel.gameObject.SetActive(false);
		}

		static T Collide<T>(T c) where T : Component
		{
			c.gameObject.AddComponent<BoxCollider>();
			return c;
		}
	}
}
