// Stand-in for the engine's built-in components and assets (UnityEngine): they hold what they are given.
// Physics finds nothing (but the table's canvas that the host supplies) and moves nothing: a Rigidbody
// keeps its velocity until Sleep; the host delivers contacts, pockets and rest.
using System;

namespace UnityEngine
{
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class RuntimeAnimatorController : Object { }
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}
	public class Material : Object
	{
		public Texture mainTexture { get; set; }
	}

	public class Renderer : Component
	{
		Material shared;
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get { return shared ?? (shared = new Material { name = name }); } set { shared = value; } }
		public Material material { get { return sharedMaterial; } set { shared = value; } }
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}
	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[2];
		public int positionCount { get { return points.Length; } set { Array.Resize(ref points, value); } }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
	}

	public class Camera : Behaviour
	{
		/// <summary>The camera rendering now; no camera renders here.</summary>
		public static Camera current { get { return null; } }
		public int cullingMask { get; set; } = -1;
		public float fieldOfView { get; set; } = 60f;
		/// <summary>A ray from the camera's position through the screen point, as a 60° perspective camera on a 1920x1080 screen casts it.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 d = new Vector3((position.x / Screen.width * 2f - 1f) * h * Screen.width / Screen.height, (position.y / Screen.height * 2f - 1f) * h, 1f);
			return new Ray(transform.position, transform.rotation * d);
		}
		/// <summary>The inverse of ScreenPointToRay: the pixel a world point projects to, with z its depth.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), z = l.z == 0f ? 1e-5f : l.z;
			return new Vector3((l.x / z / (h * Screen.width / Screen.height) + 1f) * 0.5f * Screen.width, (l.y / z / h + 1f) * 0.5f * Screen.height, l.z);
		}
	}

	public static class Screen
	{
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
	}

	public class AudioListener : Behaviour { }
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Rigidbody : Component
	{
		bool sleeping = true;
		Vector3 v, w;
		public Vector3 velocity { get { return v; } set { v = value; if (value != Vector3.zero) sleeping = false; } }
		public Vector3 angularVelocity { get { return w; } set { w = value; if (value != Vector3.zero) sleeping = false; } }
		public bool IsSleeping() { return sleeping; }
		/// <summary>Comes to rest: the host calls it when the balls stop.</summary>
		public void Sleep() { sleeping = true; v = Vector3.zero; w = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
	}

	public class PhysicsMaterial : Object { }
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
	}
	public class SphereCollider : Collider { }
	public class MeshCollider : Collider { }
	public class BoxCollider : Collider { }

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}
	/// <summary>A contact, as the host delivers it with OnCollisionEnter.</summary>
	public class Collision
	{
		public Collision(Collider collider, ContactPoint[] contacts) { this.collider = collider; this.contacts = contacts; }
		public Collider collider { get; }
		public ContactPoint[] contacts { get; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Vector3 relativeVelocity { get; set; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	/// <summary>
	/// No physics world here: casts hit nothing, but for the plane the host supplies where a touch meets
	/// the table's canvas.
	/// </summary>
	public static class Physics
	{
		static Collider hostPlane;
		/// <summary>Rays cast at the collider's layer hit the horizontal plane through it.</summary>
		public static void SetHostPlane(Collider collider) { hostPlane = collider; }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			if (!hostPlane || !hostPlane.gameObject.activeInHierarchy || (layerMask & 1 << hostPlane.gameObject.layer) == 0 || ray.direction.y == 0f) return false;
			float distance = (hostPlane.transform.position.y - ray.origin.y) / ray.direction.y;
			if (distance < 0f || distance > maxDistance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = Vector3.up, distance = distance, collider = hostPlane };
			return true;
		}
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default(RaycastHit); return false; }
	}
}
