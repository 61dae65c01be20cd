/// <summary>
/// A lock of slots that each step through the digit sprites 0-9; it reports every slot's digit.
/// </summary>
public class SpriteLock : SlotLock
{
	public SpriteLock()
	{
		slots = 4;
	}

	protected override int Steps { get { return 10; } }
}
