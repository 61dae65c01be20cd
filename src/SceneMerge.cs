using UnityEngine.SceneManagement;

/// <summary>
/// Reads the stage number from the active scene's name ("Stage04" is stage 4).
/// </summary>
public static class SceneMerge
{
	/// <summary>
	/// The number the scene name ends with, or 0 when it ends with none.
	/// </summary>
	public static int GetActiveSceneID()
	{
		string name = GetActiveSceneName();
		int start = name.Length;
		while (start > 0 && char.IsDigit(name[start - 1]))
		{
			start--;
		}
		return start < name.Length ? int.Parse(name.Substring(start)) : 0;
	}

	/// <summary>
	/// prefix followed by the scene number, e.g. "stage_" gives "stage_4" in Stage04.
	/// </summary>
	public static string GetActiveSceneID(string prefix)
	{
		return prefix + GetActiveSceneID();
	}

	public static string GetActiveSceneName()
	{
		return SceneManager.GetActiveScene().name;
	}
}
