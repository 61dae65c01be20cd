using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// What the start reads back from the scene: the line printed after each action, the text
/// window that an empty line taps, and whether a tap gets through.
/// </summary>
public static class Status
{
	static T Find<T>() where T : Component
	{
		return Engine.Objects().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	public static GameObject TextWindow()
	{
		UI.UITextWindow window = Find<UI.UITextWindow>();
		return window != null ? window.gameObject : null;
	}

	/// <summary>
	/// While the stage locks input, taps on the scene, the tool bar and the items do nothing; the
	/// text window and a shown canvas popup still take their taps. An object whose collider is off
	/// or whose canvas is hidden takes no tap either.
	/// </summary>
	public static bool IsLocked(GameObject target)
	{
		if (target == TextWindow()) return false;
		Collider2D coll = target.GetComponent<Collider2D>();
		if (coll != null && !coll.enabled) return true;
		// A popup on a uGUI canvas lies over the stage's lock: it takes taps while it is shown.
		for (Transform t = target.transform; t != null; t = t.parent)
		{
			Canvas canvas = t.GetComponent<Canvas>();
			if (canvas != null) return !canvas.enabled;
		}
		BaseGameManager manager = Find<BaseGameManager>();
		if (manager == null) return false;
		if (manager.IsEventLock) return true;
		bool onbar = IsUnder<UI.UIToolBar>(target) || IsUnder<EscapeSystem.ItemManager>(target);
		return onbar && manager.IsToolBarLock;
	}

	static bool IsUnder<T>(GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.GetComponent<T>() != null) return true;
		}
		return false;
	}

	public static void Print()
	{
		BaseGameManager manager = Find<BaseGameManager>();
		if (manager == null) return;
		string items = string.Join(", ", manager.GetItem.GetItems.Select(i => i == manager.GetItem.SelectedItem ? "*" + i : i));
		Console.WriteLine("[bg: {0} | up: {1} | item up: {2} | items: {3} | {4}]",
			Or(manager.GetBgObj.GetBgTag), Or(manager.GetBgUpTag), Or(manager.GetUpScreen.GetUpObjTag),
			Or(items), manager.IsEventLock ? "locked" : "unlocked");
	}

	static string Or(string s)
	{
		return string.IsNullOrEmpty(s) ? "-" : s;
	}
}
