// Stand-in for Unity's UI package (UnityEngine.UI): an image that is switched on and off, and an
// input field holding its text.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
	}

	public class InputField : MonoBehaviour
	{
		public string text { get; set; } = string.Empty;
	}
}
