// Stand-in for the Unity engine (UnityEngine): Transform, a real parent/child tree with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform p;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Setting the parent keeps the world position, rotation and scale, as in Unity.
		public Transform parent
		{
			get { return p; }
			set
			{
				if (ReferenceEquals(value, p)) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				bool was = go.activeInHierarchy;
				if (p != null) p.children.Remove(this);
				p = value;
				if (p != null) p.children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
				if (was != go.activeInHierarchy) Engine.Activate(go, !was);
			}
		}
		public Transform root { get { return p == null ? this : p.root; } }
		public int childCount { get { return children.Count; } }
		// On a placeholder a missing child of that index is created, as the prefab would have held it.
		public Transform GetChild(int index)
		{
			while (go.placeholder && index >= children.Count) { Transform n = new GameObject("Child" + children.Count, go.asset) { placeholder = true, layer = go.layer }.transform; n.p = this; children.Add(n); }
			return children[index];
		}
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 position
		{
			get { return p == null ? localPosition : p.TransformPoint(localPosition); }
			set { localPosition = p == null ? value : p.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return p == null ? localRotation : p.rotation * localRotation; }
			set { localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		}
		internal Vector3 lossyScale { get { return p == null ? localScale : Vector3.Scale(p.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 v)
		{
			Vector3 w = localPosition + localRotation * Vector3.Scale(localScale, v);
			return p == null ? w : p.TransformPoint(w);
		}
		public Vector3 InverseTransformPoint(Vector3 v)
		{
			Vector3 l = Quaternion.Inverse(localRotation) * ((p == null ? v : p.InverseTransformPoint(v)) - localPosition);
			return new Vector3(localScale.x == 0 ? 0 : l.x / localScale.x, localScale.y == 0 ? 0 : l.y / localScale.y, localScale.z == 0 ? 0 : l.z / localScale.z);
		}

		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.World ? translation : rotation * translation; }
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

		// On a placeholder a missing child of a path is created, as the prefab would have held it.
		public Transform Find(string name) { return Engine.Find(this, name, go.placeholder); }
		public Transform FindChild(string name) { return Find(name); }
	}
}
