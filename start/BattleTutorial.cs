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
			built.Add(Compose.Add<TutorialController>("TutorialController", ui));
			foreach (HandPointer pointer in built.OfType<HandPointersController>().First().pointers)
				WorldMapTutorial.Bob(pointer);
			// The talks before the first command (48–58, 61 and 64): a tap goes on.
			foreach (int id in Enumerable.Range(48, 11).Concat(new[] { 61, 64 }))
				Step<TutorialModule1>(ui, built, id, "root");
			var lockInput = Step<TutorialModule59>(ui, built, 59);
			lockInput.pos = input.allyPositions[0];
			Sight(lockInput, input);
			var select = Step<TutorialModule60>(ui, built, 60);
			select.pos = input.allyPositions[0];
			Sight(select, input);
			Step<TutorialModule62>(ui, built, 62, "root");
			var attack = Step<TutorialModule63>(ui, built, 63);
			Sight(attack, input);
			Step<TutorialModule65>(ui, built, 65, "root");
			Sight(Step<TutorialModule66>(ui, built, 66), input);
		}

		/// <summary>A step with its ID, its dialog hidden under its root (or panel).</summary>
		static T Step<T>(Transform ui, List<Component> built, int id, string root = "panel") where T : TutorialModule
		{
			var step = Compose.Add<T>(typeof(T).Name + " " + id, ui);
			step.moduleID = id;
			object holder = typeof(T).GetField(root).GetValue(step);
			Transform r = (holder as GameObject)?.transform ?? ((Component)holder).transform;
			foreach (Transform child in step.transform.Cast<Transform>().ToArray())
			{
				if (child != r)
					child.SetParent(r, false);
			}
			r.gameObject.SetActive(false);
			built.Add(step);
			return step;
		}

		/// <summary>A step's mainCam is the battle's camera.</summary>
		static void Sight(TutorialModule step, InGameInputController input)
		{
			var field = step.GetType().GetField("mainCam");
			Object.DestroyImmediate(((Camera)field.GetValue(step)).gameObject);
			field.SetValue(step, input.mainCamera);
		}
	}
}
