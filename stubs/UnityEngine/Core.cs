// Part of the engine stand-in: objects, game objects, components and transforms, with Unity's
// destroyed-equals-null and its lifecycle messages (Awake, OnEnable, Start, OnDisable, OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextID = 1;
		int instanceID = nextID++;
		internal bool destroyed;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		internal void NewIdentity()
		{
			instanceID = nextID++;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : (other == null && IsNull(this));
		}

		public override int GetHashCode()
		{
			return instanceID;
		}

		public override string ToString()
		{
			// Gives only the short type name, as in "Player (Transform)", unlike Unity, which
			// prints the full one, as in "Player (UnityEngine.Transform)".
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy(Object obj)
		{
			Engine.QueueDestroy(obj);
		}

		public static void Destroy(Object obj, float t)
		{
			if (t <= 0f)
				Engine.QueueDestroy(obj);
			else
				Engine.DestroyLater(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		/// <summary>A prefab builds a fresh copy through its factory; a live object is cloned.</summary>
		public static Object Instantiate(Object original)
		{
			if (original is GameObject go)
				return go.Copy();
			if (original is Component c)
				return c.gameObject.Copy().GetComponent(c.GetType());
			// Any other object, such as a Material, comes back as the same instance, unlike Unity,
			// which makes a new copy of it.
			return original;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject go ? go.transform : (copy as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.Live.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
						found.Add(c);
				}
			}
			// As in Unity, the array is of the asked type, so `FindObjectsOfType(typeof(T)) as T[]` works.
			var result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		internal bool keepOnLoad;
		internal Func<GameObject> factory;
		bool active = true;
		Transform tr;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.BuildingAsset;
			tr = new Transform();
			tr.Attach(this);
			components.Add(tr);
			if (!isAsset)
				Engine.Live.Add(this);
		}

		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type t in types)
				AddComponent(t);
		}

		public Transform transform
		{
			get { return tr; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return !destroyed && !isAsset && active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy)
				Engine.Activate(this);
			else if (was && !activeInHierarchy)
				Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			if (activeInHierarchy)
				Engine.Awaken(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy && !go.isAsset)
				return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform)
				Collect(child.gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			// The walk up also searches inactive objects, unlike Unity, whose GetComponentInParent
			// without includeInactive skips components on inactive game objects.
			for (Transform t = tr; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		/// <summary>Calls the named method, private ones too, on every component that has it.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// The options argument is ignored, so a message nobody handles passes silently, unlike
			// Unity, where RequireReceiver logs an error when no component has the method.
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed)
					Engine.Call(c, methodName, value);
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy)
				return;
			SendMessage(methodName, value, options);
			foreach (Transform child in tr)
				child.gameObject.BroadcastMessage(methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Live)
			{
				if (go.activeInHierarchy && (go.name == name || go.transform.Path == name || go.transform.Path.EndsWith("/" + name)))
					return go;
			}
			return null;
		}

		/// <summary>A prefab asset is made anew by its factory; a scene object is cloned with its children.</summary>
		internal GameObject Copy()
		{
			// This path adds no "(Clone)" to the name itself, unlike Unity's Instantiate, which
			// appends it to every copy.
			if (factory != null)
				return factory();
			var map = new Dictionary<object, object>();
			GameObject copy = CloneTree(this, map);
			foreach (Component c in map.Values.OfType<Component>())
				Engine.RemapReferences(c, map);
			copy.name = name + "(Clone)";
			return Engine.GoLive(copy);
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			bool asset = Engine.BuildingAsset;
			Engine.BuildingAsset = true;
			var go = new GameObject(source.name);
			Engine.BuildingAsset = asset;
			go.layer = source.layer;
			go.tag = source.tag;
			go.active = source.active;
			map[source] = go;
			map[source.tr] = go.tr;
			go.tr.CopyLocal(source.tr);
			foreach (Component c in source.components)
			{
				if (c is Transform)
					continue;
				Component clone = c.CloneFor(go);
				go.components.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in source.tr)
				CloneTree(child.gameObject, map).transform.SetParent(go.tr, false);
			return go;
		}

		internal void MakeLive()
		{
			isAsset = false;
			if (!Engine.Live.Contains(this))
				Engine.Live.Add(this);
			foreach (Transform child in tr)
				child.gameObject.MakeLive();
		}
	}

	public class Component : Object
	{
		GameObject owner;

		internal void Attach(GameObject go)
		{
			owner = go;
		}

		internal Component CloneFor(GameObject go)
		{
			var c = (Component)MemberwiseClone();
			c.NewIdentity();
			c.owner = go;
			c.OnCloned();
			return c;
		}

		internal virtual void OnCloned()
		{
		}

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return owner.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.BroadcastMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && Engine.IsAwake(this))
					Engine.Call(this, value ? "OnEnable" : "OnDisable", null);
			}
		}

	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Engine.Call(this, methodName, null));
		}

		public void StopCoroutine(Coroutine routine)
		{
			Engine.StopCoroutine(routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Invoke(this, methodName, time);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal void CopyLocal(Transform other)
		{
			localPosition = other.localPosition;
			localRotation = other.localRotation;
			localScale = other.localScale;
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}

		public void SetParent(Transform newParent)
		{
			SetParent(newParent, true);
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentTransform)
				return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			if (worldPositionStays)
			{
				Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
				localRotation = newParent == null ? rot : Quaternion.Inverse(newParent.rotation) * rot;
				localScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
				position = pos;
			}
			if (newParent != null && !newParent.gameObject.isAsset && gameObject.isAsset && !Engine.BuildingAsset)
				gameObject.MakeLive();
			bool isActive = gameObject.activeInHierarchy;
			if (!wasActive && isActive)
				Engine.Activate(gameObject);
			else if (wasActive && !isActive)
				Engine.Deactivate(gameObject);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		internal string Path
		{
			get { return parentTransform == null ? name : parentTransform.Path + "/" + name; }
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 p = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 TransformPoint(Vector3 local)
		{
			Vector3 s = lossyScale;
			return position + rotation * new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
		}

		public Vector3 InverseTransformPoint(Vector3 world)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (world - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public void Rotate(Vector3 euler)
		{
			localRotation = localRotation * Quaternion.Euler(euler.x, euler.y, euler.z);
		}

		public void Rotate(float x, float y, float z)
		{
			Rotate(new Vector3(x, y, z));
		}

		internal void Detach()
		{
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = null;
		}
	}
}
