using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// The backgrounds of a stage, each a GameObject tagged with its background tag; one shows at a
	/// time.
	/// </summary>
	public class BgObjManager : MonoBehaviour
	{
		[SerializeField]
		private List<GameObject> backgrounds = new List<GameObject>();

		private GameObject current;

		/// <summary>
		/// The background that the scene shows at load is the current one until the first move, so
		/// the UI parts that read it at init (LocationBar) get its name.
		/// </summary>
		private void Awake()
		{
			current = backgrounds.Find((obj) => obj.activeSelf);
		}

		/// <summary>
		/// Tag of the background shown, "" when none is.
		/// </summary>
		public string GetBgTag
		{
			get { return current ? current.tag : string.Empty; }
		}

		public string GetBgName
		{
			get { return current ? current.name : string.Empty; }
		}

		/// <summary>
		/// true turns off every Collider2D under the backgrounds, so nothing on them takes a tap.
		/// </summary>
		public bool IsCollLock
		{
			set
			{
				for (int i = 0; i < backgrounds.Count; i++)
				{
					foreach (Collider2D coll in backgrounds[i].GetComponentsInChildren<Collider2D>(true))
					{
						coll.enabled = !value;
					}
				}
			}
		}

		/// <summary>
		/// Shows the background tagged bgtag and hides the others; an unknown tag is logged and
		/// changes nothing. Both tags are the same at every call.
		/// </summary>
		public void ActiveStage(string leveltag, string bgtag)
		{
			GameObject next = backgrounds.Find((obj) => obj.tag == bgtag);
			if (next == null)
			{
				Debug.LogWarning("No background: " + bgtag);
				return;
			}
			current = next;
			for (int i = 0; i < backgrounds.Count; i++)
			{
				backgrounds[i].SetActive(backgrounds[i] == current);
			}
		}
	}
}
