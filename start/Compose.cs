/*
 * Builds scene objects the way the editor would have stored them. Add and With put a component on
 * an object and hand it to Fill. Fill walks the component's type and its base types from the
 * game's assembly. Each serialized field that is still null gets a value from Make. Make creates
 * child objects named after the field and recurses into them, up to a fixed depth. Example: Add
 * fills the new component at depth 0, and a component field gives a child filled at depth 1. Depth
 * 3 is the last level filled, and at that depth object and component fields stay null.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// Builds scene objects as the editor stores them: a component's empty reference fields get a
	/// child object of their type, arrays and lists are empty, curves and serializable classes exist.
	/// </summary>
	public static class Compose
	{
		/// <summary>
		/// Fill's walk up the base types stops at the first type outside the assembly that declares
		/// SplashMenuController, so fields of outside base types are never touched.
		/// </summary>
		static readonly Assembly game = typeof(SplashMenuController).Assembly;

		public static GameObject Node(string name, Transform parent = null, bool active = true)
		{
			var go = new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		public static T Add<T>(string name, Transform parent = null) where T : Component
		{
			return (T)Add(typeof(T), name, parent);
		}

		public static Component Add(Type type, string name, Transform parent = null)
		{
			GameObject go = Node(name, parent);
			Component c = go.AddComponent(type);
			Fill(c, 0);
			return c;
		}

		/// <summary>Gives a component on its own object the references the scene would have set.</summary>
		public static T With<T>(GameObject go) where T : Component
		{
			T c = go.AddComponent<T>();
			Fill(c, 0);
			return c;
		}

		static void Fill(Component c, int depth)
		{
			for (Type t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Non-public fields count only with [SerializeField], which matches what the
					// editor serializes.
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
						continue;
					// Only null fields are made; values from field initialisers or earlier setup
					// are kept.
					if (f.GetValue(c) == null)
						f.SetValue(c, Make(f.FieldType, f.Name, c.transform, depth));
				}
			}
		}

		static object Make(Type type, string name, Transform parent, int depth)
		{
			if (type == typeof(string))
				return "";
			if (type.IsArray)
				return Array.CreateInstance(type.GetElementType(), 0);
			// Generic list types such as List<T> get an empty instance.
			if (type.IsGenericType && typeof(IList).IsAssignableFrom(type))
				return Activator.CreateInstance(type);
			if (type == typeof(AnimationCurve))
				return new AnimationCurve();
			if (type == typeof(GameObject))
				return depth < 3 ? Node(name, parent) : null;
			if (type == typeof(Transform))
				return depth < 3 ? Node(name, parent).transform : null;
			if (typeof(Component).IsAssignableFrom(type))
			{
				// Abstract component types cannot be added, so the field stays null, as it does
				// past the depth limit.
				if (type.IsAbstract || depth >= 3)
					return null;
				Component child = Node(name, parent).AddComponent(type);
				Fill(child, depth + 1);
				return child;
			}
			// Assets such as materials or textures, and delegates, have nothing to build and stay
			// null.
			if (typeof(UnityEngine.Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type))
				return null;
			// A new serializable game class has its own fields left as its constructor set them;
			// Fill only handles components.
			if (type.Assembly == game && type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
				return Activator.CreateInstance(type);
			return null;
		}
	}
}
