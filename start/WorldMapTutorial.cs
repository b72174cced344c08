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
			Transform Named(string name) => built.SelectMany(c => c.GetComponentsInChildren<Transform>(true)).First(t => t.name == name);
			var resources = Step<TutorialWorldResources>(ui, built);
			resources.resourceBar = built.OfType<TopBarController>().First().transform;
			resources.pointer = Pointer(resources.root.transform);
			var fortress = Step<TutorialWorldFortress>(ui, built);
			fortress.pointer = Pointer(fortress.root.transform);
			// The fort's info button and the guild sit in panels that are off while steps 6 and 7 show (no fort
			// chosen; the guild locked until the tutorial ends), so each step marks their place in its own dialog.
			var info = Step<TutorialWorldFortressInfoUpgrade>(ui, built);
			info.infoButton = Compose.Node("infoButton", info.root.transform).transform;
			info.pointer = Pointer(info.root.transform);
			var guild = Step<TutorialWorldGuild>(ui, built);
			guild.guildButton = Compose.Node("guildButton", guild.root.transform).transform;
			guild.pointer = Pointer(guild.root.transform);
			foreach (int id in new[] { 42, 43, 44 })
				Step<TutorialModule1>(ui, built, id);
			// The march and the attack, once before the first battle (45–47) and once after it (67–70).
			Step<TutorialModule67>(ui, built, 67);
			foreach (int id in new[] { 45, 68 })
			{
				var march = Step<TutorialModule68>(ui, built, id);
				march.pointer = Pointer(march.root.transform);
				march.marchPos = Named("InvadeButton INVADE_ON");
			}
			foreach (int id in new[] { 46, 69 })
			{
				var target = Step<TutorialModule69>(ui, built, id);
				target.pointer = Pointer(target.root.transform);
				Object.DestroyImmediate(target.mainCam.gameObject);
				target.gameObject.AddComponent<MainCamera>();
				// The whole screen takes the tap: a GUI-layer area just in front of the map's camera.
				target.touchArea.layer = LayerMask.NameToLayer("GUI");
				target.touchArea.transform.SetParent(target.root.transform, false);
				target.touchArea.transform.position = new Vector3(0f, 0f, -25f);
				target.touchArea.AddComponent<BoxCollider>().size = new Vector3(100000f, 100000f, 1f);
			}
			foreach (int id in new[] { 47, 70 })
				Step<TutorialModule70>(ui, built, id);
			// The leprechaun's hint on its first appearance: the shown label (texts[0]) takes each page's text in turn.
			var hint = Compose.Add<TutorialLeprechaun>("TutorialLeprechaun", ui);
			hint.tweeners = new[] { Compose.Add<AzureTweener>("tweener", hint.panel.transform) };
			var shown = Compose.Add<UILabel>("text", hint.panel.transform);
			shown.text = "A leprechaun! Where he sits, the fortress's income is doubled.";
			hint.texts = WorldMapPanels.Pages(hint.panel.transform, shown, "He moves every two turns, and he may offer you a mysterious box or potion.").Prepend(shown).ToArray();
			hint.panel.gameObject.SetActive(false);
		}

		/// <summary>The scene's link of a step's mainCam to the map's camera (tagged MainCamera), which the scene sets apart from the UI.</summary>
		public class MainCamera : MonoBehaviour
		{
			void Start()
			{
				GetComponent<TutorialModule69>().mainCam = Camera.main;
			}
		}

		/// <summary>A step with its ID (or the controller's), its dialog hidden under its root.</summary>
		static T Step<T>(Transform ui, List<Component> built, int id = 0) where T : TutorialModule
		{
			var step = Compose.Add<T>(typeof(T).Name + (id > 0 ? " " + id : ""), ui);
			if (id > 0)
				step.moduleID = id;
			GameObject root = (GameObject)typeof(T).GetField("root").GetValue(step);
			foreach (Transform child in step.transform.Cast<Transform>().ToArray())
			{
				if (child != root.transform)
					child.SetParent(root.transform, false);
			}
			root.SetActive(false);
			built.Add(step);
			return step;
		}

		/// <summary>A hand pointer that bobs.</summary>
		internal static Transform Pointer(Transform parent)
		{
			var pointer = Compose.Add<HandPointer>("HandPointer", parent);
			Bob(pointer);
			return pointer.transform;
		}

		/// <summary>A hand pointer's sprite and its scale tween, with a duration, so the pointer's loop waits for it.</summary>
		internal static void Bob(HandPointer pointer)
		{
			Object.DestroyImmediate(pointer.tweener.gameObject);
			var tweener = Compose.Add<AzureScaleTweener>("hand", pointer.transform);
			tweener.gameObject.AddComponent<UISprite>().spriteName = "hand";
			tweener.curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
			tweener.duration = 0.4f;
			tweener.targetScale.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			pointer.tweener = tweener;
		}
	}
}
