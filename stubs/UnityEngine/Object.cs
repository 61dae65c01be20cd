// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// Behaviour and MonoBehaviour, with Unity's messages (Awake, OnEnable, Start, Update, OnDisable,
// OnDestroy) and SendMessage called by method name. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Only the bool conversion treats a destroyed object as gone; == and != are not overloaded, so
	/// unlike Unity a destroyed object still differs from null.
	/// </summary>
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static void Destroy(Object o)
		{
			// A component is removed and marked destroyed at once, without OnDisable or OnDestroy;
			// Unity defers destruction to the end of the frame and sends both.
			if (o is GameObject go) Engine.DestroyObject(go);
			else if (o is Component c) c.gameObject.RemoveComponent(c);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return Engine.Objects().Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o is Component c ? c.gameObject : o as GameObject;
			if (go != null) go.keep = true;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public sealed class GameObject : Object
	{
		public Transform transform { get; private set; }
		/// <summary>
		/// Any string is accepted here; Unity throws for a tag the project does not define.
		/// </summary>
		public string tag = "Untagged";
		internal bool keep;
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.Attach(this);
			components.Add(transform);
			Engine.Register(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.Attach(this);
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			components.Remove(c);
			c.destroyed = true;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t) return t;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		private void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
			{
				if (c is T t) list.Add(t);
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.Collect(list, includeInactive);
			}
		}

		/// <summary>
		/// Calls every method of that name on this object's components, as Unity does; a method
		/// that returns IEnumerator is started as a coroutine. A string argument is turned into
		/// the named object's component, a bool, a float or an "x,y" Vector2 as the method takes.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool found = false;
			foreach (Component c in components.ToArray())
			{
				foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != methodName) continue;
					ParameterInfo[] ps = m.GetParameters();
					object[] args;
					if (ps.Length == 0) args = new object[0];
					else if (ps.Length == 1 && value != null && Convert(ps[0].ParameterType, value, out object arg)) args = new[] { arg };
					else continue;
					found = true;
					object result = m.Invoke(c, args);
					if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
					break;
				}
			}
			if (!found) Debug.LogError(string.Format("SendMessage {0} has no receiver on {1}!", methodName, name));
		}

		private static bool Convert(Type type, object value, out object arg)
		{
			arg = value;
			if (type.IsInstanceOfType(value)) return true;
			if (value is string s)
			{
				if (typeof(Component).IsAssignableFrom(type))
				{
					GameObject go = Find(s);
					arg = go != null ? go.GetComponent(type) : null;
					return arg != null;
				}
				if (type == typeof(bool) && bool.TryParse(s, out bool b)) { arg = b; return true; }
				if (type == typeof(float) && float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f)) { arg = f; return true; }
				string[] xy = s.Split(',');
				if (type == typeof(Vector2) && xy.Length == 2 && float.TryParse(xy[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float x)
					&& float.TryParse(xy[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float y)) { arg = new Vector2(x, y); return true; }
			}
			if (value is int i && type == typeof(float)) { arg = (float)i; return true; }
			if (value is int n && type == typeof(string)) { arg = n.ToString(); return true; }
			return false;
		}

		/// <summary>
		/// Finds an active object by name, or by a path of names ("Parent/Child") as Unity does.
		/// </summary>
		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			foreach (GameObject go in Engine.Objects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.gameObject.name == parts[i];
				}
				if (match) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; private set; }
		public Transform transform { get { return gameObject.transform; } }

		internal void Attach(GameObject go)
		{
			gameObject = go;
			name = go.name;
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// World position is just the sum of local positions up the chain; the parents' scale
			// and rotation, which Unity applies, are ignored.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void SetParent(Transform p)
		{
			if (parent != null) parent.children.Remove(this);
			// The local position is kept, so the world position shifts with the new parent,
			// whereas Unity's SetParent keeps the world position by default; no OnEnable or
			// OnDisable is sent when the new parent changes activity.
			parent = p;
			if (p != null) p.children.Add(this);
		}
	}

	public class Behaviour : Component
	{
		private bool isenabled = true;

		public bool enabled
		{
			get { return isenabled; }
			set
			{
				if (isenabled == value) return;
				isenabled = value;
				OnEnabledChanged();
			}
		}

		/// <summary>
		/// Lets a stand-in react when it is switched on or off (an Animator starts its default
		/// state); behaviours get OnEnable and OnDisable.
		/// </summary>
		protected virtual void OnEnabledChanged()
		{
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(routine, this);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.Stop();
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}

		protected override void OnEnabledChanged()
		{
			if (awoken && gameObject.activeInHierarchy) Engine.Message(this, enabled ? "OnEnable" : "OnDisable");
		}
	}
}
