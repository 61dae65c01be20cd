using System;
using System.Collections;
using UnityEngine;
using EscapeSystem.TextDataAsset;

namespace UI
{
	/// <summary>
	/// Shows a tagged text page by page; a tap moves to the next page and closes after the last.
	/// </summary>
	public class UITextWindow : MonoBehaviour
	{
		[SerializeField]
		private UILabel label;

		/// <summary>
		/// Resources name of the text data.
		/// </summary>
		[SerializeField]
		private string dataname = "TextData";

		private TextDataList data;
		private TextData current;
		private int page;
		/// <summary>
		/// Counts shows, so a waiter ends when its own text is closed or replaced.
		/// </summary>
		private int showcount;

		/// <summary>
		/// Raised when the window closes.
		/// </summary>
		public event Action OnCloseEvent;

		public TextDataList GetData
		{
			get
			{
				if (data == null)
				{
					data = TextDataList.Load(dataname);
				}
				return data;
			}
		}

		public bool IsActive { get { return current != null; } }

		public void Init()
		{
			current = null;
			label.text = string.Empty;
		}

		/// <summary>
		/// Starts showing the text at once; the result ends when the window closes. A tag the data
		/// lacks is logged and shows nothing.
		/// </summary>
		public IEnumerator Show(string level, string tag)
		{
			TextData textdata = GetData.GetTextData(level, tag);
			if (textdata == null)
			{
				Debug.LogWarning("No text: " + level + " " + tag);
				return IWaitClose(-1);
			}

			showcount++;
			current = textdata;
			ShowPage(0);
			return IWaitClose(showcount);
		}

		/// <summary>
		/// For scenes with no game manager: ends when the last page is tapped away.
		/// </summary>
		public IEnumerator OnGameOutShow(string level, string tag)
		{
			return Show(level, tag);
		}

		/// <summary>
		/// Tap receiver.
		/// </summary>
		public void OnClick()
		{
			if (!IsActive)
			{
				return;
			}

			if (page + 1 < current.dataobjs.Count)
			{
				ShowPage(page + 1);
			}
			else
			{
				AudioController.Play("btn_close");
				Close();
			}
		}

		public void OnClose_NoSound()
		{
			if (IsActive)
			{
				Close();
			}
		}

		private void ShowPage(int index)
		{
			page = index;
			TextDataObj obj = current.dataobjs[index];
			label.text = obj.text;
			Console.WriteLine("text: " + obj.text);
			if (obj.start.action != null)
			{
				obj.start.action();
			}
		}

		private void Close()
		{
			current = null;
			label.text = string.Empty;
			if (OnCloseEvent != null)
			{
				OnCloseEvent();
			}
		}

		private IEnumerator IWaitClose(int id)
		{
			// Polled, so a window left open does not count as something moving on by time.
			yield return new WaitWhile(() => IsActive && showcount == id);
		}
	}
}
