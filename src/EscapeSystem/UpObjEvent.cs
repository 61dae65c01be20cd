using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// An object inside an item close-up, shown or hidden.
	/// </summary>
	public class UpObjEvent : MonoBehaviour
	{
		public bool IsActive
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}
	}
}
