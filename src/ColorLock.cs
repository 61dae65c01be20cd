using UnityEngine;

/// <summary>
/// A lock of slots that each step through colours; it reports every slot's colour index.
/// </summary>
public class ColorLock : SlotLock
{
	[SerializeField]
	private int colors = 5;

	public ColorLock()
	{
		slots = 3;
	}

	protected override int Steps { get { return colors; } }
}
