using System;
using UnityEngine;
using StageExtension;

/// <summary>
/// The grandmother of the first room: a tap raises Event unless the stage has locked input; she
/// smiles or not by her sprite. StageBehavior.Init hands her the stage's manager.
/// </summary>
public class Grandma : MonoBehaviour, IStageObject
{
	[SerializeField]
	private Sprite normal;
	[SerializeField]
	private Sprite smile;

	private BaseGameManager manager;

	public event Action Event;

	public bool IsSmile
	{
		set { GetComponent<SpriteRenderer>().sprite = value ? smile : normal; }
	}

	public void Init(BaseGameManager _manager)
	{
		manager = _manager;
	}

	/// <summary>
	/// Tap receiver.
	/// </summary>
	public void OnClick()
	{
		if (Event != null && !manager.IsEventLock)
		{
			Event();
		}
	}
}
