// Stand-in for the Unity engine's player loop: simulated frames with a fixed time step,
// coroutines and their yield instructions, scene loading through builders that the start
// registers, and [RuntimeInitializeOnLoadMethod]. Nothing waits in real time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The start's driver: it registers a builder per scene, boots the first scene and runs frames.
	/// </summary>
	public static class Engine
	{
		public const float Step = 1f / 30f;

		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Coroutine> routines = new List<Coroutine>();
		private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		private static string pendingscene;
		private static bool building, resumed, booted;

		public static event Action<string> SceneLoaded;

		public static string ActiveScene { get; private set; } = "";

		public static void RegisterScene(string scene, Action builder)
		{
			builders[scene] = builder;
		}

		/// <summary>
		/// Runs the [RuntimeInitializeOnLoadMethod] methods once, then loads the first scene.
		/// </summary>
		public static void Boot(string scene)
		{
			if (!booted)
			{
				booted = true;
				string stubs = typeof(Engine).Assembly.GetName().Name;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == stubs)))
				{
					foreach (MethodInfo m in SafeTypes(a).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
					{
						if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null) m.Invoke(null, null);
					}
				}
			}
			Load(scene);
		}

		private static IEnumerable<Type> SafeTypes(Assembly a)
		{
			try { return a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
		}

		/// <summary>
		/// Drops every object and coroutine, kept ones included, and the registered scenes: a new
		/// app run for tests.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) go.destroyed = true;
			objects.Clear();
			routines.Clear();
			builders.Clear();
			SceneLoaded = null;
			pendingscene = null;
			booted = false;
			ActiveScene = "";
			Time.Reset();
		}

		public static IEnumerable<GameObject> Objects()
		{
			return objects.ToArray();
		}

		internal static void RequestLoad(string scene)
		{
			pendingscene = scene;
		}

		private static void Load(string scene)
		{
			pendingscene = null;
			foreach (GameObject go in objects.ToArray())
			{
				if (!Root(go).keep) DestroyObject(go);
			}
			Time.LevelLoaded();
			ActiveScene = scene;
			building = true;
			try
			{
				Action builder;
				if (builders.TryGetValue(scene, out builder)) builder();
			}
			finally
			{
				building = false;
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (go.activeInHierarchy) Wake(go);
			}
			if (SceneLoaded != null) SceneLoaded(scene);
		}

		private static GameObject Root(GameObject go)
		{
			Transform t = go.transform;
			while (t.parent != null) t = t.parent;
			return t.gameObject;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void Added(Component c)
		{
			if (!building && c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Awaken(mb);
		}

		internal static void DestroyObject(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>()) Message(mb, "OnDestroy");
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			StopCoroutines(go);
			objects.Remove(go);
			if (go.transform.parent != null) go.transform.SetParent(null);
		}

		internal static void ActiveChanged(GameObject go, bool nowactive)
		{
			if (building) return;
			if (nowactive)
			{
				Wake(go);
				foreach (Animator a in go.GetComponentsInChildren<Animator>()) a.Activated();
			}
			foreach (GameObject o in go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject))
			{
				if (!nowactive)
				{
					StopCoroutines(o);
					foreach (MonoBehaviour mb in o.components.OfType<MonoBehaviour>()) if (mb.enabled) Message(mb, "OnDisable");
				}
			}
		}

		private static void Wake(GameObject go)
		{
			foreach (GameObject o in go.GetComponentsInChildren<Transform>(false).Select(t => t.gameObject).ToArray())
			{
				foreach (MonoBehaviour mb in o.components.OfType<MonoBehaviour>().ToArray())
				{
					if (!mb.awoken) Awaken(mb);
					else if (mb.enabled) Message(mb, "OnEnable");
				}
			}
		}

		private static void Awaken(MonoBehaviour mb)
		{
			mb.awoken = true;
			Message(mb, "Awake");
			if (mb.enabled) Message(mb, "OnEnable");
		}

		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>
		/// Calls a Unity message by name; one that returns IEnumerator runs as a coroutine.
		/// </summary>
		internal static void Message(MonoBehaviour mb, string message)
		{
			MethodInfo m;
			if (!methods.TryGetValue((mb.GetType(), message), out m))
			{
				for (Type t = mb.GetType(); t != null && m == null; t = t.BaseType)
				{
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods[(mb.GetType(), message)] = m;
			}
			if (m == null) return;
			object result;
			try
			{
				result = m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return;
			}
			if (result is IEnumerator routine) mb.StartCoroutine(routine);
		}

		#region Frames
		/// <summary>
		/// One frame: time moves on by Step, pending Starts run, then Update, then the coroutines
		/// whose wait is over, then a requested scene load.
		/// </summary>
		public static void Frame()
		{
			Time.Advance(Step);
			resumed = false;
			List<MonoBehaviour> behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb.awoken && !mb.started && mb.enabled && !mb.destroyed)
				{
					mb.started = true;
					Message(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Message(mb, "Update");
			}
			foreach (Coroutine c in routines.ToArray())
			{
				if (!c.done && c.Ready())
				{
					resumed = true;
					c.Advance();
				}
			}
			routines.RemoveAll(c => c.done);
			if (pendingscene != null) Load(pendingscene);
		}

		/// <summary>
		/// True while something moves on by time alone: a coroutine waiting for a frame, for
		/// simulated seconds or for a web request, or a scene about to load.
		/// </summary>
		public static bool IsBusy
		{
			get { return resumed || pendingscene != null || routines.Any(c => !c.done && c.IsTimed); }
		}

		/// <summary>
		/// Runs frames until nothing has moved on by time alone for `settle` simulated seconds (so
		/// timers read in Update, such as a lock's re-enable interval, also run out), at most `max`.
		/// </summary>
		public static void RunUntilIdle(float settle = 1.5f, float max = 600f)
		{
			float quiet = 0f;
			float start = Time.time;
			while (quiet < settle && Time.time - start < max)
			{
				Frame();
				quiet = IsBusy ? 0f : quiet + Step;
				if (routines.Any(c => c.waitsOnWeb)) System.Threading.Thread.Sleep(5);
			}
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(IEnumerator routine, Component owner)
		{
			Coroutine c = new Coroutine(routine, owner);
			if (owner != null && !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError(string.Format("Coroutine couldn't be started because the game object '{0}' is inactive!", owner.name));
				c.done = true;
				return c;
			}
			routines.Add(c);
			c.Advance();
			return c;
		}

		/// <summary>
		/// Starts a coroutine that belongs to no behaviour (an Animator's clip, a hidden host's work).
		/// </summary>
		public static Coroutine Run(IEnumerator routine, Component owner = null)
		{
			return StartCoroutine(routine, owner);
		}

		internal static void StopCoroutines(object owner)
		{
			foreach (Coroutine c in routines)
			{
				if (c.owner != null && (c.owner == owner || c.owner.gameObject == owner)) c.done = true;
			}
		}
		#endregion
	}

	public static class Time
	{
		private static float levelload;

		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeSinceLevelLoad { get { return time - levelload; } }

		internal static void Advance(float step)
		{
			deltaTime = step;
			time += step;
			frameCount++;
		}

		internal static void LevelLoaded()
		{
			levelload = time;
		}

		internal static void Reset()
		{
			time = levelload = deltaTime = 0f;
			frameCount = 0;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; protected internal set; }
	}

	/// <summary>
	/// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested to its end)
	/// and the instruction it waits on.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Component owner;
		internal bool done;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private object wait;
		private float until;
		private int frame;

		internal Coroutine(IEnumerator routine, Component owner)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
		}

		internal bool IsTimed
		{
			get { return wait == null || wait is WaitForSeconds || wait is AsyncOperation; }
		}

		internal bool waitsOnWeb
		{
			get { return !done && wait is AsyncOperation; }
		}

		internal bool Ready()
		{
			if (wait == null) return Time.frameCount > frame;
			if (wait is WaitForSeconds) return Time.time >= until - 0.0001f;
			if (wait is CustomYieldInstruction cy) return !cy.keepWaiting;
			if (wait is Coroutine co) return co.done;
			if (wait is AsyncOperation op) return op.isDone;
			return Time.frameCount > frame;
		}

		internal void Advance()
		{
			while (!done)
			{
				if (stack.Count == 0)
				{
					done = true;
					return;
				}
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					done = true;
					return;
				}
				if (done) return;
				if (!moved)
				{
					stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction))
				{
					stack.Push(nested);
					continue;
				}
				if (y is CustomYieldInstruction c && !c.keepWaiting) continue;
				if (y is Coroutine co && co.done) continue;
				if (y is AsyncOperation op && op.isDone) continue;
				wait = y;
				frame = Time.frameCount;
				if (y is WaitForSeconds w) until = Time.time + w.seconds;
				return;
			}
		}
	}
}
