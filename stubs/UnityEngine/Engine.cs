// Part of the engine stand-in: the frame loop that the start drives (Start, Update, Invoke,
// coroutines, LateUpdate, end of frame, scene loads and destroys), and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>The host side of the engine: the start and the tests drive frames and scenes through it.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> Live = new List<GameObject>();
		internal static bool BuildingAsset;

		static readonly HashSet<Component> awake = new HashSet<Component>(ReferenceEqualityComparer.Instance);
		static readonly HashSet<Component> started = new HashSet<Component>(ReferenceEqualityComparer.Instance);
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> destroyLater = new List<KeyValuePair<Object, float>>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingScene;
		static AsyncOperation pendingOperation;

		/// <summary>Game time of one frame.</summary>
		public static float FrameTime = 1f / 30f;

		/// <summary>Builds the objects of the named scene (the start's scene composition).</summary>
		public static Action<string> SceneBuilder;

		/// <summary>Exceptions thrown by the game's code; the engine logs them and goes on, as Unity does.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		public static bool QuitRequested { get; internal set; }

		public static int FrameCount { get; private set; }

		class Invocation
		{
			public MonoBehaviour Target;
			public string Method;
			public float Due;
		}

		/// <summary>Ends the running program's objects as a quit does (OnDisable, OnDestroy), then forgets every state: a fresh run.</summary>
		public static void Reset()
		{
			foreach (GameObject go in Live.ToArray())
			{
				if (go.transform.parent == null)
					DestroyNow(go);
			}
			Live.Clear();
			awake.Clear();
			started.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			destroyLater.Clear();
			invokes.Clear();
			Errors.Clear();
			pendingScene = null;
			pendingOperation = null;
			QuitRequested = false;
			FrameCount = 0;
			Time.time = 0f;
			Application.loadedLevelName = "";
		}

		/// <summary>Builds an object tree the way a scene or prefab is stored (nothing runs), then brings it to life.</summary>
		public static GameObject Spawn(Func<GameObject> build)
		{
			bool wasBuilding = BuildingAsset;
			BuildingAsset = true;
			GameObject go;
			try
			{
				go = build();
			}
			finally
			{
				BuildingAsset = wasBuilding;
			}
			return wasBuilding ? go : GoLive(go);
		}

		/// <summary>Builds a scene's root objects as stored (nothing runs), brings them all to life, then wakes them, so each Awake finds the whole scene.</summary>
		public static void SpawnScene(Func<IEnumerable<GameObject>> build)
		{
			BuildingAsset = true;
			List<GameObject> roots;
			try
			{
				roots = build().ToList();
			}
			finally
			{
				BuildingAsset = false;
			}
			foreach (GameObject go in roots)
				go.MakeLive();
			foreach (GameObject go in roots)
			{
				if (go.activeInHierarchy)
					Activate(go);
			}
		}

		/// <summary>Builds an asset (a prefab as Resources.Load returns it): nothing runs until it is instantiated.</summary>
		public static GameObject BuildAsset(Func<GameObject> build)
		{
			bool wasBuilding = BuildingAsset;
			BuildingAsset = true;
			try
			{
				GameObject go = build();
				if (go != null)
					go.factory = () => Spawn(build);
				return go;
			}
			finally
			{
				BuildingAsset = wasBuilding;
			}
		}

		internal static GameObject GoLive(GameObject go)
		{
			go.MakeLive();
			if (go.activeInHierarchy)
				Activate(go);
			return go;
		}

		public static void LoadScene(string name, AsyncOperation operation = null)
		{
			pendingScene = name;
			pendingOperation = operation;
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			FrameCount++;
			// Every frame advances game time by the fixed FrameTime, 1/30 s unless the host
			// changes it. In Unity, deltaTime is the measured length of the last frame, so it
			// varies from frame to frame.
			Time.deltaTime = FrameTime;
			Time.time += FrameTime;
			// A pending load jumps straight to 0.9 here. The switch at the end of this same Step
			// then sets it to 1 and done, so any load finishes one frame after LoadScene. In
			// Unity, progress climbs toward 0.9 over however many frames the load takes.
			if (pendingOperation != null && !pendingOperation.isDone)
				pendingOperation.progress = 0.9f;

			foreach (MonoBehaviour mb in Behaviours())
			{
				if (!started.Contains(mb) && awake.Contains(mb))
				{
					started.Add(mb);
					object result = Call(mb, "Start", null);
					if (result is IEnumerator routine)
						StartCoroutine(mb, routine);
				}
			}
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (started.Contains(mb))
					Call(mb, "Update", null);
			}
			foreach (Invocation inv in invokes.ToArray())
			{
				if (inv.Due <= Time.time + 0.0001f)
				{
					invokes.Remove(inv);
					if (inv.Target)
						Call(inv.Target, inv.Method, null);
				}
			}
			ResumeCoroutines(false);
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (started.Contains(mb))
					Call(mb, "LateUpdate", null);
			}
			ResumeCoroutines(true);

			foreach (var pair in destroyLater.ToArray())
			{
				if (pair.Value <= Time.time)
				{
					destroyLater.Remove(pair);
					QueueDestroy(pair.Key);
				}
			}
			// Destroyed objects are removed only here, after the end-of-frame coroutines have run.
			// So a coroutine waiting on WaitForEndOfFrame still sees an object destroyed during
			// Update as alive. Unity destroys objects after the Update loop and before rendering,
			// and that is before WaitForEndOfFrame resumes.
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			if (pendingScene != null)
				SwitchScene();
			Input.EndFrame();
			PlayerPrefs.Flush();
		}

		/// <summary>Runs frames for the given game time.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !QuitRequested; i++)
				Step();
		}

		static void SwitchScene()
		{
			string name = pendingScene;
			AsyncOperation operation = pendingOperation;
			pendingScene = null;
			pendingOperation = null;
			foreach (GameObject go in Live.ToArray())
			{
				if (go.transform.parent == null && !go.keepOnLoad && !go.destroyed)
					DestroyNow(go);
			}
			Application.loadedLevelName = name;
			if (SceneBuilder != null)
				SceneBuilder(name);
			if (operation != null)
			{
				operation.progress = 1f;
				operation.isDone = true;
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in Live.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed)
						list.Add(mb);
				}
			}
			return list;
		}

		internal static void Activate(GameObject go)
		{
			// A child that a component switches on here is brought to life by that SetActive alone.
			Transform[] children = go.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy)
					return;
				if (c.destroyed)
					continue;
				Awaken(c);
			}
			foreach (Transform child in children)
			{
				if (child.gameObject.activeSelf && go.activeInHierarchy)
					Activate(child.gameObject);
			}
		}

		/// <summary>Awake once, then OnEnable while enabled.</summary>
		internal static void Awaken(Component c)
		{
			if (!awake.Contains(c))
			{
				awake.Add(c);
				Call(c, "Awake", null);
			}
			if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy)
				Call(c, "OnEnable", null);
		}

		internal static bool IsAwake(Component c)
		{
			return awake.Contains(c);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is Behaviour b && b.enabled && awake.Contains(c))
					Call(c, "OnDisable", null);
				if (c is MonoBehaviour mb)
					StopCoroutines(mb);
			}
			foreach (Transform child in go.transform)
			{
				if (child.gameObject.activeSelf)
					Deactivate(child.gameObject);
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!ReferenceEquals(obj, null) && !destroyQueue.Contains(obj))
				destroyQueue.Add(obj);
		}

		internal static void DestroyLater(Object obj, float delay)
		{
			destroyLater.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy)
					Deactivate(go);
				DestroyTree(go);
				go.transform.Detach();
			}
			else if (obj is Component c)
			{
				if (c.gameObject.activeInHierarchy && c is Behaviour b && b.enabled && awake.Contains(c))
					Call(c, "OnDisable", null);
				if (awake.Contains(c))
					Call(c, "OnDestroy", null);
				if (c is MonoBehaviour mb)
					StopCoroutines(mb);
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform)
				DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				if (awake.Contains(c))
					Call(c, "OnDestroy", null);
				if (c is MonoBehaviour mb)
					StopCoroutines(mb);
				c.destroyed = true;
				awake.Remove(c);
				started.Remove(c);
			}
			go.destroyed = true;
			Live.Remove(go);
		}

		/// <summary>Calls a message by name, private methods and base classes' too; logs what it throws.</summary>
		internal static object Call(object target, string name, object arg)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null)
				return null;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				return m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
				return null;
			}
		}

		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Console.Error.WriteLine("[exception] " + e);
		}

		static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (methods.TryGetValue(key, out MethodInfo found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1)
					.OrderBy(m => m.GetParameters().Length)
					.FirstOrDefault();
			}
			methods[key] = found;
			return found;
		}

		/// <summary>Points the references of a cloned component at the clones of the objects they pointed at.</summary>
		internal static void RemapReferences(Component c, Dictionary<object, object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(c);
					if (value != null && map.TryGetValue(value, out object clone))
						f.SetValue(c, clone);
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { Owner = owner, Routine = routine };
			if (routine == null)
			{
				co.Finished = true;
				return co;
			}
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutine(Coroutine co)
		{
			if (co != null)
				Finish(co, false);
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (ReferenceEquals(co.Owner, owner) && ReferenceEquals(co.Routine, routine))
					Finish(co, false);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				// One that is running now (it stopped itself) runs on to its next yield, as in Unity.
				if (ReferenceEquals(co.Owner, owner) && running.Contains(co))
					co.Stopped = true;
				else if (ReferenceEquals(co.Owner, owner))
					Finish(co, false);
			}
		}

		/// <summary>The coroutines in the middle of a step (a step may start and run another).</summary>
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static void Invoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new Invocation { Target = target, Method = method, Due = Time.time + delay });
		}

		static void Finish(Coroutine co, bool resumeWaiters)
		{
			if (co.Finished)
				return;
			co.Finished = true;
			coroutines.Remove(co);
			foreach (Coroutine w in co.Waiters.ToArray())
			{
				co.Waiters.Remove(w);
				if (resumeWaiters && !w.Finished)
				{
					w.Waiting = null;
					Advance(w);
				}
			}
		}

		/// <summary>Runs a coroutine to its next yield and notes what it waits for.</summary>
		static void Advance(Coroutine co)
		{
			while (!co.Finished)
			{
				bool moved;
				running.Add(co);
				try
				{
					moved = co.Routine.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					moved = false;
				}
				finally
				{
					running.Remove(co);
				}
				if (co.Finished)
					return;
				if (!moved || co.Stopped)
				{
					Finish(co, !moved);
					return;
				}
				object y = co.Routine.Current;
				if (y is IEnumerator nested)
					y = StartCoroutine(co.Owner, nested);
				if (y is Coroutine child)
				{
					if (child.Finished)
						continue;
					child.Waiters.Add(co);
					co.Waiting = child;
					return;
				}
				co.Waiting = y;
				co.ResumeFrame = FrameCount + 1;
				if (y is WaitForSeconds w)
					co.ResumeTime = Time.time + w.seconds - 0.0001f;
				return;
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.Finished)
					continue;
				if (!co.Owner || !co.Owner.gameObject.activeInHierarchy)
				{
					Finish(co, false);
					continue;
				}
				object y = co.Waiting;
				if (y is Coroutine || (y is WaitForEndOfFrame) != endOfFrame)
					continue;
				bool ready;
				if (y is WaitForSeconds)
					ready = Time.time >= co.ResumeTime;
				else if (y is IWaitable waitable)
					ready = waitable.Done;
				else
					ready = FrameCount >= co.ResumeFrame;
				if (ready)
					Advance(co);
			}
		}
	}

	/// <summary>A yield that is over when Done is true (WWW, AsyncOperation).</summary>
	internal interface IWaitable
	{
		bool Done { get; }
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Routine;
		internal bool Finished;
		internal bool Stopped;
		internal object Waiting;
		internal int ResumeFrame;
		internal float ResumeTime;
		internal readonly List<Coroutine> Waiters = new List<Coroutine>();
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction, IWaitable
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }

		bool IWaitable.Done
		{
			get { return isDone; }
		}
	}

	public static class Time
	{
		/// <summary>
		/// Time here has only deltaTime and time, and no timeScale. Nothing can slow or pause game
		/// time, which always grows by FrameTime per Step. Unity scales both values by
		/// Time.timeScale.
		/// </summary>
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}
}
