using System;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>The MainMenu scene's dungeon team screen.</summary>
	public static class MainMenuDungeon
	{
		public static void Setup(Component c)
		{
			switch (c)
			{
			}
		}
	}
}
