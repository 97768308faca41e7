// Stand-in for UnityEngine input (Input, Touch, TouchPhase, Gyroscope): the headless host has no pointer, keys or sensors, so nothing is pressed but the key the host releases (EngineHost.KeyUp) and the finger it drags (EngineHost.Touches).
using System;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public class Gyroscope
	{
		public bool enabled;
		public Quaternion attitude { get { return Quaternion.identity; } }
	}

	public static class Input
	{
		static readonly Gyroscope s_gyro = new Gyroscope();
		static readonly Touch[] s_none = new Touch[0];

		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch[] touches { get { return EngineHost.Touches ?? s_none; } }
		public static Touch GetTouch(int index)
		{
			if (index >= touchCount) throw new ArgumentOutOfRangeException("index", "no touch " + index);
			return touches[index];
		}
		public static bool anyKey { get { return false; } }
		public static bool GetKeyUp(string name) { return name == EngineHost.KeyUp; }
		public static bool GetButtonDown(string name) { return false; }
		public static float GetAxis(string name) { return 0f; }
		public static Gyroscope gyro { get { return s_gyro; } }
	}
}
