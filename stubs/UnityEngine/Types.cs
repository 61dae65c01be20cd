// Stand-in for the rest of the Unity engine that the scripts use: math types, sprites and
// colliders, cameras, Animator, ParticleSystem, Canvas, PlayerPrefs (in memory), Application,
// Debug (stderr), Random, Resources (files beside the binaries), SceneManager and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public override string ToString() { return string.Format("({0:0.##}, {1:0.##})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		/// <summary>
		/// Compares exactly, where Unity's Vector3 and Color equality count values within about
		/// 1e-5 as equal.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && v == this; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }

		public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object o) { return o is Color c && c == this; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
		public override string ToString() { return string.Format("RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a); }
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);

		internal bool Contains(Vector2 p)
		{
			Vector3 c = transform.position;
			return Math.Abs(p.x - c.x) <= size.x / 2 && Math.Abs(p.y - c.y) <= size.y / 2;
		}
	}

	public static class Physics2D
	{
		/// <summary>
		/// The last made enabled collider of an active object that holds the point.
		/// </summary>
		public static Collider2D OverlapPoint(Vector2 point)
		{
			// Tests only the first Collider2D of each active object, as an axis-aligned box of
			// size centred on its position, ignoring the scale, rotation and offset Unity's shapes
			// use; of several hits the last-made object wins.
			return Engine.Objects().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Collider2D>())
				.LastOrDefault(c => c != null && c.enabled && c.Contains(point));
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect = 16f / 9f;

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return new Vector3(d.x / (2 * orthographicSize * aspect) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			return transform.position + new Vector3((v.x - 0.5f) * 2 * orthographicSize * aspect, (v.y - 0.5f) * 2 * orthographicSize, v.z);
		}
	}

	/// <summary>
	/// Plays named states on the simulated clock. The scene builder gives each state its length
	/// and the animation events that call handlers at a time in the clip; switching the animator
	/// or its object on plays its default state.
	/// </summary>
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, float> lengths = new Dictionary<string, float>();
		private readonly List<(string state, float time, Action handler)> events = new List<(string, float, Action)>();
		private string defaultstate;
		private Coroutine running;

		public void SetState(string state, float length, bool isdefault = false)
		{
			lengths[state] = length;
			if (isdefault) defaultstate = state;
		}

		public void AddEvent(string state, float time, Action handler)
		{
			events.Add((state, time, handler));
		}

		public void Play(string state)
		{
			Play(state, -1, 0f);
		}

		public void Play(string state, int layer, float normalizedTime)
		{
			if (!enabled || !gameObject.activeInHierarchy) return;
			if (running != null) running.Stop();
			Console.WriteLine("anim: {0} {1}", name, state);
			running = Engine.Run(IPlay(state, normalizedTime), this);
		}

		private IEnumerator IPlay(string state, float normalizedTime)
		{
			float length;
			lengths.TryGetValue(state, out length);
			float t = normalizedTime * length;
			foreach (var e in events.Where(e => e.state == state && e.time >= t).OrderBy(e => e.time).ToList())
			{
				if (e.time > t) yield return new WaitForSeconds(e.time - t);
				t = e.time;
				if (enabled) e.handler();
			}
		}

		protected override void OnEnabledChanged()
		{
			if (enabled && defaultstate != null) Play(defaultstate);
		}

		/// <summary>
		/// Its object was switched on: the default state plays again.
		/// </summary>
		internal void Activated()
		{
			OnEnabledChanged();
		}
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Does nothing; no particles are simulated.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}

	public class Canvas : Behaviour
	{
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		/// <summary>
		/// Reads a text file from the Resources folder beside the binaries; null when absent.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			string basepath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string ext in new[] { ".xml", ".txt", ".json", ".bytes" })
			{
				// Any T other than TextAsset gets null from the as cast, where Unity would load
				// that asset type.
				if (File.Exists(basepath + ext)) return new TextAsset(File.ReadAllText(basepath + ext)) as T;
			}
			return null;
		}
	}

	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static void SetInt(string key, int value) { ints[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void DeleteAll() { ints.Clear(); }
	}

	public static class Application
	{
		public static void OpenURL(string url)
		{
			// Prints the address instead of opening it.
			Console.WriteLine("url: " + url);
		}
	}

	public static class Debug
	{
		public static void LogFormat(string format, params object[] args) { Console.Error.WriteLine(format, args); }
		public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
		public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + e); }
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public abstract class PropertyAttribute : Attribute
	{
	}

	public enum RuntimeInitializeLoadType
	{
		BeforeSceneLoad,
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RuntimeInitializeOnLoadMethodAttribute : Attribute
	{
		public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType type) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>
		/// Loads at the end of the current frame: the scene's objects are dropped and the
		/// builder that the start registered for that name makes the new ones.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			Engine.RequestLoad(sceneName);
		}

		public static Scene GetActiveScene()
		{
			return new Scene { name = Engine.ActiveScene };
		}
	}
}
