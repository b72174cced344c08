// Part of the engine stand-in: what the engine gets from its host (application, scenes, resources,
// saved preferences, input, screen, cameras and picking, files and bundles). It draws nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform
		{
			// Fixed at Android in this stub whatever machine runs it, unlike Unity, which reports
			// the platform the player is actually running on.
			get { return RuntimePlatform.Android; }
		}

		public static string streamingAssetsPath = "StreamingAssets";
		public static string dataPath = ".";
		public static int targetFrameRate = 30;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
		public static string loadedLevelName = "";

		/// <summary>Where OpenURL writes the address.</summary>
		public static TextWriter Output = Console.Out;

		public static void Quit()
		{
			// Only raises Engine.QuitRequested in this stub; Unity closes the player application.
			Engine.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			// Prints the address to Output instead of opening it in a browser as Unity does.
			Output.WriteLine("[open] " + url);
		}

		public static void LoadLevel(string name)
		{
			Engine.LoadScene(name);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			var operation = new AsyncOperation();
			Engine.LoadScene(name, operation);
			return operation;
		}
	}

	public static class Debug
	{
		/// <summary>Where the game's log goes; null (the default) keeps it quiet.</summary>
		public static TextWriter Output;

		public static void Log(object message)
		{
			Output?.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Output?.WriteLine("[warning] " + message);
		}

		public static void LogError(object message)
		{
			Output?.WriteLine("[error] " + message);
		}
	}

	public static class SystemInfo
	{
		public static string operatingSystem
		{
			// A fixed string in this stub; Unity reports the device's actual operating system.
			get { return "Android OS"; }
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>The folder of text assets (src/Resources).</summary>
		public static string Root = "Resources";

		/// <summary>Builds the prefab stored at a path (the start's prefab table), or null.</summary>
		public static Func<string, GameObject> PrefabBuilder;

		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>Text files as TextAsset, prefabs from the start's table, everything else as a blank placeholder named after its path.</summary>
		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			if (loaded.TryGetValue(key, out Object cached) && cached)
				return cached;
			Object asset = null;
			if (type == typeof(TextAsset) || type == typeof(Object) && TextFile(path) != null)
			{
				string file = TextFile(path);
				if (file != null)
					asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			else if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = PrefabBuilder == null ? null : Engine.BuildAsset(() => PrefabBuilder(path));
				// Unlike Unity, which gives null for a missing asset, a component type with no
				// prefab here gets a new object named after the path that carries that component.
				if (go == null && typeof(Component).IsAssignableFrom(type))
					go = Engine.BuildAsset(() => new GameObject(Path.GetFileName(path), type));
				asset = go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
			}
			else
			{
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = Path.GetFileName(path);
			}
			if (asset != null)
				loaded[key] = asset;
			return asset;
		}

		static string TextFile(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			if (!Directory.Exists(dir))
				return null;
			return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Finished at once and frees nothing, whereas Unity's unloading runs over later
			// frames.
			return new AsyncOperation { isDone = true, progress = 1f };
		}

		public static void UnloadAsset(Object asset)
		{
			foreach (var pair in loaded.Where(p => ReferenceEquals(p.Value, asset)).ToList())
				loaded.Remove(pair.Key);
		}
	}

	/// <summary>Saved preferences in one JSON file, so a save survives a restart.</summary>
	public static class PlayerPrefs
	{
		static string filePath;
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static bool dirty;

		/// <summary>The file the preferences live in; setting it reads what is there.</summary>
		public static string FilePath
		{
			get { return filePath; }
			set
			{
				filePath = value;
				values = File.Exists(value)
					? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(value))
					: new Dictionary<string, string>();
				dirty = false;
			}
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			// A value stored with SetString that parses as a number is read here too; Unity
			// returns the default when the key holds another type.
			return values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return values.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		static void Set(string key, string value)
		{
			values[key] = value;
			dirty = true;
		}

		public static void DeleteKey(string key)
		{
			dirty |= values.Remove(key);
		}

		public static void Save()
		{
			dirty = true;
			Flush();
		}

		internal static void Flush()
		{
			if (!dirty || filePath == null)
				return;
			string dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
			Directory.CreateDirectory(dir);
			File.WriteAllText(filePath, JsonSerializer.Serialize(values));
			dirty = false;
		}
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>The player's input for the current frame, as the start feeds it.</summary>
	public static class Input
	{
		static readonly List<Touch> touches = new List<Touch>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static bool mouseHeld, mouseDown, mouseUp;

		public static Vector3 mousePosition { get; private set; }

		public static int touchCount
		{
			get { return touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetMouseButton(int button)
		{
			// Only button 0 exists in this stub, driven by SetTouch; Unity also reports the other
			// mouse buttons.
			return button == 0 && mouseHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && mouseUp;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.Contains(key);
		}

		/// <summary>Host side: one finger at a screen point in a phase, this frame (mouse button 0 follows it, as on a phone).</summary>
		public static void SetTouch(Vector2 position, TouchPhase phase)
		{
			touches.Clear();
			touches.Add(new Touch { fingerId = 0, position = position, phase = phase });
			mousePosition = new Vector3(position.x, position.y, 0f);
			mouseDown = phase == TouchPhase.Began;
			mouseUp = phase == TouchPhase.Ended;
			mouseHeld = phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
		}

		/// <summary>Host side: a key pressed this frame (down) or released this frame (up).</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			(down ? keysDown : keysUp).Add(key);
		}

		internal static void EndFrame()
		{
			if (touches.Count > 0 && (touches[0].phase == TouchPhase.Ended || touches[0].phase == TouchPhase.Canceled))
				touches.Clear();
			else if (touches.Count > 0 && touches[0].phase == TouchPhase.Began)
				touches[0] = new Touch { fingerId = 0, position = touches[0].position, phase = TouchPhase.Stationary };
			mouseDown = mouseUp = false;
			keysDown.Clear();
			keysUp.Clear();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed, writable fields in this stub rather than Unity's read-only properties that follow
		/// the real display.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public static class LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		/// <summary>Built-in layers keep Unity's numbers; the game's own layers are numbered from 8 as first named.</summary>
		public static int NameToLayer(string name)
		{
			int i = names.IndexOf(name);
			// An unknown name is given the next free layer number in this stub, where Unity
			// returns -1.
			if (i < 0 && names.Count < 32)
			{
				names.Add(name);
				i = names.Count - 1;
			}
			return i;
		}
	}

	/// <summary>An orthographic camera looking along +z.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public bool orthographic = true;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				Camera[] all = FindObjectsOfType<Camera>();
				// Falls back to any enabled camera when none is tagged MainCamera, where Unity
				// returns null.
				return all.FirstOrDefault(c => c.tag == "MainCamera" && c.enabled) ?? all.FirstOrDefault(c => c.enabled);
			}
		}

		float Aspect
		{
			get { return Screen.width / (float)Screen.height; }
		}

		/// <summary>
		/// Ignores the camera's rotation and its orthographic flag and always maps as an
		/// orthographic camera facing +z, unlike Unity.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float x = (p.x / Screen.width - 0.5f) * 2f * orthographicSize * Aspect;
			float y = (p.y / Screen.height - 0.5f) * 2f * orthographicSize;
			return new Vector3(c.x + x, c.y + y, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			float x = ((w.x - c.x) / (2f * orthographicSize * Aspect) + 0.5f) * Screen.width;
			float y = ((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height;
			return new Vector3(x, y, w.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;

		internal virtual bool Hit(Ray ray, out float distance)
		{
			distance = 0f;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>The box in world space, axis-aligned (the slab test).</summary>
		internal override bool Hit(Ray ray, out float distance)
		{
			Vector3 s = transform.lossyScale;
			Vector3 mid = transform.TransformPoint(center);
			Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { mid.x - half.x, mid.y - half.y, mid.z - half.z };
			float[] hi = { mid.x + half.x, mid.y + half.y, mid.z + half.z };
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-6f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0f)
				return false;
			distance = Math.Max(near, 0f);
			return true;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }

		public Transform transform
		{
			get { return collider == null ? null : collider.transform; }
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, float maxDistance, int layerMask)
		{
			return Raycast(ray, out RaycastHit hit, maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			return Raycast(ray, out hit, maxDistance, ~0);
		}

		/// <summary>The nearest enabled collider of the asked layers along the ray.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = default(RaycastHit);
			float best = float.PositiveInfinity;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				if (c.Hit(ray, out float d) && d <= maxDistance && d < best)
				{
					best = d;
					hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
				}
			}
			return hit.collider != null;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// The format and mipmap arguments are ignored in this stub and the texture holds no
		/// pixels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}
	}

	/// <summary>Reads local files: a plain path or a file:// address. It is done at once.</summary>
	public class WWW : YieldInstruction, IWaitable, IDisposable
	{
		readonly string path;
		AssetBundle bundle;

		public WWW(string url)
		{
			this.url = url;
			path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
			if (!File.Exists(path))
				error = "Couldn't open file " + path;
		}

		public string url { get; private set; }
		public string error { get; private set; }

		public bool isDone
		{
			get { return true; }
		}

		bool IWaitable.Done
		{
			get { return true; }
		}

		public string text
		{
			get { return error == null ? File.ReadAllText(path) : ""; }
		}

		/// <summary>The placeholder art holds no image: the texture keeps its size.</summary>
		public void LoadImageIntoTexture(Texture2D texture)
		{
			texture.name = Path.GetFileNameWithoutExtension(path);
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (error == null && bundle == null)
					bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
				return bundle;
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			var www = new WWW(url);
			if (www.error == null)
				Caching.versions[url] = version;
			return www;
		}

		public void Dispose()
		{
		}
	}

	public static class Caching
	{
		internal static readonly Dictionary<string, int> versions = new Dictionary<string, int>();

		public static bool IsVersionCached(string url, int version)
		{
			return versions.TryGetValue(url, out int v) && v == version;
		}

		public static bool CleanCache()
		{
			versions.Clear();
			return true;
		}
	}

	/// <summary>A unit bundle: its one asset is the game object the start's table builds for the bundle's name.</summary>
	public class AssetBundle : Object
	{
		/// <summary>Builds the main asset of a bundle by its name (the start's table).</summary>
		public static Func<string, GameObject> AssetBuilder;

		GameObject main;

		GameObject Main
		{
			get
			{
				if (main == null)
					main = Engine.BuildAsset(() => AssetBuilder != null ? AssetBuilder(name) : new GameObject(name));
				return main;
			}
		}

		public Object LoadAsset(string assetName, Type type)
		{
			if (assetName != name)
				return null;
			return type == typeof(GameObject) || type == typeof(Object) ? (Object)Main : Main.GetComponent(type);
		}

		public T LoadAsset<T>(string assetName) where T : Object
		{
			return LoadAsset(assetName, typeof(T)) as T;
		}

		public Object[] LoadAllAssets()
		{
			return new Object[] { Main }.Concat(Main.GetComponents<Component>()).ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				main = null;
		}
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		/// <summary>No memory is measured: a placeholder has no size.</summary>
		public static long GetRuntimeMemorySize(Object o)
		{
			return 0;
		}
	}
}
