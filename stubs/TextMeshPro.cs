// Stand-in for TextMesh Pro: the UI text component, only switched on and off here.
using UnityEngine;

namespace TMPro
{
	public class TextMeshProUGUI : Behaviour
	{
	}
}
