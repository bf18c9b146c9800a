// Stand-in for Unity's UnityEngine.Events: UnityAction and UnityEvent listeners; the persistent ones (set in the
// editor through UnityEditor.Events.UnityEventTools) are serialized with the event, so a clone calls its own target.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// A persistent listener: the target's method with no argument or with a fixed int.
	public class PersistentCall
	{
		public Object target;
		public string method;
		public bool int_argument;
		public int argument;
	}

	public abstract class UnityEventBase
	{
		internal List<PersistentCall> persistent = new List<PersistentCall>();

		protected void InvokePersistent()
		{
			foreach (PersistentCall p in persistent.ToArray())
			{
				// Unlike Unity, which skips a persistent listener whose target is null or
				// destroyed, this stub invokes every entry, and a name with no public match
				// throws.
				p.target.GetType().GetMethods().First(m => m.Name == p.method && m.GetParameters().Length == (p.int_argument ? 1 : 0))
					.Invoke(p.target, p.int_argument ? new object[] { p.argument } : null);
			}
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { InvokePersistent(); foreach (UnityAction c in calls.ToArray()) c(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke(T0 arg0) { InvokePersistent(); foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
	}
}

namespace UnityEditor.Events
{
	using UnityEngine.Events;

	public static class UnityEventTools
	{
		public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call)
		{
			unityEvent.persistent.Add(new PersistentCall { target = (UnityEngine.Object)call.Target, method = call.Method.Name });
		}

		public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument)
		{
			unityEvent.persistent.Add(new PersistentCall { target = (UnityEngine.Object)call.Target, method = call.Method.Name, int_argument = true, argument = argument });
		}
	}
}
