// Stand-in for NGUI, the UI library: event delegates, the list type and the static helpers
// (NGUITools, NGUIText, NGUIMath). A plain headless replacement, not NGUI itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A callback for NGUI events: either a C# delegate or a method name on a target behaviour.</summary>
public class EventDelegate
{
	public delegate void Callback();

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCallback;
	public bool oneShot = false;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mCallback = null; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; mCallback = null; } }

	public bool isValid
	{
		get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
	}

	void Set(Callback call)
	{
		mCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = call != null ? call.Method.Name : null;
	}

	void Set(MonoBehaviour target, string methodName)
	{
		mCallback = null;
		mTarget = target;
		mMethodName = methodName;
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		MethodInfo mi = FindMethod(mTarget.GetType(), mMethodName);
		if (mi == null) return false;
		mi.Invoke(mTarget, null);
		return true;
	}

	static MethodInfo FindMethod(Type t, string name)
	{
		for (; t != null; t = t.BaseType)
		{
			// Only methods taking no parameters are found, so a target method that takes arguments
			// is never called; NGUI's EventDelegate can also pass parameters to the method it
			// calls.
			MethodInfo mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (mi != null) return mi;
		}
		return null;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		Callback cb = obj as Callback;
		if (cb != null)
		{
			if (mCallback != null) return mCallback.Equals(cb);
			return mTarget == cb.Target as MonoBehaviour && mMethodName == cb.Method.Name;
		}
		EventDelegate del = obj as EventDelegate;
		if (del != null)
		{
			if (mCallback != null || del.mCallback != null) return Equals(mCallback, del.mCallback);
			return mTarget == del.mTarget && mMethodName == del.mMethodName;
		}
		return false;
	}

	public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del == null)
			{
				list.RemoveAt(i);
				continue;
			}
			del.Execute();
			if (i >= list.Count) break;
			if (list[i] != del) continue;
			if (del.oneShot)
			{
				list.RemoveAt(i);
				continue;
			}
			++i;
		}
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		if (callback != null) list.Add(new EventDelegate(callback));
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		if (del != null) list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(ev)) return;
		EventDelegate copy = new EventDelegate();
		copy.mTarget = ev.mTarget;
		copy.mMethodName = ev.mMethodName;
		copy.mCallback = ev.mCallback;
		copy.oneShot = oneShot;
		list.Add(copy);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Equals(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}

/// <summary>A growable list exposing its buffer and size, as NGUI's geometry and layout code uses.</summary>
public class BetterList<T> : IEnumerable<T>
{
	public T[] buffer;
	public int size = 0;

	public delegate int CompareFunc(T left, T right);

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

	public void Add(T item)
	{
		if (buffer == null) buffer = new T[8];
		else if (size == buffer.Length) Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}

	public void Clear() { size = 0; }

	public T[] ToArray()
	{
		T[] arr = new T[size];
		if (size > 0) Array.Copy(buffer, arr, size);
		return arr;
	}

	public void Sort(CompareFunc comparer)
	{
		if (size < 2) return;
		// A stable insertion sort keeps equal items in their order.
		for (int i = 1; i < size; ++i)
		{
			T item = buffer[i];
			int j = i - 1;
			while (j >= 0 && comparer(buffer[j], item) > 0)
			{
				buffer[j + 1] = buffer[j];
				--j;
			}
			buffer[j + 1] = item;
		}
	}
}

/// <summary>NGUI's general helpers: adding children, activating objects, finding components.</summary>
public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	public static GameObject AddChild(GameObject parent, UnityEngine.Object prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static T[] FindActive<T>() where T : Component
	{
		List<T> list = new List<T>();
		foreach (T comp in UnityEngine.Object.FindObjectsOfType(typeof(T)))
		{
			Behaviour b = comp as Behaviour;
			if (b != null && !b.enabled) continue;
			if (comp.gameObject.activeInHierarchy) list.Add(comp);
		}
		return list.ToArray();
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		return FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			// GetComponents looks without creating anything on stand-in objects.
			T[] comps = t.GetComponents<T>();
			if (comps.Length > 0) return comps[0];
		}
		return null;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) t.GetChild(i).gameObject.SetActive(state);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}
}

