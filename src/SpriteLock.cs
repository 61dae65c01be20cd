using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A lock of slots that each step through the digit sprites 0-9; after each tap it reports every
/// slot's digit.
/// </summary>
public class SpriteLock : MonoBehaviour
{
	[SerializeField]
	private int slots = 4;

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
		values[index] = (values[index] + 1) % 10;
		if (OnCheck != null)
		{
			OnCheck(values);
		}
	}
}
