using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A full-screen cover that fades in and out over simulated time. Every fade runs on the cover's
/// hidden DontDestroyOnLoad host, so it goes on whether or not the caller waits for it and
/// survives a scene load.
/// </summary>
public static class CameraFade
{
	public enum Mode
	{
		In,
		Out,
	}

	private class Cover : MonoBehaviour
	{
		/// <summary>
		/// Fades, holds and reveals running.
		/// </summary>
		public int running;
		/// <summary>
		/// Opacity: 0 clear, 1 covered.
		/// </summary>
		public float alpha;
	}

	private static Cover cover;

	private static Cover GetCover
	{
		get
		{
			// The cover's object is gone only when the engine is reset (a new app run in tests).
			if (!cover || !cover.gameObject)
			{
				GameObject obj = new GameObject("CameraFade");
				UnityEngine.Object.DontDestroyOnLoad(obj);
				cover = obj.AddComponent<Cover>();
			}
			return cover;
		}
	}

	/// <summary>
	/// Set before a scene change to keep the cover up until the next scene clears it.
	/// </summary>
	public static bool IsFadeLock { get; set; }

	/// <summary>
	/// True while any fade, hold or reveal runs.
	/// </summary>
	public static bool IsActive { get { return GetCover.running > 0; } }

	/// <summary>
	/// true puts the cover up at once, waiting for Start(Mode.Out, t); false takes it down.
	/// </summary>
	public static void SetCameraActive(bool b)
	{
		GetCover.alpha = b ? 1f : 0f;
	}

	public static Coroutine Start(Mode mode, float time)
	{
		return GetCover.StartCoroutine(IRun(IFade(mode == Mode.In ? 1f : 0f, time)));
	}

	/// <summary>
	/// Covers over time, runs action while covered, holds for wait, then reveals over time.
	/// </summary>
	public static Coroutine Trans(float time, float wait, Color color, Action action)
	{
		return GetCover.StartCoroutine(IRun(ITrans(time, wait, color, action, null)));
	}

	public static Coroutine Trans(float time, float wait, Color color)
	{
		return Trans(time, wait, color, null);
	}

	public static Coroutine Trans(float time, float wait, Action action)
	{
		return Trans(time, wait, Color.black, action);
	}

	/// <summary>
	/// Covers over time and loads the scene. With IsFadeLock set the cover stays until the next
	/// scene clears it, then reveals over time; otherwise it stays up for the next scene to reveal.
	/// </summary>
	public static Coroutine Trans(float time, string scene)
	{
		return Trans(time, scene, 0f, Color.black);
	}

	public static Coroutine Trans(float time, string scene, float wait, Color color)
	{
		return GetCover.StartCoroutine(IRun(ITrans(time, wait, color, null, scene)));
	}

	private static IEnumerator IRun(IEnumerator routine)
	{
		Cover owner = GetCover;
		owner.running++;
		yield return routine;
		owner.running--;
	}

	/// <summary>
	/// Nothing is drawn here, so the colour of the cover is not kept.
	/// </summary>
	private static IEnumerator ITrans(float time, float wait, Color color, Action action, string scene)
	{
		yield return IFade(1f, time);
		if (action != null)
		{
			action();
		}
		if (wait > 0f)
		{
			yield return new WaitForSeconds(wait);
		}
		if (scene != null)
		{
			// Read before the load: the next scene clears it.
			bool ishold = IsFadeLock;
			SceneManager.LoadScene(scene);
			if (!ishold)
			{
				yield break;
			}
			yield return new WaitWhile(() => IsFadeLock);
		}
		yield return IFade(0f, time);
	}

	private static IEnumerator IFade(float to, float time)
	{
		Cover owner = GetCover;
		float from = owner.alpha;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			owner.alpha = from + (to - from) * (t / time);
			yield return null;
		}
		owner.alpha = to;
	}
}
