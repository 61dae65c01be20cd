// Stand-in for ClockStone's Audio Toolkit: no clip plays; each sound and music change is printed
// to stdout as a player would hear it.
using System;
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
	private static T instance;

	/// <summary>
	/// Made on first use when the scene holds none, as the toolkit does, and kept across scenes.
	/// </summary>
	public static T Instance
	{
		get
		{
			if (!instance)
			{
				GameObject host = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(host);
				instance = host.AddComponent<T>();
			}
			return instance;
		}
	}

	protected virtual void Awake()
	{
		if (!instance)
		{
			instance = (T)this;
		}
	}
}

public class AudioController : SingletonMonoBehaviour<AudioController>
{
	/// <summary>
	/// Returns null: there is no clip to play.
	/// </summary>
	public static AudioObject Play(string audioID)
	{
		Console.WriteLine("sound: " + audioID);
		return null;
	}

	public static void Stop(string audioID)
	{
	}

	public static void Stop(string audioID, float fadeOutLength)
	{
	}

	public static bool IsPlaying(string audioID)
	{
		return false;
	}

	public static void PlayMusic(string audioID)
	{
		Console.WriteLine("music: " + audioID);
	}

	public static void StopMusic(float fadeOut)
	{
		Console.WriteLine("music: stop");
	}
}

public class AudioObject : MonoBehaviour
{
	public float clipLength { get; private set; }

	public float volume { get; set; }
}
