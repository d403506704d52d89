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

	/// <summary>Keys pressed by the host for one frame, a tap (press and release) on a scene object, a held left button, and fingers held on the screen.</summary>
	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		internal static GameObject s_tapped;
		internal static bool s_held;
		internal static Vector3 s_pointer;
		internal static Vector2[] s_touches = new Vector2[0];

		/// <summary>Presses and releases the left button on that object (its colliders are hit) during the next frame.</summary>
		public static void Tap(GameObject target) { s_tapped = target; }

		/// <summary>Holds the left button down at a screen point (a drag moves it frame by frame); Release lets it go.</summary>
		public static void Hold(Vector3 point) { s_held = true; s_pointer = point; }
		public static void Release() { s_held = false; }

		/// <summary>Holds fingers on the screen at these points (a pinch moves them frame by frame); none lifts them.</summary>
		public static void HoldFingers(params Vector2[] points) { s_touches = points; }

		/// <summary>Holds the key down during the next frame.</summary>
		public static void PressKey(KeyCode key) { s_keys.Add(key); }

		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && s_held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_tapped != null; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_tapped != null; }
		public static float GetAxis(string axisName) { return 0f; }
		public static Vector3 mousePosition { get { return s_pointer; } }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(s_touches, p => new Touch { position = p })); } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}
}
