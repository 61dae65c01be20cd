using System;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// Back button and the two arrows.
	/// </summary>
	public class UIBottombar : MonoBehaviour
	{
		/// <summary>
		/// An arrow: hidden while a background close-up is open; its handlers get the current
		/// background tag.
		/// </summary>
		public class ArrowObj : UIButtonObj
		{
			public override bool IsShow { get { return base.IsShow && !IsUpClose; } }

			public void SetEvent(Action<string> handler)
			{
				OnEvent += () => handler(manager.GetBgObj.GetBgTag);
			}
		}

		[SerializeField]
		private UIButtonObj backbutton;

		[SerializeField]
		private ArrowObj leftarrow;

		[SerializeField]
		private ArrowObj rightarrow;

		public UIButtonObj back { get { return backbutton; } }
		public ArrowObj LeftArrow { get { return leftarrow; } }
		public ArrowObj RightArrow { get { return rightarrow; } }

		public bool IsShow { get; set; }

		public void Init(BaseGameManager manager)
		{
			IsShow = true;
			backbutton.Init(manager, this);
			leftarrow.Init(manager, this);
			rightarrow.Init(manager, this);
		}
	}
}
