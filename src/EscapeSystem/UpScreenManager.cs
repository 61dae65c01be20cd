using System;
using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// Item close-ups, each a GameObject tagged with its up tag. Those opened stack up: the last
	/// one shows, and closing it shows the one below.
	/// </summary>
	public class UpScreenManager : MonoBehaviour
	{
		[SerializeField]
		private List<GameObject> upobjs = new List<GameObject>();

		private List<GameObject> opens = new List<GameObject>();

		/// <summary>
		/// Raised with the tag of a close-up the player closed.
		/// </summary>
		public event Action<string> OnCloseEvent;

		/// <summary>
		/// Tag of the close-up shown, "" when none.
		/// </summary>
		public string GetUpObjTag
		{
			get { return opens.Count > 0 ? opens[opens.Count - 1].tag : string.Empty; }
		}

		public void Show(string uptag)
		{
			Show(true, uptag);
		}

		/// <summary>
		/// Opens the close-up over the others, with the sound "up" when issound; one already open
		/// comes to the top. An unknown tag is logged and opens nothing.
		/// </summary>
		public void Show(bool issound, string uptag)
		{
			GameObject obj = upobjs.Find((up) => up.tag == uptag);
			if (obj == null)
			{
				Debug.LogWarning("No close-up: " + uptag);
				return;
			}
			if (issound)
			{
				AudioController.Play("up");
			}
			opens.Remove(obj);
			opens.Add(obj);
			Refresh();
		}

		/// <summary>
		/// Closes the given close-ups wherever they are in the stack.
		/// </summary>
		public void RemoveUpObj(params string[] uptags)
		{
			opens.RemoveAll((obj) =>
			{
				bool isremove = Array.IndexOf(uptags, obj.tag) >= 0;
				if (isremove)
				{
					obj.SetActive(false);
				}
				return isremove;
			});
			Refresh();
		}

		public void AllClose(bool issound)
		{
			if (issound && opens.Count > 0)
			{
				AudioController.Play("btn_close");
			}
			for (int i = 0; i < opens.Count; i++)
			{
				opens[i].SetActive(false);
			}
			opens.Clear();
		}

		/// <summary>
		/// Tap receiver of the close button: closes the top close-up and raises OnCloseEvent.
		/// </summary>
		public void OnClose()
		{
			if (opens.Count == 0)
			{
				return;
			}
			string uptag = GetUpObjTag;
			AudioController.Play("btn_close");
			RemoveUpObj(uptag);
			if (OnCloseEvent != null)
			{
				OnCloseEvent(uptag);
			}
		}

		private void Refresh()
		{
			for (int i = 0; i < opens.Count; i++)
			{
				opens[i].SetActive(i == opens.Count - 1);
			}
		}
	}
}
