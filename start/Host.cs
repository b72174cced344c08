using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Start
{
	/// <summary>The engine host's part: sets the engine up, loads SplashSetup and plays a player's commands.</summary>
	public class Host
	{
		readonly Settings settings;
		readonly TextWriter output;

		public Host(Settings settings, TextWriter output)
		{
			this.settings = settings;
			this.output = output;
		}

		public bool Ended
		{
			get { return Engine.QuitRequested; }
		}

		/// <summary>The folder that holds src/ (found upwards from the program).</summary>
		public static string Root
		{
			get
			{
				// The search goes up from the program's folder and stops at the first one that has
				// src/Resources.
				for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
				{
					if (Directory.Exists(Path.Combine(dir.FullName, "src", "Resources")))
						return dir.FullName;
				}
				throw new DirectoryNotFoundException("src/Resources not found above " + AppContext.BaseDirectory);
			}
		}

		public void Boot()
		{
			Engine.Reset();
			AndroidNativePrompts.Clear();
			AndroidInAppPurchaseManager.Clear();
			Caching.CleanCache();
			Application.Output = output;
			Application.streamingAssetsPath = Path.Combine(Root, "src", "StreamingAssets");
			Application.dataPath = Path.Combine(Root, "src");
			Resources.Root = Path.Combine(Root, "src", "Resources");
			// The builders are set before LoadLevel, because the scene and the prefabs it loads
			// are made through them.
			Resources.PrefabBuilder = Prefabs.Build;
			AssetBundle.AssetBuilder = Prefabs.Bundle;
			PlayerPrefs.FilePath = settings.SaveFile;
			Parse.ParseUser.StoreFile = settings.ParseFile;
			// A fixed seed lets the same command script replay the same random choices.
			UnityEngine.Random.InitState(settings.Seed);
			Engine.SceneBuilder = Scenes.Build;
			Application.LoadLevel("SplashSetup");
			Engine.Step();
		}

		/// <summary>Ends the run as the phone would: the game is paused, then quits.</summary>
		public void Stop()
		{
			PlayerPrefs.Save();
		}

		public void Run(string line)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped, so scripts can carry comments.
			if (line.Length == 0 || line.StartsWith("#"))
				return;
			// Only the first space splits, so the rest keeps its spaces. This lets a tap path hold
			// spaces.
			string[] parts = line.Split(' ', 2);
			string rest = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
			case "tap":
				Tap(rest);
				break;
			case "drag":
				string[] d = rest.Split(' ');
				if (d.Length < 3)
					throw new ArgumentException("drag PATH DX DY");
				// The last two tokens are DX and DY, and the tokens before them make the path.
				// Example: "drag Panel/Ok button 10 -5" drags "Panel/Ok button" by 10 and -5.
				Drag(string.Join(" ", d.Take(d.Length - 2)), Number(d[d.Length - 2]), Number(d[d.Length - 1]));
				break;
			case "wait":
				Engine.Run(Number(rest));
				break;
			case "key":
				if (rest != "escape")
					throw new ArgumentException("only `key escape` is a key");
				// The key is held down for one frame and released on the next.
				Input.SetKey(KeyCode.Escape, true);
				Engine.Step();
				Input.SetKey(KeyCode.Escape, false);
				Engine.Step();
				break;
			case "answer":
				if (!AndroidNativePrompts.Answer(rest))
					throw new ArgumentException("no dialog takes " + rest);
				Engine.Step();
				break;
			case "pause":
				Broadcast("OnApplicationPause", true);
				break;
			case "resume":
				Broadcast("OnApplicationPause", false);
				break;
			case "show":
				output.Write(Show());
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				throw new ArgumentException("unknown command " + parts[0]);
			}
		}

		static float Number(string s)
		{
			// Invariant culture makes "0.5" parse the same on any locale.
			if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
				throw new ArgumentException("not a number: " + s);
			return f;
		}

		/// <summary>An active object by its path in the scene (or the end of it, or its name).</summary>
		public static GameObject Find(string path)
		{
			GameObject[] all = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToArray();
			// Three passes run in order: the full path, then a path ending in "/" plus the text,
			// then the bare name. The first match in the found order wins. Example: "Panel/OK"
			// finds "UI Root/Panel/OK" in the second pass.
			return all.FirstOrDefault(g => PathOf(g) == path)
				?? all.FirstOrDefault(g => PathOf(g).EndsWith("/" + path))
				?? all.FirstOrDefault(g => g.name == path)
				?? throw new ArgumentException("no active object " + path);
		}

		public static string PathOf(GameObject go)
		{
			return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
		}

		static Vector2 ScreenPoint(GameObject target)
		{
			Camera cam = Camera.main;
			// With no target, or no camera tagged MainCamera, the point is the centre of the
			// screen.
			if (target == null || cam == null)
				return new Vector2(Screen.width / 2f, Screen.height / 2f);
			Vector3 p = cam.WorldToScreenPoint(target.transform.position);
			return new Vector2(p.x, p.y);
		}

		/// <summary>A finger down and up on the object (or on the screen when no path is given); NGUI gets the tap through UICamera.</summary>
		public void Tap(string path)
		{
			// An empty path or "screen" taps the centre of the screen.
			GameObject target = path.Length == 0 || path == "screen" ? null : Find(path);
			Vector2 at = ScreenPoint(target);
			Input.SetTouch(at, TouchPhase.Began);
			Engine.Step();
			if (target != null)
				UICamera.Tap(target);
			Input.SetTouch(at, TouchPhase.Ended);
			Engine.Step();
		}

		public void Drag(string path, float dx, float dy)
		{
			GameObject target = path.Length == 0 || path == "screen" ? null : Find(path);
			Vector2 at = ScreenPoint(target);
			Input.SetTouch(at, TouchPhase.Began);
			Engine.Step();
			const int steps = 5;
			// The finger moves in five equal Moved frames. Example: dx 100 gives offsets 20, 40,
			// 60, 80 and 100, then Ended at 100.
			for (int i = 1; i <= steps; i++)
			{
				Input.SetTouch(new Vector2(at.x + dx * i / steps, at.y + dy * i / steps), TouchPhase.Moved);
				Engine.Step();
			}
			Input.SetTouch(new Vector2(at.x + dx, at.y + dy), TouchPhase.Ended);
			Engine.Step();
		}

		static void Broadcast(string message, object value)
		{
			// Only root objects are sent the message, because BroadcastMessage already reaches
			// their descendants.
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
				t.gameObject.BroadcastMessage(message, value);
			Engine.Step();
		}

		/// <summary>What shows of an object: its own alpha times its parents' (widgets and panels), as NGUI draws it.</summary>
		static float Alpha(Transform t)
		{
			float a = 1f;
			for (; t != null; t = t.parent)
			{
				UIWidget w = t.GetComponent<UIWidget>();
				UIPanel p = t.GetComponent<UIPanel>();
				// Disabled widgets or panels count as 1. Example: a widget at 0.5 under a panel at
				// 0.5 shows at 0.25.
				a *= (w != null && w.enabled ? w.alpha : 1f) * (p != null && p.enabled ? p.alpha : 1f);
			}
			return a;
		}

		/// <summary>The active screen: labels' texts and sprites' names by path, then an open dialog.</summary>
		public static string Show()
		{
			var sb = new StringBuilder();
			sb.AppendLine("scene " + Application.loadedLevelName);
			foreach (UIWidget w in UnityEngine.Object.FindObjectsOfType<UIWidget>())
			{
				// Disabled widgets and those with a total alpha of 0 or less are left out.
				if (!w.enabled || Alpha(w.transform) <= 0f)
					continue;
				if (w is UILabel label)
					sb.AppendLine(PathOf(w.gameObject) + ": " + label.text);
				else if (w is UISprite sprite && (!string.IsNullOrEmpty(sprite.spriteName) || sprite.fillAmount < 1f))
					sb.AppendLine(PathOf(w.gameObject) + " [" + sprite.spriteName + "]" + (sprite.fillAmount < 1f ? " " + Math.Round(sprite.fillAmount * 100) + "%" : ""));
			}
			// A pending native dialog is reported last, and "answer" takes its choice.
			if (AndroidNativePrompts.Pending != null)
				sb.AppendLine("dialog " + AndroidNativePrompts.Pending);
			return sb.ToString();
		}
	}
}
