using System.Collections.Generic;
using UnityEngine;

public static class MyExtention
{
	/// <summary>
	/// Same count and equal elements in the same order.
	/// </summary>
	public static bool ListEqual<T>(this List<T> a, List<T> b)
	{
		if (a.Count != b.Count)
		{
			return false;
		}
		for (int i = 0; i < a.Count; i++)
		{
			if (!EqualityComparer<T>.Default.Equals(a[i], b[i]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Shows or hides the component's GameObject.
	/// </summary>
	public static void SetActive(this Component component, bool active)
	{
		component.gameObject.SetActive(active);
	}
}
