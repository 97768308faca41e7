// Stands in for iTween: a tween component added to the target GameObject, advancing on Time.deltaTime and calling its named callbacks with SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour, IStandInBusy
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
		punch
	}

	public enum LoopType { none, loop, pingPong }

	/// <summary>
	/// Only these tweens exist in this stub; iTween also has others, such as ColorTo, FadeTo and
	/// PunchPosition.
	/// </summary>
	enum Kind { Value, MoveTo, MoveBy, MoveAdd, ScaleTo, RotateTo, Shake }

	static readonly List<iTween> running = new List<iTween>();
	/// <summary>
	/// Shake offsets come from a generator with a fixed seed, so runs repeat alike, where iTween
	/// draws them from Unity's Random.
	/// </summary>
	static readonly System.Random shakeRandom = new System.Random(1);

	Kind kind;
	Hashtable args;
	string tweenName;
	float time = 1f;
	float delay;
	EaseType easeType = EaseType.easeOutExpo;
	LoopType loopType = LoopType.none;
	bool isLocal;
	bool started;
	bool stopped;
	bool reverse;
	float percentage;
	object fromValue;
	object toValue;
	Vector3 shakeAmount;

	public bool IsBusy { get { return !stopped && loopType == LoopType.none; } }

	// ---- starting ----

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		// An odd last argument is dropped here without a word, where iTween logs an error and
		// returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			h[args[i]] = args[i + 1];
		}
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveAdd); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleTo); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateTo); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake); }

	static void Launch(GameObject target, Hashtable raw, Kind kind)
	{
		// Keys are read without regard to case ("loopType" and "looptype" alike).
		Hashtable a = new Hashtable();
		foreach (DictionaryEntry e in raw)
		{
			a[e.Key.ToString().ToLowerInvariant()] = e.Value;
		}
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = a;
		t.tweenName = a["name"] as string;
		// Only "time" sets the length here; "speed" and "ignoretimescale" are not read, unlike
		// iTween, which honours both.
		if (a.Contains("time")) t.time = ToFloat(a["time"]);
		if (a.Contains("delay")) t.delay = ToFloat(a["delay"]);
		if (a.Contains("easetype")) t.easeType = ToEnum(a["easetype"], EaseType.easeOutExpo);
		if (a.Contains("looptype")) t.loopType = ToEnum(a["looptype"], LoopType.none);
		if (a.Contains("islocal")) t.isLocal = (bool)a["islocal"];
		running.Add(t);
	}

	static float ToFloat(object o)
	{
		return Convert.ToSingle(o, System.Globalization.CultureInfo.InvariantCulture);
	}

	static T ToEnum<T>(object o, T fallback) where T : struct
	{
		if (o is T) return (T)o;
		T v;
		if (o != null && Enum.TryParse<T>(o.ToString(), true, out v)) return v;
		return fallback;
	}

	// ---- stopping ----

	public static void Stop()
	{
		foreach (iTween t in running.ToArray()) t.Dispose();
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween t in target.GetComponents<iTween>())
		{
			if (t.tweenName == name) t.Dispose();
		}
	}

	void Dispose()
	{
		if (stopped) return;
		stopped = true;
		running.Remove(this);
		Destroy(this);
	}

	void OnDestroy()
	{
		stopped = true;
		running.Remove(this);
	}

	// ---- running ----

	void Update()
	{
		if (stopped) return;
		float dt = Time.deltaTime;
		if (!started)
		{
			if (delay > 0f)
			{
				delay -= dt;
				if (delay > 0f) return;
				dt = -delay;
			}
			started = true;
			TweenStart();
			if (stopped) return;
		}
		percentage += time > 0f ? dt / time : 1f;
		if (percentage < 1f)
		{
			Apply(reverse ? 1f - percentage : percentage);
			return;
		}
		percentage = 1f;
		Apply(reverse ? 0f : 1f);
		if (loopType == LoopType.none)
		{
			Dispose();
		}
		else
		{
			percentage = 0f;
			if (loopType == LoopType.pingPong) reverse = !reverse;
		}
		CallBack("oncomplete");
	}

	void TweenStart()
	{
		CallBack("onstart");
		if (kind != Kind.Value && kind != Kind.Shake)
		{
			// A new move, scale or rotate tween replaces a running one of the same kind on the object.
			foreach (iTween other in GetComponents<iTween>())
			{
				if (other != this && other.started && !other.stopped && other.kind == kind) other.Dispose();
			}
		}
		Transform tr = transform;
		switch (kind)
		{
		case Kind.Value:
			fromValue = args["from"];
			toValue = args["to"];
			if (fromValue is int || fromValue is double || fromValue is long) fromValue = ToFloat(fromValue);
			if (toValue is int || toValue is double || toValue is long) toValue = ToFloat(toValue);
			break;
		case Kind.MoveTo:
		{
			Vector3 from = isLocal ? tr.localPosition : tr.position;
			fromValue = from;
			toValue = Target(from, "position", false);
			break;
		}
		case Kind.MoveBy:
		case Kind.MoveAdd:
		{
			Vector3 from = tr.position;
			Vector3 amount = Target(Vector3.zero, "amount", false);
			fromValue = from;
			toValue = from + (kind == Kind.MoveBy ? tr.rotation * amount : amount);
			break;
		}
		case Kind.ScaleTo:
		{
			Vector3 from = tr.localScale;
			fromValue = from;
			toValue = Target(from, "scale", false);
			break;
		}
		case Kind.RotateTo:
		{
			Vector3 from = isLocal ? tr.localEulerAngles : tr.eulerAngles;
			Vector3 to = Target(from, "rotation", true);
			fromValue = from;
			toValue = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y), from.z + Mathf.DeltaAngle(from.z, to.z));
			break;
		}
		case Kind.Shake:
			fromValue = isLocal ? tr.localPosition : tr.position;
			shakeAmount = Target(Vector3.zero, "amount", false);
			break;
		}
	}

	/// <summary>The end vector: the whole-vector argument (a Vector3 or a Transform), or the start with any of x/y/z replaced.</summary>
	Vector3 Target(Vector3 start, string key, bool angles)
	{
		object whole = args[key];
		if (whole is Vector3) return (Vector3)whole;
		Transform tr = whole as Transform;
		if (tr != null) return angles ? tr.eulerAngles : (key == "scale" ? tr.localScale : tr.position);
		Vector3 v = start;
		if (args.Contains("x")) v.x = ToFloat(args["x"]);
		if (args.Contains("y")) v.y = ToFloat(args["y"]);
		if (args.Contains("z")) v.z = ToFloat(args["z"]);
		return v;
	}

	void Apply(float p)
	{
		Transform tr = transform;
		switch (kind)
		{
		case Kind.Value:
			CallBack("onupdate", ValueAt(p));
			return;
		case Kind.MoveTo:
			if (isLocal) tr.localPosition = Lerp((Vector3)fromValue, (Vector3)toValue, p);
			else tr.position = Lerp((Vector3)fromValue, (Vector3)toValue, p);
			break;
		case Kind.MoveBy:
		case Kind.MoveAdd:
			tr.position = Lerp((Vector3)fromValue, (Vector3)toValue, p);
			break;
		case Kind.ScaleTo:
			tr.localScale = Lerp((Vector3)fromValue, (Vector3)toValue, p);
			break;
		case Kind.RotateTo:
			if (isLocal) tr.localEulerAngles = Lerp((Vector3)fromValue, (Vector3)toValue, p);
			else tr.eulerAngles = Lerp((Vector3)fromValue, (Vector3)toValue, p);
			break;
		case Kind.Shake:
		{
			Vector3 origin = (Vector3)fromValue;
			Vector3 pos = origin;
			if (p < 1f)
			{
				float fade = 1f - p;
				pos = new Vector3(origin.x + Rand() * shakeAmount.x * fade, origin.y + Rand() * shakeAmount.y * fade, origin.z + Rand() * shakeAmount.z * fade);
			}
			if (isLocal) tr.localPosition = pos;
			else tr.position = pos;
			break;
		}
		}
		CallBack("onupdate");
	}

	static float Rand()
	{
		return (float)(shakeRandom.NextDouble() * 2.0 - 1.0);
	}

	Vector3 Lerp(Vector3 a, Vector3 b, float p)
	{
		return new Vector3(Ease(easeType, a.x, b.x, p), Ease(easeType, a.y, b.y, p), Ease(easeType, a.z, b.z, p));
	}

	object ValueAt(float p)
	{
		if (fromValue is float) return Ease(easeType, (float)fromValue, ToFloat(toValue), p);
		if (fromValue is Vector3) return Lerp((Vector3)fromValue, (Vector3)toValue, p);
		if (fromValue is Vector2)
		{
			Vector2 a = (Vector2)fromValue, b = (Vector2)toValue;
			return new Vector2(Ease(easeType, a.x, b.x, p), Ease(easeType, a.y, b.y, p));
		}
		if (fromValue is Color)
		{
			Color a = (Color)fromValue, b = (Color)toValue;
			return new Color(Ease(easeType, a.r, b.r, p), Ease(easeType, a.g, b.g, p), Ease(easeType, a.b, b.b, p), Ease(easeType, a.a, b.a, p));
		}
		// A Rect start value, or any type not matched above, gives null here, though iTween's
		// ValueTo also tweens Rect.
		return null;
	}

	/// <summary>Sends the named callback ("onstart", "onupdate", "oncomplete") to its target, this object by default.</summary>
	void CallBack(string which, object value = null)
	{
		string method = args[which] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = args[which + "target"] as GameObject;
		if (target == null) target = gameObject;
		object param = value ?? args[which + "params"];
		if (param != null) target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	// ---- easing: value goes from start (p = 0) to end (p = 1) ----

	internal static float Ease(EaseType type, float start, float end, float p)
	{
		float d = end - start;
		switch (type)
		{
		case EaseType.linear: return start + d * p;
		case EaseType.easeInQuad: return start + d * p * p;
		case EaseType.easeOutQuad: return start - d * p * (p - 2f);
		case EaseType.easeInOutQuad:
			return p < 0.5f ? start + d * 2f * p * p : start + d * (-1f + (4f - 2f * p) * p);
		case EaseType.easeInCubic: return start + d * p * p * p;
		case EaseType.easeOutCubic: { float q = p - 1f; return start + d * (q * q * q + 1f); }
		case EaseType.easeInOutCubic:
			return p < 0.5f ? start + d * 4f * p * p * p : start + d * (1f + 4f * (p - 1f) * (p - 1f) * (p - 1f));
		case EaseType.easeInQuart: return start + d * p * p * p * p;
		case EaseType.easeOutQuart: { float q = p - 1f; return start - d * (q * q * q * q - 1f); }
		case EaseType.easeInOutQuart:
			return p < 0.5f ? start + d * 8f * p * p * p * p : start + d * (1f - 8f * (p - 1f) * (p - 1f) * (p - 1f) * (p - 1f));
		case EaseType.easeInQuint: return start + d * p * p * p * p * p;
		case EaseType.easeOutQuint: { float q = p - 1f; return start + d * (q * q * q * q * q + 1f); }
		case EaseType.easeInOutQuint:
			return p < 0.5f ? start + d * 16f * p * p * p * p * p : start + d * (1f + 16f * (p - 1f) * (p - 1f) * (p - 1f) * (p - 1f) * (p - 1f));
		case EaseType.easeInSine: return start + d * (1f - Mathf.Cos(p * Mathf.PI / 2f));
		case EaseType.easeOutSine: return start + d * Mathf.Sin(p * Mathf.PI / 2f);
		case EaseType.easeInOutSine: return start + d * 0.5f * (1f - Mathf.Cos(Mathf.PI * p));
		case EaseType.easeInExpo: return p <= 0f ? start : start + d * Mathf.Pow(2f, 10f * (p - 1f));
		case EaseType.easeOutExpo: return p >= 1f ? end : start + d * (1f - Mathf.Pow(2f, -10f * p));
		case EaseType.easeInOutExpo:
			if (p <= 0f) return start;
			if (p >= 1f) return end;
			return p < 0.5f ? start + d * 0.5f * Mathf.Pow(2f, 20f * p - 10f) : start + d * (1f - 0.5f * Mathf.Pow(2f, -20f * p + 10f));
		case EaseType.easeInCirc: return start + d * (1f - Mathf.Sqrt(1f - p * p));
		case EaseType.easeOutCirc: return start + d * Mathf.Sqrt(1f - (p - 1f) * (p - 1f));
		case EaseType.easeInOutCirc:
			return p < 0.5f ? start + d * 0.5f * (1f - Mathf.Sqrt(1f - 4f * p * p)) : start + d * 0.5f * (1f + Mathf.Sqrt(1f - (2f * p - 2f) * (2f * p - 2f)));
		case EaseType.spring:
		{
			float s = (Mathf.Sin(p * Mathf.PI * (0.2f + 2.5f * p * p * p)) * Mathf.Pow(1f - p, 2.2f) + p) * (1f + 1.2f * (1f - p));
			return start + d * s;
		}
		case EaseType.easeInBounce: return start + d * (1f - Bounce(1f - p));
		case EaseType.easeOutBounce: return start + d * Bounce(p);
		case EaseType.easeInOutBounce:
			return p < 0.5f ? start + d * 0.5f * (1f - Bounce(1f - 2f * p)) : start + d * 0.5f * (1f + Bounce(2f * p - 1f));
		case EaseType.easeInBack: { const float s = 1.70158f; return start + d * p * p * ((s + 1f) * p - s); }
		case EaseType.easeOutBack: { const float s = 1.70158f; float q = p - 1f; return start + d * (q * q * ((s + 1f) * q + s) + 1f); }
		case EaseType.easeInOutBack:
		{
			const float s = 1.70158f * 1.525f;
			if (p < 0.5f) { float q = 2f * p; return start + d * 0.5f * (q * q * ((s + 1f) * q - s)); }
			float r = 2f * p - 2f;
			return start + d * 0.5f * (r * r * ((s + 1f) * r + s) + 2f);
		}
		case EaseType.easeInElastic:
			if (p <= 0f || p >= 1f) return start + d * p;
			return start - d * Mathf.Pow(2f, 10f * (p - 1f)) * Mathf.Sin((p - 1.075f) * (2f * Mathf.PI) / 0.3f);
		case EaseType.easeOutElastic:
			if (p <= 0f || p >= 1f) return start + d * p;
			return start + d * (Mathf.Pow(2f, -10f * p) * Mathf.Sin((p - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f);
		case EaseType.easeInOutElastic:
			if (p <= 0f || p >= 1f) return start + d * p;
			if (p < 0.5f) return start - d * 0.5f * Mathf.Pow(2f, 20f * p - 10f) * Mathf.Sin((20f * p - 11.125f) * (2f * Mathf.PI) / 4.5f);
			return start + d * (Mathf.Pow(2f, -20f * p + 10f) * Mathf.Sin((20f * p - 11.125f) * (2f * Mathf.PI) / 4.5f) * 0.5f + 1f);
		case EaseType.punch:
			// A push toward end that swings back and settles at start.
			if (p <= 0f || p >= 1f) return start;
			return start + d * Mathf.Pow(2f, -10f * p) * Mathf.Sin(p * 2f * Mathf.PI / 0.3f);
		}
		return start + d * p;
	}

	static float Bounce(float p)
	{
		if (p < 1f / 2.75f) return 7.5625f * p * p;
		if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
		if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
		p -= 2.625f / 2.75f;
		return 7.5625f * p * p + 0.984375f;
	}
}
