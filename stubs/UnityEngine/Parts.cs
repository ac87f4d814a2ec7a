// Stand-in for the Unity engine: the plain parts (physics bodies, colliders, renderers, camera,
// sound, particles, device, browser and network). They keep what they are given and draw, play or
// send nothing; contacts are reported by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane }
	public enum AudioRolloffMode { Logarithmic, Linear }
	public enum iPhoneGeneration { Unknown, iPhone, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPad1Gen, iPhone4, iPodTouch4Gen }
	public enum iPhoneMovieControlMode { Full, Minimal, CancelOnTouch, Hidden }
	public enum iPhoneMovieScalingMode { None, AspectFit, AspectFill, Fill }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	/// <summary>Moved by its velocity and the forces added each fixed step, unless kinematic.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic;
		internal Vector3 force;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 f) { force += f; }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public Vector3 center;
		internal virtual Vector3 Extents { get { return Vector3.one * 0.5f; } }

		/// <summary>Hits where the ray passes through the collider's box.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Vector3 c = transform.TransformPoint(center), s = transform.lossyScale, e = Extents;
			float[] lo = { c.x - Math.Abs(e.x * s.x), c.y - Math.Abs(e.y * s.y), c.z - Math.Abs(e.z * s.z) };
			float[] hi = { c.x + Math.Abs(e.x * s.x), c.y + Math.Abs(e.y * s.y), c.z + Math.Abs(e.z * s.z) };
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || far < 0f || near > distance) return false;
			// A ray that starts inside the box hits at distance 0 in this stub; the engine reports
			// no hit for a collider the ray starts inside.
			hitInfo.distance = Math.Max(near, 0f);
			hitInfo.point = ray.origin + ray.direction * hitInfo.distance;
			hitInfo.collider = this;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 Extents { get { return size * 0.5f; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		/// <summary>
		/// The ray test treats the sphere as its bounding cube, with half-width radius, where the
		/// engine tests the sphere itself.
		/// </summary>
		internal override Vector3 Extents { get { return Vector3.one * radius; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
		public Rigidbody rigidbody;
		public ContactPoint[] contacts;

		internal Collision(GameObject other, Collider collider, Vector3 normal)
		{
			gameObject = other;
			this.collider = collider;
			rigidbody = other.rigidbody;
			ContactPoint p = new ContactPoint();
			// The contact point is the other object's position in this stub, not the point where
			// the surfaces meet as in the engine.
			p.point = other.transform.position;
			p.normal = normal;
			contacts = new ContactPoint[] { p };
		}
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public Material material
		{
			// Hands back the shared material itself, creating one if there is none. The engine's
			// material getter makes a per-renderer copy, so here a change affects every renderer
			// that shares it.
			get { if (sharedMaterial == null) sharedMaterial = new Material(); return sharedMaterial; }
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	/// <summary>Its arrays come back as copies, as in the engine.</summary>
	public class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0], normalArray = new Vector3[0];
		Vector2[] uvArray = new Vector2[0];
		Color[] colorArray = new Color[0];
		int[] triangleArray = new int[0];
		public Vector3[] vertices { get { return (Vector3[])vertexArray.Clone(); } set { vertexArray = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])normalArray.Clone(); } set { normalArray = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvArray.Clone(); } set { uvArray = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])colorArray.Clone(); } set { colorArray = (Color[])value.Clone(); } }
		public int[] triangles { get { return (int[])triangleArray.Clone(); } set { triangleArray = (int[])value.Clone(); } }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	/// <summary>Orthographic: the view is orthographicSize high above and below its centre.</summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// Orthographic by default in this stub; the engine's cameras start as perspective.
		/// </summary>
		public bool orthographic = true;
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera)))
					if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 local = new Vector3((p.x / Screen.width * 2f - 1f) * HalfWidth, (p.y / Screen.height * 2f - 1f) * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((local.x / HalfWidth + 1f) * 0.5f * Screen.width, (local.y / orthographicSize + 1f) * 0.5f * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.rotation * Vector3.forward);
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>Plays nothing: Play only marks it playing.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, playOnAwake = true, isPlaying;
		public AudioRolloffMode rolloffMode;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioListener : Behaviour { }

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		/// <summary>
		/// Does nothing here; in the engine it advances the particles by the given time.
		/// </summary>
		public void Simulate(float deltaTime) { }
	}

	public class ParticleAnimator : Component
	{
		public Vector3 force;
	}

	/// <summary>Editor drawing: draws nothing.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	/// <summary>Draws nothing; keeps the labels of the last frame that drew any.</summary>
	public static class GUI
	{
		static int labelFrame = -1;
		public static readonly List<string> labels = new List<string>();

		public static void Label(Rect position, string text)
		{
			if (labelFrame != Host.frameCount) labels.Clear();
			labelFrame = Host.frameCount;
			labels.Add(text);
		}
	}

	/// <summary>Logs the URL it is given and sends nothing.</summary>
	public class WWW
	{
		public string url;
		public WWW(string url)
		{
			this.url = url;
			Debug.Log("WWW: " + url);
		}
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}

	public static class LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "" };
		public static int NameToLayer(string name)
		{
			// An unknown name is added as a new layer and its new index is returned; the engine
			// returns -1 for a layer name it does not know.
			if (!names.Contains(name)) names.Add(name);
			return names.IndexOf(name);
		}
	}

	public static class iPhoneSettings
	{
		public static iPhoneGeneration generation = iPhoneGeneration.iPhone4;
	}

	public static class iPhoneKeyboard
	{
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
	}

	public static class iPhoneUtils
	{
		public static void PlayMovie(string path, Color bgColor, iPhoneMovieControlMode controlMode, iPhoneMovieScalingMode scalingMode)
		{
			Debug.Log("PlayMovie: " + path);
		}
	}
}
