// Stand-in for Unity's GameObject: components, activity, hierarchy search and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool _active = true, inScene, keep;
		Transform _transform;

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool scene)
		{
			_name = name;
			// Every object here starts with a RectTransform, while a GameObject created in Unity
			// gets a plain Transform unless a RectTransform is added.
			_transform = new RectTransform { gameObject = this };
			comps.Add(_transform);
			if (scene)
			{
				inScene = true;
				UnityHost.roots.Add(this);
			}
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		public bool activeSelf => _active;
		public bool activeInHierarchy => _active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);
		internal bool Live => inScene && !destroyed && activeInHierarchy;

		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool was = Live;
			_active = value;
			if (was != Live) Lifecycle.Activation(this, !was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return _transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Prefabs.New(type);
			c.gameObject = this;
			comps.Add(c);
			if (inScene)
			{
				UnityHost.live.Add(c);
				if (Live) Lifecycle.Wake(c);
			}
			return c;
		}

		public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
		internal Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T[] GetComponents<T>() => comps.Where(c => !c.destroyed).OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(_transform, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, bool inactive, List<T> list)
		{
			if (!inactive && !t.gameObject.activeInHierarchy) return;
			list.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform c in t.children.ToArray()) Collect(c, inactive, list);
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (GameObject go in UnityHost.AllObjects())
				if (go.activeInHierarchy && Matches(go.transform, parts, parts.Length - 1)) return go;
			return null;
		}
		static bool Matches(Transform t, string[] parts, int i)
		{
			if (i < 0) return true;
			if (parts[i] == "") return i == 0 && t == null;
			if (t == null || t.gameObject._name != parts[i]) return false;
			return i == 0 || Matches(t.parent, parts, i - 1);
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null);
		public void SendMessage(string methodName, object value) => Lifecycle.Message(new[] { this }, methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => Lifecycle.Message(new[] { this }, methodName, null, options);
		public void SendMessageUpwards(string methodName, object value)
		{
			var list = new List<GameObject>();
			for (Transform t = _transform; t != null; t = t.parent) list.Add(t.gameObject);
			Lifecycle.Message(list, methodName, value, SendMessageOptions.RequireReceiver);
		}
		public void BroadcastMessage(string methodName, object parameter)
		{
			Lifecycle.Message(UnityHost.Descendants(_transform).ToList(), methodName, parameter, SendMessageOptions.RequireReceiver);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
