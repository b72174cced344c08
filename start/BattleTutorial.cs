using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>The BattleSimulator scene's tutorial steps.</summary>
	public static class BattleTutorial
	{
		/// <summary>Adds the tutorial's objects under the UI root, to the scene's built controllers.</summary>
		public static void Build(Transform ui, InGameInputController input, List<Component> built)
		{
		}
	}
}
