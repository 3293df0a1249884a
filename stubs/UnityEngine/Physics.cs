// Stand-in for the Unity engine (UnityEngine): colliders, rigidbodies, layers and input. No physics runs (the game has no collision
// handlers) and there is no input device (no keys); the player drives the game through NGUI clicks. A click on a world object (one off the
// UI layer: a mob) is also the screen's one touch, begun in the next frame and ended in the one after, and a ray then hits that object when the mask holds its layer.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 1f;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool freezeRotation;
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
	}

	public struct RaycastHit
	{
		internal Transform hit;
		public Collider collider { get { return hit ? hit.GetComponent<Collider>() : null; } }
		public Transform transform { get { return hit; } }
	}

	public static class Physics
	{
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			if (Input.touchCount == 0 || (layerMask & (1 << Input.tapped.layer)) == 0) return false;
			hitInfo.hit = Input.tapped.transform;
			return true;
		}
	}

	// Unity's built-in layers, then each new name gets the next free layer.
	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public static int NameToLayer(string layerName)
		{
			if (!names.Contains(layerName)) names.Add(layerName);
			return names.IndexOf(layerName);
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; }
		public Vector2 position { get; }
		public TouchPhase phase { get; }
		internal Touch(TouchPhase phase) { this.phase = phase; }
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		internal static GameObject tapped;
		static int tapFrame;
		internal static void Tap(GameObject go) { tapped = go; tapFrame = Time.frameCount + 1; }
		public static int touchCount { get { return tapped && (Time.frameCount == tapFrame || Time.frameCount == tapFrame + 1) ? 1 : 0; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Touch GetTouch(int index) { return new Touch(Time.frameCount == tapFrame ? TouchPhase.Began : TouchPhase.Ended); }
		public static bool GetKeyDown(KeyCode key) { return false; }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}
}
