// Stand-in for Unity's Resources and TextAsset: blank prefabs and placeholder assets named after their path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes => new byte[0];
	}

	public sealed class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		/// <summary>
		/// Any path yields an object here; Unity's Load returns null when nothing is at the path.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			string last = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (!cache.TryGetValue(path, out Object o)) cache[path] = o = new GameObject(last, false);
				GameObject go = (GameObject)o;
				if (!typeof(Component).IsAssignableFrom(type)) return go;
				Component c = go.GetComponent(type);
				if (c == null)
				{
					c = Prefabs.Fill(go.AddComponent(type));
					UnityHost.PrefabBuilder?.Invoke(path, c);
				}
				return c;
			}
			string key = type.FullName + ":" + path;
			if (cache.TryGetValue(key, out Object a)) return a;
			if (!type.IsAbstract) a = (Object)Prefabs.New(type);
			if (a != null) a._name = last;
			return cache[key] = a;
		}

		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
	}
}
