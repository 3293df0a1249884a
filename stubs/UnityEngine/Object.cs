// Stand-in for the Unity engine (UnityEngine): Object, the base of everything the engine holds; a destroyed object equals null.
using System;

namespace UnityEngine
{
	public class Object
	{
		string nm;
		public string name
		{
			get { return this is Component c && c.go != null ? c.go.nm : nm; }
			set { if (this is Component c && c.go != null) c.go.nm = value; else nm = value; }
		}
		internal bool destroyed;

		public override string ToString() { return name; }
		public override bool Equals(object o) { return o is Object b ? this == b : o == null && destroyed; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!Dead(obj)) Engine.destroyQueue.Add((obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of the hierarchy instead. Unity applies this only to root objects,
			// and to components on them, and warns otherwise.
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject g in Engine.objects)
				if (g.activeInHierarchy && !g.destroyed)
					foreach (Component c in g.comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Engine.Clone(original);
			Transform t = o is GameObject g ? g.transform : (o as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}
	}
}
