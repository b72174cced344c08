using System;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>The MainMenu scene's shops: chests, jewels, fusion and special fusion.</summary>
	public static class MainMenuShops
	{
		public static void Setup(Component c)
		{
			switch (c)
			{
			}
		}
	}
}
