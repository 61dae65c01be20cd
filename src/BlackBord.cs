using System.Collections.Generic;

/// <summary>
/// Flags kept in memory for one run of the app; an unset flag reads false.
/// </summary>
public static class BlackBord
{
	private static Dictionary<string, bool> flags = new Dictionary<string, bool>();

	public static bool GetBool(string key)
	{
		bool value;
		return flags.TryGetValue(key, out value) && value;
	}

	public static void SetBool(string key, bool value)
	{
		flags[key] = value;
	}
}
