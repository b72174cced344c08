using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>The WorldMap1 scene's tutorial steps.</summary>
	public static class WorldMapTutorial
	{
		/// <summary>Adds this part's objects under the UI root, to the scene's built controllers.</summary>
		public static void Build(Transform ui, List<Component> built)
		{
		}
	}
}
