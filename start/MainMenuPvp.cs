using System;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>The MainMenu scene's PvP screen.</summary>
	public static class MainMenuPvp
	{
		public static void Setup(Component c)
		{
			switch (c)
			{
			}
		}
	}
}
