// Stand-in for UnityEngine.GameObject: a named, tagged node holding components, with activation, lookup by name/path/tag and messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_wasActive;   // active state the life cycle last saw
		internal bool m_asset;       // a loaded prefab: not in the scene, never active
		internal bool m_standIn;     // stands for unknown prefab content: lookups by game code create what they ask for
		internal Type m_holds;       // the component class the prefab holds, where the host names it (a subclass of what is asked)
		internal bool m_prefabRoot;  // the root of a stand-in prefab or of a copy of one: its references stay inside it
		internal bool m_keep;        // DontDestroyOnLoad
		string m_tag = "Untagged";

		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, Placement.Root) { }

		public GameObject(string name, params Type[] components) : this(name, Placement.Root)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal enum Placement { Root, Asset, Detached }

		// Detached: a copy being built, placed (and woken) by the caller.
		internal GameObject(string name, Placement placement)
		{
			this.name = name;
			m_asset = placement == Placement.Asset;
			m_transform = new Transform();
			m_transform.m_go = this;
			m_components.Add(m_transform);
			if (placement == Placement.Root)
			{
				EngineHost.AddRoot(this);
				m_wasActive = true;
			}
		}

		public Transform transform { get { return m_transform; } }

		public GameObject gameObject { get { return this; } }

		public string tag { get { return m_tag; } set { m_tag = value; } }

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf || m_destroyed) return false;
				Transform p = m_transform.m_parent;
				return p == null ? !m_asset : p.m_go.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			EngineHost.RefreshActive(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			EngineHost.AddRequired(this, componentType);
			Component c = EngineHost.Attach(this, componentType);
			EngineHost.Wake(c);
			return c;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public T GetComponent<T>()
		{
			return (T)(object)FindComponent(typeof(T), EngineHost.FromGame(Assembly.GetCallingAssembly()));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Component GetComponent(Type type)
		{
			return FindComponent(type, EngineHost.FromGame(Assembly.GetCallingAssembly()));
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components)
				if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public T GetComponentInChildren<T>()
		{
			return (T)(object)FindComponentInChildren(typeof(T), false, EngineHost.FromGame(Assembly.GetCallingAssembly()));
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(this, typeof(T), includeInactive, true, delegate(Component c) { list.Add((T)(object)c); });
			return list.ToArray();
		}

		internal Component FindComponent(Type type, bool create)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c)) return c;
			if (create && m_standIn && EngineHost.CanCreate(type)) return EngineHost.AddFilledComponent(this, Held(type));
			return null;
		}

		internal Component FindComponentInChildren(Type type, bool includeInactive, bool create)
		{
			Component found = null;
			CollectInChildren(this, type, includeInactive, true, delegate(Component c) { if (found == null) found = c; });
			if (found == null && create && m_standIn && EngineHost.CanCreate(type)) found = EngineHost.AddFilledComponent(this, Held(type));
			return found;
		}

		Type Held(Type asked)
		{
			return m_holds != null && asked.IsAssignableFrom(m_holds) ? m_holds : asked;
		}

		// Depth first, this object first; inactive children (and their subtrees) are skipped unless asked.
		static void CollectInChildren(GameObject go, Type type, bool includeInactive, bool self, Action<Component> add)
		{
			if (!self && !includeInactive && !go.m_activeSelf) return;
			foreach (Component c in go.m_components)
				if (type.IsInstanceOfType(c)) add(c);
			foreach (Transform child in go.m_transform.m_children.ToArray())
				CollectInChildren(child.m_go, type, includeInactive, false, add);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!EngineHost.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public bool CompareTag(string tag) { return m_tag == tag; }

		// By name, or by path "a/b/c" (a leading '/' anchors at a root); active objects only.
		public static GameObject Find(string name)
		{
			bool anchored = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineHost.ActiveSceneObjects())
			{
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.name == parts[i]) { t = t.m_parent; i--; }
				if (i < 0 && (!anchored || t == null)) return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineHost.ActiveSceneObjects())
				if (go.m_tag == tag) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
	}
}
