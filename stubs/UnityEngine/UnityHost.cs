// Stand-in for the Unity player loop: the host API the console player and tests drive (frames, scenes, input), and the scene's bookkeeping.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class UnityHost
	{
		public static Func<string, bool> SceneBuilder;
		// Called once when a blank prefab is made for a path: the host's prefab table sets what a job needs.
		public static Action<string, Component> PrefabBuilder;
		public static bool QuitRequested;
		public static bool EditMode;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Component> live = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static bool inEndOfFrame;

		public static void LoadFirstScene(string name) => SceneManager.Build(name);

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		public static void RunSeconds(float s) => RunFrames((int)Math.Round(s * 60));

		static bool Runs(Component c) => !c.destroyed && c.started && c.gameObject.Live && Lifecycle.Enabled(c);

		static void Send(string message)
		{
			foreach (Component c in live.ToArray())
				if (Runs(c)) Lifecycle.Call(c, message);
		}

		public static void Frame()
		{
			Time.Advance();
			Input.NextFrame();
			Component[] all = live.ToArray();
			foreach (Component c in all)
				if (!c.started && !c.destroyed && c.gameObject.Live && Lifecycle.Enabled(c))
				{
					c.started = true;
					Lifecycle.Call(c, "Start");
				}
			foreach (Component c in all)
				if (Runs(c)) Lifecycle.Call(c, "Update");
			Coroutine.Resume(false);
			foreach (Invocation i in invokes.ToArray())
				if (invokes.Contains(i) && i.due <= Time.time + 1e-4f)
				{
					if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
					if (!Lifecycle.Call(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				}
			Send("LateUpdate");
			GUI.BeginFrame();
			Send("OnGUI");
			inEndOfFrame = true;
			Coroutine.Resume(true);
			inEndOfFrame = false;
			foreach (var d in destroyQueue.ToArray())
				if (d.at <= Time.time + 1e-4f)
				{
					destroyQueue.Remove(d);
					DestroyNow(d.obj);
				}
			SceneManager.EndOfFrame();
		}

		internal static IEnumerable<GameObject> Descendants(Transform t, bool activeOnly = false)
		{
			yield return t.gameObject;
			foreach (Transform c in t.children.ToArray())
				if (!activeOnly || c.gameObject._active)
					foreach (GameObject g in Descendants(c, activeOnly)) yield return g;
		}

		internal static IEnumerable<GameObject> AllObjects() => roots.ToArray().SelectMany(r => Descendants(r.transform));

		static void Kill(Component c)
		{
			if (c.destroyed) return;
			Lifecycle.Sleep(c);
			if (c.awoken) Lifecycle.Call(c, "OnDestroy");
			c.destroyed = true;
			live.Remove(c);
			Coroutine.Stop(c as MonoBehaviour, x => true);
			invokes.RemoveAll(i => i.owner == (object)c);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Component c in go.comps.ToArray()) Kill(c);
				foreach (Transform ch in go.transform.children.ToArray()) DestroyNow(ch.gameObject);
				go.transform.Siblings.Remove(go.transform._parent != null ? go.transform : (object)go);
				go.destroyed = true;
			}
			else if (o is Component c)
			{
				// A Transform is skipped silently here; Unity also refuses to destroy one but logs
				// an error telling to destroy the GameObject instead.
				if (c is Transform) return;
				Kill(c);
				c.gameObject.comps.Remove(c);
			}
			else o.destroyed = true;
		}

		public static T CreateSceneObject<T>(string name, Transform parent = null) where T : Component
		{
			var go = new GameObject(name, false);
			var c = (T)Prefabs.Fill(go.AddComponent(typeof(T)));
			if (parent != null) go.transform.SetParent(parent, false);
			Prefabs.Enter(go);
			return c;
		}

		public static GameObject[] RootObjects() => roots.ToArray();

		public static void KeyDown(KeyCode k) => Input.nextKeys.Add(k);
		public static void SetFinger(bool down) => Input.nextDown = down;
		public static void SendMouse(GameObject go, string message) => Lifecycle.Message(new[] { go }, message, null, SendMessageOptions.DontRequireReceiver);
		public static void ClickGUI(string label) => GUI.pendingClick = label;
		public static IEnumerable<KeyValuePair<string, string>> Prefs() => PlayerPrefs.All.ToList();

		public static void Reset()
		{
			foreach (GameObject go in roots.ToArray()) DestroyNow(go);
			roots.Clear();
			live.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			Resources.cache.Clear();
			SceneManager.active = "";
			SceneManager.pending = null;
			Time.now = Time.real = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Input.keys.Clear();
			Input.nextKeys.Clear();
			Input.down = Input.wasDown = Input.nextDown = false;
			EngineLeaf.Reset();
			QuitRequested = EditMode = false;
			Application.targetFrameRate = -1;
			PlayerPrefs.Load();
		}
	}
}