/// <summary>Text layout settings and a plain printed-size estimate (no font rendering).</summary>
public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}

	public static int fontSize = 16;
	public static float spacingX = 0f;
	public static float spacingY = 0f;
	public static int rectWidth = 1000000;
	public static int rectHeight = 1000000;
	public static int maxLines = 0;
	public static Alignment alignment = Alignment.Left;

	/// <summary>Width of one character: full width for wide (CJK) characters, half for the rest.</summary>
	static float GetGlyphWidth(char ch)
	{
		return ch < 0x2000 ? fontSize * 0.5f : fontSize;
	}

	/// <summary>The size the text takes with the current settings, wrapping at rectWidth.</summary>
	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		string plain = StripSymbols(text);
		float maxWidth = 0f;
		int lines = 0;
		foreach (string line in plain.Split('\n'))
		{
			float x = 0f;
			lines++;
			foreach (char ch in line)
			{
				float w = GetGlyphWidth(ch) + spacingX;
				if (x > 0f && x + w > rectWidth)
				{
					if (x > maxWidth) maxWidth = x;
					x = 0f;
					lines++;
				}
				x += w;
			}
			if (x > maxWidth) maxWidth = x;
		}
		if (maxLines > 0 && lines > maxLines) lines = maxLines;
		// Example with fontSize 16, spacingX 0 and spacingY 2: "ab\ncd" gives two lines each 16
		// wide, so the result is (16, 2×16+1×2 = 34); NGUI itself measures with the font's own
		// glyph widths.
		return new Vector2(maxWidth, lines * fontSize + (lines - 1) * spacingY);
	}

	/// <summary>Removes NGUI's inline [RRGGBB], [-], [b]... markup, which takes no space.</summary>
	internal static string StripSymbols(string text)
	{
		if (text == null || text.IndexOf('[') < 0) return text;
		System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length);
		for (int i = 0; i < text.Length; ++i)
		{
			if (text[i] == '[')
			{
				int end = text.IndexOf(']', i);
				if (end > i && end - i <= 9 && IsSymbol(text.Substring(i + 1, end - i - 1)))
				{
					i = end;
					continue;
				}
			}
			sb.Append(text[i]);
		}
		return sb.ToString();
	}

	static bool IsSymbol(string s)
	{
		switch (s)
		{
			// An opening [url=...] tag is not in this list, so it stays in the text and counts
			// toward the width, while NGUI strips it as well as [/url].
			case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
			case "sub": case "/sub": case "sup": case "/sup": case "c": case "/c": case "/url":
				return true;
		}
		if (s.Length != 6 && s.Length != 8) return false;
		foreach (char ch in s)
			if (!Uri.IsHexDigit(ch)) return false;
		return true;
	}
}

/// <summary>NGUI's math helpers used by the game.</summary>
public static class NGUIMath
{
	/// <summary>A packed 0xRRGGBBAA value as a colour.</summary>
	public static Color HexToColor(uint val)
	{
		float r = ((val >> 24) & 0xFF) / 255f;
		float g = ((val >> 16) & 0xFF) / 255f;
		float b = ((val >> 8) & 0xFF) / 255f;
		float a = (val & 0xFF) / 255f;
		return new Color(r, g, b, a);
	}

	/// <summary>The bounds of every widget under the transform, in the transform's local space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
		bool found = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			if (!w.enabled) continue;
			Vector3[] corners = w.worldCorners;
			for (int j = 0; j < 4; ++j)
			{
				Vector3 v = trans.InverseTransformPoint(corners[j]);
				if (!found)
				{
					min = v;
					max = v;
					found = true;
				}
				else
				{
					min = Vector3.Min(min, v);
					max = Vector3.Max(max, v);
				}
			}
		}
		if (!found) return new Bounds(Vector3.zero, Vector3.zero);
		Bounds b = new Bounds(min, Vector3.zero);
		b.Encapsulate(max);
		return b;
	}
}
