// Stand-in for Unity's Input: keys and finger/mouse button 0 as the host set them for the current frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Escape = 27, Space = 32, C = 99, E = 101, L = 108, R = 114, S = 115, T = 116, Z = 122,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306
	}

	public sealed class Input
	{
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
		internal static bool down, wasDown, nextDown;

		internal static void NextFrame()
		{
			keys = nextKeys;
			nextKeys = new HashSet<KeyCode>();
			wasDown = down;
			down = nextDown;
		}

		public static bool GetKey(KeyCode key) => keys.Contains(key);
		/// <summary>
		/// Same as GetKey here; Unity's GetKeyDown holds only in the frame the key went down.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetMouseButtonDown(int button) => button == 0 && down && !wasDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && !down && wasDown;
		public static int touchCount => down || wasDown ? 1 : 0;
	}
}
