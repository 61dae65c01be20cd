// Stand-in for the Standard Assets image effects (bloom and blur). Nothing is rendered; the bloom
// keeps the values the code writes.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : MonoBehaviour
	{
		public float threshold = 0.25f;
		public float intensity = 0.75f;
	}

	public class BlurOptimized : MonoBehaviour
	{
	}
}
