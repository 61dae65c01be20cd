using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A lock of slots that each step through a number of values; after each tap it reports every
/// slot's value.
/// </summary>
public abstract class SlotLock : MonoBehaviour
{
	[SerializeField]
	protected int slots;

	private List<int> values;

	public event PushedKeyCheck OnCheck;

	/// <summary>
	/// Once set, the slots take no input.
	/// </summary>
	public bool IsAnswer { get; set; }

	/// <summary>
	/// How many values a slot steps through before it wraps to 0.
	/// </summary>
	protected abstract int Steps { get; }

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
		values[index] = (values[index] + 1) % Steps;
		if (OnCheck != null)
		{
			OnCheck(values);
		}
	}
}
