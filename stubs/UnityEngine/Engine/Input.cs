// Stands in for the engine (Unity): Input — mouse, keys, touches, gyro and acceleration, read from state that a test (or host) sets.
// A press or release set between frames shows as GetXDown/GetXUp during the first frame that asks for it, as the engine shows it for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Return = 13, Escape = 27, Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57, KeypadEnter = 271, F9 = 290 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public sealed class Gyroscope
	{
		public bool enabled { get; set; }
		public Quaternion attitude { get; set; } = Quaternion.identity;
		public Vector3 rotationRate { get; set; }
		public Vector3 rotationRateUnbiased { get; set; }
	}

	public static class Input
	{
		// One press/release edge: true in the first frame that reads it.
		sealed class Edge
		{
			bool m_Pending;
			int m_Frame = -1;
			public void Raise() { m_Pending = true; m_Frame = -1; }
			public bool Read()
			{
				if (m_Pending) { m_Pending = false; m_Frame = Time.frameCount; }
				return m_Frame >= 0 && m_Frame == Time.frameCount;
			}
		}

		sealed class Button
		{
			public bool held;
			public readonly Edge down = new Edge(), up = new Edge();
			public void Set(bool pressed)
			{
				if (pressed == held) return;
				held = pressed;
				if (pressed) down.Raise(); else up.Raise();
			}
		}

		static readonly Dictionary<int, Button> s_Mouse = new Dictionary<int, Button>();
		static readonly Dictionary<KeyCode, Button> s_Keys = new Dictionary<KeyCode, Button>();
		static Touch[] s_Touches = new Touch[0];

		static Button Get<T>(Dictionary<T, Button> map, T key)
		{
			Button b;
			if (!map.TryGetValue(key, out b)) { b = new Button(); map[key] = b; }
			return b;
		}

		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 acceleration { get; set; }
		public static Gyroscope gyro { get; } = new Gyroscope();

		public static bool GetMouseButton(int button) { return Get(s_Mouse, button).held; }
		public static bool GetMouseButtonDown(int button) { return Get(s_Mouse, button).down.Read(); }
		public static bool GetMouseButtonUp(int button) { return Get(s_Mouse, button).up.Read(); }
		public static bool GetKey(KeyCode key) { return Get(s_Keys, key).held; }
		public static bool GetKeyDown(KeyCode key) { return Get(s_Keys, key).down.Read(); }
		public static bool GetKeyUp(KeyCode key) { return Get(s_Keys, key).up.Read(); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

		// The engine's key names ("0".."9", "escape", "f9"); an unknown name throws, as in the engine.
		static KeyCode KeyFromName(string name)
		{
			string n = (name ?? "").ToLowerInvariant();
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
			if (n == "escape") return KeyCode.Escape;
			if (n == "f9") return KeyCode.F9;
			throw new System.ArgumentException("Input Key named: " + name + " is unknown");
		}

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }

		// For tests and the host: press or release a mouse button or key, set the touches.
		public static void SetMouseButton(int button, bool pressed) { Get(s_Mouse, button).Set(pressed); }
		public static void SetKey(KeyCode key, bool pressed) { Get(s_Keys, key).Set(pressed); }
		public static void SetTouches(params Touch[] touches) { s_Touches = touches != null ? (Touch[])touches.Clone() : new Touch[0]; }

		// Back to no input at all.
		public static void Reset()
		{
			s_Mouse.Clear(); s_Keys.Clear(); s_Touches = new Touch[0];
			mousePosition = Vector3.zero; acceleration = Vector3.zero;
			gyro.enabled = false; gyro.attitude = Quaternion.identity; gyro.rotationRate = Vector3.zero; gyro.rotationRateUnbiased = Vector3.zero;
		}
	}
}
