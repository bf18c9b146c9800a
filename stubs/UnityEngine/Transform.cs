// Stand-in for Unity's Transform and RectTransform (every object's transform is a RectTransform here).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		[System.NonSerialized] internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform() { }

		static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition); }
			set { localPosition = _parent == null ? value : Div(Inverse(_parent.rotation) * (value - _parent.position), _parent.lossyScale); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public Transform root => _parent == null ? this : _parent.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
				if ((t = t?.children.FirstOrDefault(c => c.gameObject._name == part)) == null) return null;
			return t;
		}

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.Live;
			Siblings.Remove(Me);
			_parent = p;
			Siblings.Add(Me);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScale = p == null ? scale : Div(scale, p.lossyScale);
			}
			if (was != gameObject.Live) Lifecycle.Activation(gameObject, !was);
		}

		internal IList Siblings
		{
			get
			{
				if (_parent != null) return _parent.children;
				return gameObject.inScene && !gameObject.destroyed ? (IList)UnityHost.roots : new List<GameObject>();
			}
		}
		object Me => _parent != null ? this : (object)gameObject;
		public void SetSiblingIndex(int index)
		{
			IList s = Siblings;
			s.Remove(Me);
			s.Insert(Mathf.Clamp(index, 0, s.Count), Me);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
		{
			var v = new Vector3(x, y, z);
			position += relativeTo == Space.Self ? rotation * v : v;
		}
		public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

		internal RectTransform() { }

		/// <summary>
		/// Here anchoredPosition is just the x and y of localPosition, with anchors, pivot and
		/// sizeDelta ignored; in Unity it is measured from the anchor reference point, so it
		/// matches localPosition only when that point lies at the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
	}
}
