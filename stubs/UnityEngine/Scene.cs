// Stands in for the Unity engine.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				GameObject tagged = GameObject.FindWithTag("MainCamera");
				return tagged != null ? tagged.GetComponent<Camera>() : (Camera)Object.FindObjectOfType(typeof(Camera));
			}
		}
		public float orthographicSize { get; set; } = 5f;
		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

		/// <summary>Orthographic mapping: the screen centre is the camera position, height spans 2 * orthographicSize.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unitsPerPixel = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x - Screen.width / 2f) * unitsPerPixel, c.y + (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
		}
		private Vector3 WorldToScreenPoint(Vector3 position)
		{
			float pixelsPerUnit = Screen.height / (2f * orthographicSize);
			Vector3 c = transform.position;
			return new Vector3(Screen.width / 2f + (position.x - c.x) * pixelsPerUnit, Screen.height / 2f + (position.y - c.y) * pixelsPerUnit, position.z - c.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = WorldToScreenPoint(position);
			return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		}
		/// <summary>GUI coordinates: screen coordinates with y from the top.</summary>
		public Vector3 WorldToGUIPoint(Vector3 position)
		{
			Vector3 p = WorldToScreenPoint(position);
			return new Vector3(p.x, Screen.height - p.y, p.z);
		}
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(ScreenToWorldPoint(position), Vector3.forward); }
	}

	/// <summary>There is no 3D world here: a ray hits only the collider the host tapped, the first one on or under the tapped object.</summary>
	public class Collider : Component
	{
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return Input.s_tapped != null && Input.s_tapped.GetComponentsInChildren<Collider>().FirstOrDefault() == this;
		}
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider { }
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; } = new Material();
	}

	/// <summary>There is no 3D world here: nothing is ever hit.</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, float distance) { return false; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 800;
		public static float dpi { get { return 240f; } }
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class SystemInfo
	{
		public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	[System.AttributeUsage(System.AttributeTargets.Field)] public sealed class SerializeField : System.Attribute { }
	[System.AttributeUsage(System.AttributeTargets.Field)] public sealed class HideInInspector : System.Attribute { }
	/// <summary>AddComponent adds the named component first when the object lacks it.</summary>
	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : System.Attribute
	{
		internal readonly System.Type m_type;
		public RequireComponent(System.Type type) { m_type = type; }
	}
}
