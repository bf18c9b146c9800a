// Stand-in for Unity's serialization: Instantiate's hierarchy clone with reference remapping, and blank filling of prefabs and scene objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Prefabs
	{
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Type[] stops = { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };
		static bool Engine(Type t) => t.Assembly == typeof(Object).Assembly;

		internal static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		static bool Copyable(Type t, bool engine)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType(), engine);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0], engine);
			if (t.Assembly == typeof(object).Assembly || t.IsInterface || t.IsAbstract) return false;
			return engine || t.IsDefined(typeof(SerializableAttribute), false);
		}

		// Serialized fields: public or [SerializeField] in game code, every field in the engine's own types.
		static FieldInfo[] Fields(Type type)
		{
			if (fields.TryGetValue(type, out FieldInfo[] r)) return r;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && !stops.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (Engine(t) || f.IsPublic || f.IsDefined(typeof(SerializeField)))
						&& Copyable(f.FieldType, Engine(t))) list.Add(f);
			return fields[type] = list.ToArray();
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			// Each plain object is copied once through the map, so shared references and cycles
			// stay shared in the clone; Unity serializes plain classes inline, giving each field
			// its own copy.
			if (map.TryGetValue(v, out object m) || v is Object) return m ?? v;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				map[v] = r;
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map), i);
				return r;
			}
			if (v is IList l)
			{
				var r = (IList)New(v.GetType());
				map[v] = r;
				foreach (object e in l) r.Add(Copy(e, map));
				return r;
			}
			object o = New(v.GetType());
			map[v] = o;
			CopyFields(v, o, map);
			return o;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
		}

		internal static Object Clone(Object original, (Vector3 pos, Quaternion rot)? at)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object asset = (Object)New(original.GetType());
				CopyFields(original, asset, map);
				asset._name = original._name + "(Clone)";
				return asset;
			}
			GameObject root = Build(src.transform, null, map);
			foreach (var kv in map.ToList())
			{
				if (kv.Key is GameObject) continue;
				CopyFields(kv.Key, kv.Value, map);
				if (kv.Key is Behaviour b) ((Behaviour)kv.Value)._enabled = b._enabled;
			}
			root._name = src._name + "(Clone)";
			if (at != null)
			{
				root.transform.position = at.Value.pos;
				root.transform.rotation = at.Value.rot;
			}
			Enter(root);
			return (Object)map[original];
		}

		static GameObject Build(Transform s, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(s.gameObject._name, false) { _active = s.gameObject._active };
			map[s.gameObject] = go;
			map[s] = go.transform;
			if (parent != null)
			{
				go.transform._parent = parent;
				parent.children.Add(go.transform);
			}
			foreach (Component c in s.gameObject.comps)
				if (!(c is Transform) && !c.destroyed)
				{
					var d = (Component)New(c.GetType());
					d.gameObject = go;
					go.comps.Add(d);
					map[c] = d;
				}
			foreach (Transform ch in s.children)
				if (!ch.gameObject.destroyed) Build(ch, go.transform, map);
			return go;
		}

		// Brings an object built outside the scene into it: a root (unless parented), live, awake if active.
		internal static void Enter(GameObject root)
		{
			var all = UnityHost.Descendants(root.transform).ToList();
			if (root.transform._parent == null) UnityHost.roots.Add(root);
			foreach (GameObject g in all)
			{
				g.inScene = true;
				UnityHost.live.AddRange(g.comps.Where(c => !(c is Transform)));
			}
			foreach (GameObject g in all)
				foreach (Component c in g.comps.ToArray())
					if (!c.destroyed && g.Live) Lifecycle.Wake(c);
		}

		internal static Component Fill(Component c)
		{
			FillFields(c, c.gameObject, new[] { c.GetType() });
			return c;
		}

		// chain: the types being filled above this one; a type met again, or below depth 3, is created but left unfilled
		static bool Deeper(Type[] chain, Type t) => chain.Length < 3 && !chain.Contains(t);

		static void FillFields(object o, GameObject owner, Type[] chain)
		{
			foreach (FieldInfo f in Fields(o.GetType()))
			{
				Type t = f.FieldType;
				if (Engine(f.DeclaringType) || f.GetValue(o) != null || t.IsValueType) continue;
				object v;
				if (t == typeof(string)) v = "";
				else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
				else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
				{
					if (t.IsAbstract) continue;
					// Unity leaves an unassigned GameObject or component field of a prefab or
					// scene object null; here it gets a new child object named after the field.
					var go = new GameObject(f.Name, false);
					go.transform._parent = owner.transform;
					owner.transform.children.Add(go.transform);
					v = t == typeof(GameObject) ? go : (object)go.AddComponent(t);
					if (v is Component c && !(c is Transform) && Deeper(chain, t)) FillFields(c, go, chain.Append(t).ToArray());
				}
				else
				{
					if (t.IsAbstract) continue;
					v = New(t);
					if (v is Object a) a._name = f.Name;
					else if (!(v is IList) && Deeper(chain, t)) FillFields(v, owner, chain.Append(t).ToArray());
				}
				f.SetValue(o, v);
			}
		}
	}
}
