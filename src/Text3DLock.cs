using System;
using UnityEngine;

/// <summary>
/// A lock of digit dials; each tap on a dial steps it 0-9 and round again, and reports the digits
/// shown.
/// </summary>
public class Text3DLock : MonoBehaviour
{
	[SerializeField]
	private int dials = 4;

	private int[] digits;

	public event Action<string> OnCheck;

	/// <summary>
	/// Once set, the dials take no input.
	/// </summary>
	public bool IsAnswer { get; set; }

	/// <summary>
	/// Tap receiver of dial index.
	/// </summary>
	public void OnDial(int index)
	{
		if (IsAnswer)
		{
			return;
		}
		if (digits == null)
		{
			digits = new int[dials];
		}
		digits[index] = (digits[index] + 1) % 10;
		if (OnCheck != null)
		{
			OnCheck(string.Concat(digits));
		}
	}
}
