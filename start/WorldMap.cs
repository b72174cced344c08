using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>The WorldMap1 scene: the campaign's world map, and the prefabs it loads.</summary>
	public static class WorldMap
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
