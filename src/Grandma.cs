using System;
using UnityEngine;

/// <summary>
/// The grandmother of the first room: a tap raises Event; she smiles or not by her sprite.
/// </summary>
public class Grandma : MonoBehaviour
{
	[SerializeField]
	private Sprite normal;
	[SerializeField]
	private Sprite smile;

	public event Action Event;

	public bool IsSmile
	{
		set { GetComponent<SpriteRenderer>().sprite = value ? smile : normal; }
	}

	/// <summary>
	/// Tap receiver.
	/// </summary>
	public void OnClick()
	{
		if (Event != null)
		{
			Event();
		}
	}
}
