using UnityEngine;

/// <summary>
/// The live instance of T, set in Awake and dropped when it is destroyed; null while none exists.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance { get; private set; }

	protected virtual void Awake()
	{
		Instance = this as T;
	}

	protected virtual void OnDestroy()
	{
		if (Instance == this as T)
		{
			Instance = null;
		}
	}
}
