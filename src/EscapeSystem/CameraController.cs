using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// The scene's cameras, reached through BaseGameManager.GetCameraCon.
	/// </summary>
	public class CameraController : MonoBehaviour
	{
		[SerializeField]
		private BgCamera bgcamera;

		public BgCamera GetBgCamera { get { return bgcamera; } }
	}

	/// <summary>
	/// The background (world) camera, on the Camera's GameObject.
	/// </summary>
	public class BgCamera : MonoBehaviour
	{
		public Camera GetCamera { get { return GetComponent<Camera>(); } }
	}
}
