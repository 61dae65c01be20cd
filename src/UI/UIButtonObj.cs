using System;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// A button of the bottom bar. While a background close-up is open the back button shows
	/// whatever its IsActive and closes the top close-up instead of raising OnEvent.
	/// </summary>
	public class UIButtonObj : MonoBehaviour
	{
		public event Action OnEvent;

		protected BaseGameManager manager;
		private UIBottombar bar;

		public bool IsActive { get; set; }

		/// <summary>
		/// Visible and so tappable.
		/// </summary>
		public virtual bool IsShow { get { return bar.IsShow && (IsActive || IsUpClose); } }

		protected bool IsUpClose { get { return manager != null && manager.IsBgUp; } }

		public void Init(BaseGameManager _manager, UIBottombar _bar)
		{
			manager = _manager;
			bar = _bar;
		}

		/// <summary>
		/// Tap receiver; does nothing while hidden or while the tool bar is locked.
		/// </summary>
		public void OnClick()
		{
			if (!IsShow || (manager != null && manager.IsToolBarLock))
			{
				return;
			}

			if (IsUpClose)
			{
				manager.OnBgUpClose();
			}
			else if (OnEvent != null)
			{
				OnEvent();
			}
		}
	}
}
