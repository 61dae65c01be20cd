using UnityEngine;

/// <summary>
/// The room light: the lit object shows while it is on.
/// </summary>
public class Bg02_Light : MonoBehaviour
{
	[SerializeField]
	private GameObject lit;

	/// <summary>
	/// The light starts on.
	/// </summary>
	public void Init()
	{
		lit.SetActive(true);
	}

	public void LightSwitch()
	{
		lit.SetActive(!lit.activeSelf);
	}
}
