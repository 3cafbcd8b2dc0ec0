// Stand-in for the Unity engine: Transform, the hierarchy of game objects. Positions are plain
// numbers: world position adds the parents' positions, rotation is kept but turns nothing.
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public void SetParent(Transform value) { SetParent(value, true); }
		public void SetParent(Transform value, bool worldPositionStays)
		{
			Vector3 world = position;
			if (_parent != null) _parent.children.Remove(this);
			_parent = value;
			if (value != null)
			{
				value.children.Add(this);
				if (value.gameObject.placeholder) gameObject.placeholder = true;
			}
			if (worldPositionStays) position = world;
		}
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
			set
			{
				if (_parent == null) { localPosition = value; return; }
				Vector3 s = _parent.lossyScale, d = value - _parent.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}
		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }


		/// <summary>Finds a child by name or path ("a/b"). On an object the stand-in built for a scene
		/// or a prefab, a missing child is made blank, as the editor would have wired it.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part && !c.destroyed && !c.gameObject.destroyed) { next = c; break; }
				if (next == null)
				{
					if (!gameObject.placeholder) return null;
					next = Runtime.Placeholder(part, t).transform;
				}
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
	}
}
