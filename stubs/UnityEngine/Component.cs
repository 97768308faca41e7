// Stand-in for UnityEngine.Component and Behaviour: the parts attached to a GameObject, with component lookup and messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_go;

		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go.transform; } }
		public string tag { get { return m_go.tag; } set { m_go.tag = value; } }

		internal override string GetName() { return m_go != null ? m_go.name : base.GetName(); }
		internal override void SetName(string value) { if (m_go != null) m_go.name = value; else base.SetName(value); }

		// A stand-in prefab creates what the game's code asks for (EngineHost.FromGame on the calling assembly).
		[MethodImpl(MethodImplOptions.NoInlining)]
		public T GetComponent<T>()
		{
			return (T)(object)m_go.FindComponent(typeof(T), EngineHost.FromGame(Assembly.GetCallingAssembly()));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Component GetComponent(Type type)
		{
			return m_go.FindComponent(type, EngineHost.FromGame(Assembly.GetCallingAssembly()));
		}

		public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public T GetComponentInChildren<T>()
		{
			return (T)(object)m_go.FindComponentInChildren(typeof(T), false, EngineHost.FromGame(Assembly.GetCallingAssembly()));
		}

		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_go.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { m_go.SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_go.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_go.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				EngineHost.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && m_go != null && m_go.activeInHierarchy; } }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
