using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>The BattleSimulator scene: the turn-based battle, and the prefabs it loads.</summary>
	public static class Battle
	{
		public static IEnumerable<GameObject> Build()
		{
			return Scenes.Cameras();
		}

		/// <summary>A prefab this scene loads by path, or null.</summary>
		public static GameObject Prefab(string path)
		{
			return null;
		}
	}
}
