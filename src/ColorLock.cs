using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A lock of slots that each step through colors colours; after each tap it reports every slot's
/// colour index.
/// </summary>
public class ColorLock : MonoBehaviour
{
	[SerializeField]
	private int slots = 3;
	[SerializeField]
	private int colors = 5;

	private List<int> values;

	public event PushedKeyCheck OnCheck;

	/// <summary>
	/// Once set, the slots take no input.
	/// </summary>
	public bool IsAnswer { get; set; }

	/// <summary>
	/// Tap receiver of slot index.
	/// </summary>
	public void OnSlot(int index)
	{
		if (IsAnswer)
		{
			return;
		}
		if (values == null)
		{
			values = new List<int>(new int[slots]);
		}
		values[index] = (values[index] + 1) % colors;
		if (OnCheck != null)
		{
			OnCheck(values);
		}
	}
}
