using System.Collections.Generic;

/// <summary>
/// Reports the keys entered so far on a lock.
/// </summary>
public delegate void PushedKeyCheck(List<int> keys);
