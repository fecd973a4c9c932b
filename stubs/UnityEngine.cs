// Stand-in for the Unity engine: a plain replacement with only the members that src/ and the
// example host call. The host runs the frames; this file keeps the scene's objects, runs Awake
// when a script is added, and does the engine's raycasts, projection, IMGUI buttons and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awake;

		/// <summary>
		/// Calls this script's method of that name, private or public, if it has one. As in the
		/// engine, an exception in a script is logged and the frame goes on.
		/// </summary>
		public void SendMessage(string methodName) {
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				if (method != null) method.Invoke(this, null);
			} catch (TargetInvocationException e) {
				Debug.Log(e.InnerException);
			}
		}
	}

	public class GameObject : Object {
		/// <summary>
		/// The loaded scene's objects, which the host runs and replaces.
		/// </summary>
		public static readonly List<GameObject> all = new List<GameObject>();

		public Transform transform;
		public int layer;
		public bool activeSelf = true;
		List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			all.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf; } }

		/// <summary>
		/// Activating an object runs the Awake of its scripts that have not woken yet.
		/// </summary>
		public void SetActive(bool value) {
			activeSelf = value;
			if (value) foreach (MonoBehaviour script in GetComponents<MonoBehaviour>()) Wake(script);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (components.All(c => !require.type.IsInstanceOfType(c))) AddComponent(require.type);
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (activeSelf && component is MonoBehaviour) Wake((MonoBehaviour)component);
			return component;
		}

		public T GetComponent<T>() { return GetComponents<T>().FirstOrDefault(); }

		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		static void Wake(MonoBehaviour script) {
			if (script.awake) return;
			script.awake = true;
			script.SendMessage("Awake");
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 forward = new Vector3(0f, 0f, 1f);

		public void LookAt(Transform target) { forward = (target.position - position).normalized; }
	}

	public class SphereCollider : Component {
		public float radius = 0.5f;
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }

		public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }
		public Vector3 normalized { get { return this * (1f / magnitude); } }

		public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit {
		public Vector3 point;
	}

	public static class Physics {
		/// <summary>
		/// Hits the nearest sphere collider of an active object whose layer is in the mask.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			float nearest = maxDistance;
			bool hit = false;
			foreach (GameObject go in GameObject.all) {
				SphereCollider sphere = go.GetComponent<SphereCollider>();
				if (sphere == null || !go.activeSelf || (layerMask & (1 << go.layer)) == 0) continue;
				Vector3 toCentre = go.transform.position - ray.origin;
				float along = Vector3.Dot(toCentre, ray.direction);
				float inside = sphere.radius * sphere.radius - (Vector3.Dot(toCentre, toCentre) - along * along);
				if (inside < 0f) continue;
				float distance = along - (float)Math.Sqrt(inside);
				if (distance < 0f || distance > nearest) continue;
				nearest = distance;
				hitInfo.point = ray.GetPoint(distance);
				hit = true;
			}
			return hit;
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public bool Contains(Vector3 point) { return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height; }

		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object other) { return other is Rect && this == (Rect)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ width.GetHashCode() ^ height.GetHashCode(); }

		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public class Camera : Behaviour {
		public static Camera main;

		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float orthographicSize = 5f;

		/// <summary>
		/// Orthographic projection: pixels from the bottom-left corner of the screen, z the depth.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 forward = transform.forward.normalized;
			Vector3 right = Vector3.Cross(new Vector3(0f, 1f, 0f), forward).normalized;
			Vector3 up = Vector3.Cross(forward, right);
			Vector3 local = position - transform.position;
			float pixelWidth = rect.width * Screen.width;
			float pixelHeight = rect.height * Screen.height;
			float halfWidth = orthographicSize * pixelWidth / pixelHeight;
			return new Vector3(
				rect.x * Screen.width + (Vector3.Dot(local, right) / halfWidth + 1f) / 2f * pixelWidth,
				rect.y * Screen.height + (Vector3.Dot(local, up) / orthographicSize + 1f) / 2f * pixelHeight,
				Vector3.Dot(local, forward));
		}
	}

	public static class Screen {
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class Time {
		public static float deltaTime;
	}

	public static class Input {
		/// <summary>
		/// Set by the host for the frame in which a touch is released, at mousePosition.
		/// </summary>
		public static bool mouseUp;
		public static Vector3 mousePosition;

		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
	}

	public static class Mathf {
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }

		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	public static class Application {
		/// <summary>
		/// The scene that LoadLevel asked for, which the host loads at the end of the frame; -1 for none.
		/// </summary>
		public static int levelToLoad = -1;

		public static void LoadLevel(int index) { levelToLoad = index; }

		public static void Quit() { Console.WriteLine("Application.Quit"); }
	}

	public class Texture2D : Object {
		public int width;
		public int height;
	}

	public class Sprite : Object {
	}

	public static class Resources {
		/// <summary>
		/// Loads Resources/PATH.png beside the program as a Texture2D, its size read from the PNG header.
		/// </summary>
		public static Object Load(string path) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			if (!File.Exists(file)) return null;
			byte[] png = File.ReadAllBytes(file);
			return new Texture2D { width = BigEndian(png, 16), height = BigEndian(png, 20) };
		}

		static int BigEndian(byte[] bytes, int at) { return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3]; }
	}

	public class GUIStyleState {
		public Texture2D background;
	}

	public class GUIStyle {
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState onActive = new GUIStyleState();
	}

	public static class GUI {
		/// <summary>
		/// True in the frame in which a touch is released inside the rect, counted from the top-left.
		/// </summary>
		public static bool Button(Rect position, string text, GUIStyle style) {
			Vector3 touch = Input.mousePosition;
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector3(touch.x, Screen.height - touch.y, 0f));
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type type;

		public RequireComponent(Type type) { this.type = type; }
	}

	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}

	public class ExecuteInEditMode : Attribute {
	}
}

namespace UnityEngine.SceneManagement {

	/// <summary>
	/// The loaders import this namespace; the scripts load scenes through Application.LoadLevel.
	/// </summary>
	public static class SceneManager {
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text;
	}

	public class Image : Behaviour {
		public Sprite overrideSprite;
	}

	public class Slider : Behaviour {
		public float value;
		public float maxValue = 1f;
	}

	public class Button : Behaviour {
		public bool interactable = true;
	}
}
