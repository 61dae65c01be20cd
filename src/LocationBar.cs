/*
 * Shows the current background's name in a label when initialised.
 */
using UnityEngine;

using UI;

public class LocationBar : MonoBehaviour, IUIObject
{
	[SerializeField]
	private UILabel label;

	public void Init(BaseGameManager _manager)
	{
		label.text = _manager.GetBgObj.GetBgName;
	}
}
