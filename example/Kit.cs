using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays Unity's deserializer for the scene builders: it makes the objects that a component's
/// serialized fields point to, each named after its field, and sets fields by name.
/// </summary>
public static class Kit
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	public static GameObject Obj(string name, Transform parent = null, string tag = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent);
		if (tag != null) go.tag = tag;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// A new object holding T; it also gets a sprite and a collider, as the scene's tap objects
	/// have, unless T is one of them.
	/// </summary>
	public static T Make<T>(string name, Transform parent = null, string tag = null, bool active = true) where T : Component
	{
		return (T)Make(typeof(T), name, parent, tag, active);
	}

	static Component Make(Type type, string name, Transform parent, string tag, bool active)
	{
		GameObject go = Obj(name, parent, tag, active);
		if (type == typeof(Transform)) return go.transform;
		if (type != typeof(SpriteRenderer)) go.AddComponent<SpriteRenderer>();
		if (type != typeof(Collider2D) && !typeof(Camera).IsAssignableFrom(type)) go.AddComponent<Collider2D>();
		Component c = go.GetComponent(type) ?? (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
		return c;
	}

	public static FieldInfo Field(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, Fields);
			if (f != null) return f;
		}
		throw new ArgumentException(type.Name + " has no field " + name);
	}

	public static void Set(object target, string field, object value)
	{
		Field(target.GetType(), field).SetValue(target, value);
	}

	public static T Get<T>(object target, string field)
	{
		return (T)Field(target.GetType(), field).GetValue(target);
	}

	/// <summary>
	/// Makes what each unset serialized field of the target points to: a component on a child
	/// named after the field, a plain [Serializable] class, or a list of `counts[field]` elements
	/// (named field0, field1 ...), filling those in turn.
	/// </summary>
	public static void Fill(object target, Transform parent, IDictionary<string, int> counts = null)
	{
		counts = counts ?? new Dictionary<string, int>();
		for (Type t = target.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				if (f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				object value = f.GetValue(target);
				if (value is string || value is IEnumerable e && e.Cast<object>().Any()) continue;
				if (value != null && !(value is IEnumerable) && !f.FieldType.IsValueType) continue;
				object made = MakeValue(f.FieldType, f.Name, parent, counts);
				if (made != null) f.SetValue(target, made);
			}
		}
	}

	static object MakeValue(Type type, string name, Transform parent, IDictionary<string, int> counts)
	{
		if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
		{
			Component c = Make(type, name, parent, null, true);
			Fill(c, c.transform, counts);
			return c;
		}
		if (type == typeof(GameObject)) return Obj(name, parent);
		if (type == typeof(Sprite)) return new Sprite(name);
		Type element = Element(type);
		if (element != null)
		{
			object list = Activator.CreateInstance(type, true);
			MethodInfo add = type.GetMethod("Add", new[] { element });
			int n;
			counts.TryGetValue(name, out n);
			for (int i = 0; i < n; i++) add.Invoke(list, new[] { MakeValue(element, name + i, parent, counts) });
			return list;
		}
		if (type.IsClass && type != typeof(string) && type.GetCustomAttribute<SerializableAttribute>() != null && type.GetConstructor(Type.EmptyTypes) != null)
		{
			object o = Activator.CreateInstance(type);
			Fill(o, Obj(name, parent).transform, counts);
			return o;
		}
		return null;
	}

	static Type Element(Type type)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Malee.ReorderableArray<>))) return t.GetGenericArguments()[0];
		}
		return null;
	}

	/// <summary>
	/// The component's serialized list field as a list of its elements.
	/// </summary>
	public static List<T> List<T>(object target, string field)
	{
		return ((IEnumerable)Field(target.GetType(), field).GetValue(target)).Cast<T>().ToList();
	}
}
