using UnityEngine;

namespace UI
{
	/// <summary>
	/// The location label and the bottom bar. Scenes with no game manager only call Init().
	/// </summary>
	public class UIToolBar : MonoBehaviour
	{
		[SerializeField]
		private UILabel location;

		[SerializeField]
		private UIBottombar bottombar;

		private BaseGameManager manager;

		public UIBottombar Bottombar { get { return bottombar; } }

		public void Init()
		{
			bottombar.Init(manager);
		}

		public void Init(BaseGameManager _manager)
		{
			manager = _manager;
			Init();
		}

		/// <summary>
		/// Shows the current background's name.
		/// </summary>
		public void SetLocation()
		{
			SetLocation(manager.GetBgObj.GetBgName);
		}

		public void SetLocation(string name)
		{
			location.text = name;
		}

		/// <summary>
		/// Shows or hides the bar (All) or its bottom part; the bottom bar is the only part that
		/// takes taps, so both hide it, and a hidden bar takes no taps.
		/// </summary>
		public void IsToolBarActive(ToolBarType type, bool on)
		{
			bottombar.IsShow = on;
		}
	}
}
