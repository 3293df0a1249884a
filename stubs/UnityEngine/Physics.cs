// Stand-in for the Unity engine (UnityEngine): colliders, rigidbodies, layers and input. No physics runs (the game has no collision
// handlers), a ray hits nothing, and there is no input device: no touches, no keys; the player drives the game through NGUI clicks instead.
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
		public Collider collider { get { return null; } }
		public Transform transform { get { return null; } }
	}

	public static class Physics
	{
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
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
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		public static int touchCount { get { return 0; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Touch GetTouch(int index) { return new Touch(); }
		public static bool GetKeyDown(KeyCode key) { return false; }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}
}
