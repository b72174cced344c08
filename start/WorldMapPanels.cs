using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>The WorldMap1 scene's panels: unit menu and status, fortress upgrade, guild quest, random events, campaign end.</summary>
	public static class WorldMapPanels
	{
		/// <summary>Adds this part's objects under the UI root, to the scene's built controllers.</summary>
		public static void Build(Transform ui, List<Component> built)
		{
		}
	}
}
