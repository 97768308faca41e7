// Stand-in for UnityEngine animation (Animation, AnimationState, AnimationClip, WrapMode, Animator, ParticleSystem, ParticleEmitter): headless, runs on the stand-in clock, moves nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public class AnimationClip : Object
	{
		// the stand-in knows no clip contents: a clip lasts 0 s unless its length is known
		public float length { get; internal set; }
		public float frameRate = 30f;
		internal AnimationClip(string n, float len) { name = n; length = len; }
	}

	public class AnimationState
	{
		float m_time, m_clock;
		bool m_enabled;
		public string name;
		public AnimationClip clip;
		public WrapMode wrapMode = WrapMode.Default;
		float m_speed = 1f;

		internal AnimationState(AnimationClip c, string n) { clip = c; name = n; }

		public float length { get { return clip != null ? clip.length : 0f; } }
		bool Endless { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever; } }

		float Raw { get { return m_enabled ? m_time + (Time.time - m_clock) * m_speed : m_time; } }

		public float speed
		{
			get { return m_speed; }
			set { m_time = Raw; m_clock = Time.time; m_speed = value; }
		}
		public float time
		{
			get { Check(); return Raw; }
			set { m_time = value; m_clock = Time.time; }
		}
		public bool enabled
		{
			get { Check(); return m_enabled; }
			set { if (value != m_enabled) { m_time = Raw; m_clock = Time.time; m_enabled = value; } }
		}

		// a clip that is not looping stops (and rewinds) when it runs past its end
		internal bool Check()
		{
			if (!m_enabled || Endless) return m_enabled;
			float t = Raw;
			if ((m_speed >= 0f && t >= length) || (m_speed < 0f && t <= 0f))
			{
				m_enabled = false;
				m_time = 0f;
			}
			return m_enabled;
		}
		internal void Start() { m_clock = Time.time; m_enabled = true; }
		internal void Stop() { m_enabled = false; m_time = 0f; }
	}

	public class Animation : Behaviour
	{
		readonly List<AnimationState> m_states = new List<AnimationState>();
		AnimationClip m_clip;
		public WrapMode wrapMode = WrapMode.Default;

		AnimationState Find(string n)
		{
			foreach (AnimationState s in m_states) if (s.name == n) return s;
			return null;
		}

		// the stand-in holds every clip a caller names, as the prefab would have held it
		AnimationState State(string n)
		{
			AnimationState s = Find(n);
			if (s == null)
			{
				s = new AnimationState(new AnimationClip(n, 0f), n);
				s.wrapMode = wrapMode;
				m_states.Add(s);
			}
			return s;
		}

		public AnimationState this[string n] { get { return State(n); } }

		public AnimationClip clip
		{
			get { if (m_clip == null) m_clip = State(gameObject != null ? gameObject.name : "Default").clip; return m_clip; }
			set { m_clip = value; }
		}

		public AnimationClip GetClip(string n) { return State(n).clip; }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_states) if (s.Check()) return true;
				return false;
			}
		}

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string n)
		{
			AnimationState st = State(n);
			foreach (AnimationState s in m_states) if (s != st) s.Stop();
			if (wrapMode != WrapMode.Default && st.wrapMode == WrapMode.Default) st.wrapMode = wrapMode;
			st.Start();
			ClipEvent(this, n, st.length);
			return true;
		}

		// The events a clip calls at its end, as the scene or prefab gives them (EngineHost.ClipEvents, several joined
		// with ',', in order): each sent to the first component up from the player's object that has the method (a stand-in's
		// serialized parts sit on children).
		internal static void ClipEvent(Component player, string n, float at)
		{
			string methods;
			if (!EngineHost.ClipEvents.TryGetValue(n, out methods)) return;
			foreach (string method in methods.Split(','))
				ClipEventCall(player, method, at);
		}

		static void ClipEventCall(Component player, string method, float at)
		{
			for (Transform t = player.transform; t != null; t = t.parent)
				foreach (MonoBehaviour b in t.GetComponents<MonoBehaviour>())
					if (b.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null)
					{
						EngineHost.AddInvoke(b, method, at, 0f);
						return;
					}
		}

		public void Stop() { foreach (AnimationState s in m_states) s.Stop(); }
		public void Stop(string n) { AnimationState s = Find(n); if (s != null) s.Stop(); }
	}

	// A state played, or the one a trigger leads to (named as the trigger), runs on the clock as a clip of no length and
	// calls the events its clip calls at its end (EngineHost.ClipEvents); the entry state is named as the object.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_params = new Dictionary<string, object>();

		public void SetBool(string n, bool v) { m_params[n] = v; }
		public void SetTrigger(string n) { m_params[n] = true; Play(n); }
		public void Play(string n) { Animation.ClipEvent(this, n, 0f); }
	}

	public class ParticleSystem : Component
	{
		bool m_playing;
		public bool playOnAwake = true;
		public float emissionRate = 10f;

		public bool isPlaying { get { return m_playing; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) p.m_playing = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) p.m_playing = false; }

		IEnumerable<ParticleSystem> Family(bool withChildren)
		{
			if (!withChildren) return new ParticleSystem[] { this };
			return GetComponentsInChildren<ParticleSystem>(true);
		}
	}

	// legacy particle emitter: keeps whether it emits
	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}
}
