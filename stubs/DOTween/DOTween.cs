// Stands in for DOTween (DG.Tweening): tweens and sequences that move transform values on the engine's Time clock and call their callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

	public static class DOTween
	{
		/// <summary>An empty sequence; like every new tween it plays on the next frame unless paused or nested.</summary>
		public static Sequence Sequence()
		{
			Sequence s = new Sequence();
			DOTweenComponent.Add(s);
			return s;
		}
	}

	/// <summary>A tween: waits its delay, calls OnStart, runs, calls OnComplete, and is killed.</summary>
	public abstract class Tween
	{
		internal float delay;
		internal float delayDone;
		internal bool started;
		internal bool completed;
		internal bool killed;
		internal bool playing = true;
		internal bool nested;
		internal TweenCallback onStart;
		internal TweenCallback onComplete;

		/// <summary>Runs dt seconds; true when it completed, with dt set to the time left over.</summary>
		internal bool Advance(ref float dt)
		{
			if (completed) return true;
			if (delayDone < delay)
			{
				float need = delay - delayDone;
				if (dt < need) { delayDone += dt; dt = 0f; return false; }
				delayDone = delay;
				dt -= need;
			}
			if (!started)
			{
				started = true;
				Startup();
				if (onStart != null) onStart();
			}
			if (!AdvanceBody(ref dt)) return false;
			completed = true;
			if (onComplete != null) onComplete();
			return true;
		}

		/// <summary>Jumps to the end and completes.</summary>
		internal void CompleteNow()
		{
			float big = float.MaxValue;
			delayDone = delay;
			Advance(ref big);
		}

		internal virtual void Startup() { }
		internal abstract bool AdvanceBody(ref float dt);
		internal virtual bool TargetGone { get { return false; } }
	}

	/// <summary>A tween of one value from the value at its start to an end value.</summary>
	public class Tweener : Tween
	{
		internal UnityEngine.Object target;
		internal float duration;
		internal float elapsed;
		internal Func<Vector3> getter;
		internal Action<Vector3> setter;
		internal Vector3 endValue;
		internal Vector3 startValue;
		internal RotateMode rotateMode = RotateMode.FastBeyond360;
		internal bool isRotation;

		internal override bool TargetGone { get { return target == null; } }

		internal override void Startup()
		{
			if (target == null) return;
			startValue = getter();
			if (isRotation && rotateMode == RotateMode.Fast)
			{
				endValue = new Vector3(startValue.x + Mathf.DeltaAngle(startValue.x, endValue.x),
					startValue.y + Mathf.DeltaAngle(startValue.y, endValue.y),
					startValue.z + Mathf.DeltaAngle(startValue.z, endValue.z));
			}
			else if (isRotation && rotateMode != RotateMode.FastBeyond360)
			{
				endValue = startValue + endValue;
			}
		}

		internal override bool AdvanceBody(ref float dt)
		{
			elapsed += dt;
			bool done = elapsed >= duration;
			float t = done ? 1f : elapsed / duration;
			// Default ease of DOTween: OutQuad.
			float e = -t * (t - 2f);
			if (target != null)
			{
				setter(new Vector3(startValue.x + (endValue.x - startValue.x) * e,
					startValue.y + (endValue.y - startValue.y) * e,
					startValue.z + (endValue.z - startValue.z) * e));
			}
			dt = done ? elapsed - duration : 0f;
			return done;
		}
	}

	/// <summary>Tweens played one after another.</summary>
	public class Sequence : Tween
	{
		internal List<Tween> children = new List<Tween>();
		internal int current;

		internal override bool AdvanceBody(ref float dt)
		{
			while (current < children.Count)
			{
				Tween child = children[current];
				if (child.killed || child.Advance(ref dt))
				{
					current++;
					continue;
				}
				return false;
			}
			return true;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Tweener t = new Tweener();
			t.target = target;
			t.duration = duration;
			t.endValue = endValue;
			t.getter = () => target.localScale;
			t.setter = v => target.localScale = v;
			DOTweenComponent.Add(t);
			return t;
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			Tweener t = new Tweener();
			t.target = target;
			t.duration = duration;
			t.endValue = endValue;
			t.rotateMode = mode;
			t.isRotation = true;
			t.getter = () => target.eulerAngles;
			t.setter = v => target.eulerAngles = v;
			DOTweenComponent.Add(t);
			return t;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onStart = action;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		/// <summary>Adds the tween at the end of the sequence; it no longer plays on its own.</summary>
		public static Sequence Append(this Sequence s, Tween t)
		{
			t.nested = true;
			DOTweenComponent.Remove(t);
			s.children.Add(t);
			return s;
		}
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t.killed) return;
			if (complete && !t.completed) t.CompleteNow();
			t.killed = true;
			DOTweenComponent.Remove(t);
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			t.playing = false;
			return t;
		}

		public static T Play<T>(this T t) where T : Tween
		{
			t.playing = true;
			return t;
		}
	}
}

namespace DG.Tweening.Core
{
	/// <summary>The hidden runner: one kept GameObject whose Update advances every playing tween on Time.deltaTime.</summary>
	public class DOTweenComponent : MonoBehaviour, IStandInBusy
	{
		static DOTweenComponent instance;
		static readonly List<Tween> active = new List<Tween>();

		internal static void Add(Tween t)
		{
			if (instance == null)
			{
				active.Clear();
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				instance = go.AddComponent<DOTweenComponent>();
			}
			active.Add(t);
		}

		internal static void Remove(Tween t)
		{
			active.Remove(t);
		}

		public bool IsBusy
		{
			get
			{
				foreach (Tween t in active)
				{
					if (t.playing && !t.killed) return true;
				}
				return false;
			}
		}

		void Update()
		{
			Tween[] now = active.ToArray();
			foreach (Tween t in now)
			{
				if (t.killed || !t.playing) continue;
				if (t.TargetGone)
				{
					t.killed = true;
					active.Remove(t);
					continue;
				}
				float dt = Time.deltaTime;
				if (t.Advance(ref dt))
				{
					t.killed = true;
					active.Remove(t);
				}
			}
		}

		void OnDestroy()
		{
			if (instance == this)
			{
				active.Clear();
				instance = null;
			}
		}
	}
}
