// Stand-in for Unity's Component, Behaviour and MonoBehaviour, and the by-name message calls behind them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		internal bool awoken, started, enabledSent;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
		public void SendMessageUpwards(string methodName, object value) => gameObject.SendMessageUpwards(methodName, value);
		public void BroadcastMessage(string methodName, object parameter) => gameObject.BroadcastMessage(methodName, parameter);
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (!awoken || !gameObject.Live) return;
				if (value) Lifecycle.Wake(this); else Lifecycle.Sleep(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Lifecycle.Find(GetType(), methodName, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Coroutine.Start(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
		}
		public void StopCoroutine(IEnumerator routine) => Coroutine.Stop(this, c => c.root == routine);
		public void StopCoroutine(Coroutine routine) => Coroutine.Stop(this, c => c == routine);
		public void StopCoroutine(string methodName) => Coroutine.Stop(this, c => c.method == methodName);
		public void StopAllCoroutines() => Coroutine.Stop(this, c => true);

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			UnityHost.invokes.Add(new Invocation { owner = this, method = methodName, due = Time.time + Math.Max(time, 0f), rate = repeatRate });
		}
		public void CancelInvoke() => UnityHost.invokes.RemoveAll(i => i.owner == (object)this);
		public void CancelInvoke(string methodName) => UnityHost.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
		public bool IsInvoking() => UnityHost.invokes.Any(i => i.owner == (object)this);
		public bool IsInvoking(string methodName) => UnityHost.invokes.Any(i => i.owner == (object)this && i.method == methodName);

		public static void print(object message) => Debug.Log(message);
	}

	class Invocation
	{
		internal MonoBehaviour owner;
		internal string method;
		internal float due, rate;
	}

	static class Lifecycle
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, bool withArg)
		{
			if (cache.TryGetValue((type, name, withArg), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1)
					.OrderBy(x => x.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
			return cache[(type, name, withArg)] = m;
		}

		internal static bool Call(Component c, string name, object arg = null)
		{
			MethodInfo m = Find(c.GetType(), name, arg != null);
			if (m == null) return false;
			try
			{
				object[] args = null;
				if (m.GetParameters().Length == 1)
				{
					Type p = m.GetParameters()[0].ParameterType;
					// With no value sent, a one-parameter receiver is still called here, with null
					// or the type's default; Unity instead logs that the function requires a
					// parameter and does not call it.
					args = new[] { arg == null && p.IsValueType ? Activator.CreateInstance(p) : arg };
				}
				if (m.Invoke(c, args) is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (Exception e)
			{
				Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
			}
			return true;
		}

		internal static bool Enabled(Component c) => !(c is Behaviour b) || b._enabled;

		internal static void Wake(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
			}
			if (c.destroyed || !c.gameObject.Live || !Enabled(c) || c.enabledSent) return;
			c.enabledSent = true;
			Call(c, "OnEnable");
		}

		internal static void Sleep(Component c)
		{
			if (!c.enabledSent) return;
			c.enabledSent = false;
			Call(c, "OnDisable");
		}

		internal static void Activation(GameObject go, bool on)
		{
			foreach (GameObject g in UnityHost.Descendants(go.transform, true).ToList())
				foreach (Component c in g.comps.ToArray())
				{
					if (c.destroyed) continue;
					if (on) Wake(c);
					else
					{
						Sleep(c);
						Coroutine.Stop(c as MonoBehaviour, x => true);
					}
				}
		}

		internal static void Message(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject go in targets)
				if (go.Live)
					foreach (Component c in go.comps.ToArray())
						if (!c.destroyed) any |= Call(c, name, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
