/*
 * Each frame, enables or disables the child text to match whether the Image is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EnableInChild : MonoBehaviour 
{
	[SerializeField]
	private Image self;
	[SerializeField]
	private TextMeshProUGUI child;

	private void Update()
	{
		if (child != null)
		{
			child.enabled = self.enabled;
		}
	}
}
