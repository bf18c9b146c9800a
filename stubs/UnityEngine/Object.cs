// Stand-in for Unity's UnityEngine.Object: names, Unity null semantics, Destroy, Instantiate, Find, DontDestroyOnLoad.
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal string _name = "";
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject._name : _name; }
			set { if (this is Component c) c.gameObject._name = value; else _name = value; }
		}

		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();

		static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (obj) UnityHost.destroyQueue.Add((obj, Time.time + t));
		}

		/// <summary>
		/// Marks the object's root, so a child keeps its whole hierarchy; Unity accepts only root
		/// GameObjects here and warns for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) => Prefabs.Clone(original, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Prefabs.Clone(original, (position, rotation));
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => UnityHost.live.OfType<T>().Where(c => ((Component)(object)c).gameObject.Live).ToArray();
	}
}
