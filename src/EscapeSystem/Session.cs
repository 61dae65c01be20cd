using System.Collections.Generic;

namespace EscapeSystem
{
	/// <summary>
	/// Save flags of the game, kept in memory for one run of the app; an unset flag reads false.
	/// </summary>
	public static class Session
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

		/// <summary>
		/// Deletes the save data.
		/// </summary>
		public static void AllDelete()
		{
			flags.Clear();
		}
	}
}
