// Stand-in for Unity's Input (touches, mouse buttons, keys), fed by the host; per-frame flags clear at the end of each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch[] current = new Touch[0];
		static readonly HashSet<int> keys = new HashSet<int>(), down = new HashSet<int>(), up = new HashSet<int>();
		const int Mouse = 1000;
		public static Touch[] touches => (Touch[])current.Clone();
		public static int touchCount => current.Length;
		public static bool GetMouseButtonDown(int button) => down.Contains(Mouse + button);
		public static bool GetMouseButtonUp(int button) => up.Contains(Mouse + button);
		public static bool GetKeyDown(KeyCode key) => down.Contains((int)key);

		// Host side: touches last for the frame they are set in; a pressed key is held until released.
		public static void SetTouches(params Touch[] t) { current = t; }
		public static void PressKey(KeyCode key) => Press((int)key);
		public static void ReleaseKey(KeyCode key) => Release((int)key);
		static void Press(int k) { if (keys.Add(k)) down.Add(k); }
		static void Release(int k) { if (keys.Remove(k)) up.Add(k); }
		internal static void NextFrame() { down.Clear(); up.Clear(); current = new Touch[0]; }
	}
}
