// Stand-in for the ad SDK (AdManager, interstitial, escape banner, app package, Act.ActData,
// AdExtension) and the Soundio and UnityEngine.Advertisements namespaces, of which nothing is
// used. No ad is ever shown or loaded, and nothing here makes a caller wait.
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
	/// <summary>
	/// Null unless the scene holds an AdManager.
	/// </summary>
	public static AdManager Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void BannerHide()
	{
	}
}

public class AdInterstitial : MonoBehaviour
{
	/// <summary>
	/// Null unless the scene holds an AdInterstitial.
	/// </summary>
	public static AdInterstitial Instance { get; private set; }

	public static bool IsExclusion { get; set; }

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void Init()
	{
	}
}

public static class AdUtility
{
	/// <summary>
	/// True: the app is not paid for, so it shows ads.
	/// </summary>
	public static bool IsAd { get; } = true;
}

public class AdEscapeBanner : MonoBehaviour
{
	public void Init()
	{
	}

	public void Show()
	{
		Console.WriteLine("ad: escape banner shown");
	}

	public void Hide()
	{
	}
}

public class ActPackage : MonoBehaviour
{
	public event Action OnHide;
	public event Action<bool, string> OnLoaded;

	/// <summary>
	/// False: there is no package to show.
	/// </summary>
	public bool EnableDisplay()
	{
		return false;
	}

	public void Load()
	{
		if (OnLoaded != null)
		{
			OnLoaded(false, "no package");
		}
	}

	/// <summary>
	/// With no package loaded the display closes at once.
	/// </summary>
	public void Show()
	{
		if (OnHide != null)
		{
			OnHide();
		}
	}
}

namespace Act
{
	public static class ActData
	{
		/// <summary>
		/// Reads ACT_<KEY> from the environment (e.g. ACT_REVIEWURL); "" when unset.
		/// </summary>
		public static string GetString(string key)
		{
			string value = Environment.GetEnvironmentVariable("ACT_" + key.ToUpperInvariant());
			return value ?? string.Empty;
		}
	}
}

namespace AdExtension
{
	public static class AdExtensions
	{
		public static string StringBuild(params object[] values)
		{
			return string.Concat(values);
		}
	}

	public static class AdDebug
	{
		public static void LogWarning(string message)
		{
			Debug.LogWarning(message);
		}

		public static void LogError(string message)
		{
			Debug.LogError(message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Debug.LogFormat(format, args);
		}

		public static void LogException(Exception exception)
		{
			Debug.LogException(exception);
		}
	}
}

// An empty namespace is not written to the assembly, so each holds one internal marker type:
// that is enough for `using` in the game's assembly.
namespace Soundio
{
	internal static class NamespaceMarker
	{
	}
}

namespace UnityEngine.Advertisements
{
	internal static class NamespaceMarker
	{
	}
}
