using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// An object of a background: shown or hidden, tappable through its Collider2D and drawn by its
	/// SpriteRenderer, both on the same GameObject.
	/// </summary>
	public class BgObjEvent : MonoBehaviour
	{
		public bool IsActive
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}

		public bool IsColl
		{
			get { return GetComponent<Collider2D>().enabled; }
			set { GetComponent<Collider2D>().enabled = value; }
		}

		public bool IsRender
		{
			get { return GetSpriteRenderer.enabled; }
			set { GetSpriteRenderer.enabled = value; }
		}

		public Vector3 LocalPosition
		{
			set { transform.localPosition = value; }
		}

		public SpriteRenderer GetSpriteRenderer
		{
			get { return GetComponent<SpriteRenderer>(); }
		}
	}
}
