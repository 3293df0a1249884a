// Stand-in for the Unity engine (UnityEngine): cameras, renderers, meshes, materials, textures, lighting; values kept, nothing drawn.
namespace UnityEngine
{
	// An orthographic camera on a screen of Screen.width x Screen.height.
	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		public static Camera main { get { GameObject g = Engine.objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy && !o.destroyed); return g == null ? null : g.GetComponent<Camera>(); } }
		float aspect { get { return (float)Screen.width / Screen.height; } }
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * new Vector3((position.x - 0.5f) * 2 * orthographicSize * aspect, (position.y - 0.5f) * 2 * orthographicSize, position.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(l.x / (2 * orthographicSize * aspect) + 0.5f, l.y / (2 * orthographicSize) + 0.5f, l.z);
		}
		public Ray ScreenPointToRay(Vector3 position) { return new Ray { origin = ScreenToWorldPoint(position), direction = transform.forward }; }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z)); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int lightmapIndex = -1;
		public Material sharedMaterial = new Material();
		/// <summary>
		/// Gives the shared material itself. Unity's getter makes this renderer its own copy on
		/// first use.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class ParticleSystem : Component { }

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Vector2[] uv;
		public int[] triangles;
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
		public void Optimize() { }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		/// <summary>
		/// Ignored in this stub, unlike Unity, which sets the shader property.
		/// </summary>
		public void SetFloat(string propertyName, float value) { }
	}

	public class Texture : Object { }

	public enum TextureFormat { ARGB32 = 5 }

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapFar;
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed size in this stub, unlike Unity, which reports the real screen.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static void Label(Rect position, string text) { }
		public static string TextArea(Rect position, string text) { return text; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
