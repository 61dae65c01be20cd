using System.Collections;
using UnityEngine;

/// <summary>
/// Waits and coroutines that need no behaviour of the caller. They run on a hidden host that
/// survives scene loads.
/// </summary>
public static class CoroutineCommon
{
	private class Host : MonoBehaviour
	{
	}

	private static Host host;

	/// <summary>
	/// The hidden DontDestroyOnLoad host, made on first use.
	/// </summary>
	private static MonoBehaviour GetHost
	{
		get
		{
			// The host's object is gone only when the engine is reset (a new app run in tests).
			if (!host || !host.gameObject)
			{
				GameObject obj = new GameObject("CoroutineCommon");
				Object.DontDestroyOnLoad(obj);
				host = obj.AddComponent<Host>();
			}
			return host;
		}
	}

	public static WaitForSeconds Wait(float sec)
	{
		return new WaitForSeconds(sec);
	}

	public static Coroutine Start(IEnumerator routine)
	{
		return GetHost.StartCoroutine(routine);
	}
}
