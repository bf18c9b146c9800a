// Stand-in for Unity's immediate-mode GUI and GUILayout: draws nothing, lists what the last OnGUI pass showed; a button clicked by the host returns true once.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUILayoutOption { }

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		// set by UnityHost.ClickGUI; taken over by BeginFrame, which the host calls before each frame's OnGUI pass
		public static string pendingClick;
		static string click;
		public static readonly List<string> shown = new List<string>();
		public static void BeginFrame()
		{
			click = pendingClick;
			pendingClick = null;
			shown.Clear();
		}
		public static void Label(Rect position, string text) { shown.Add(text); }
		public static bool Button(Rect position, string text)
		{
			shown.Add("[" + text + "]");
			if (click == null || click != text) return false;
			click = null;
			return true;
		}
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			shown.Add(text);
			func(id);
			return clientRect;
		}
		public static void DragWindow() { }
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.shown.Add(text); }
	}
}
