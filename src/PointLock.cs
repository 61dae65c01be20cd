using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A lock of points tapped in order; after each tap it reports the last length taps.
/// </summary>
public class PointLock : MonoBehaviour
{
	[SerializeField]
	private int length = 4;

	private List<int> taps = new List<int>();

	public event Action<string> OnCheck;

	/// <summary>
	/// Once set, the points take no input.
	/// </summary>
	public bool IsAnswer { get; set; }

	/// <summary>
	/// Tap receiver of point index.
	/// </summary>
	public void OnPoint(int index)
	{
		if (IsAnswer)
		{
			return;
		}
		taps.Add(index);
		if (taps.Count > length)
		{
			taps.RemoveAt(0);
		}
		if (OnCheck != null)
		{
			OnCheck(string.Concat(taps));
		}
	}
}
