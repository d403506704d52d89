// Stands in for the Unity engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	/// <summary>Keys pressed by the host for one frame; no mouse or touches on this device.</summary>
	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();

		/// <summary>Holds the key down during the next frame.</summary>
		public static void PressKey(KeyCode key) { s_keys.Add(key); }

		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}
}
