/*
 * Keeps a persisted on/off preference for showing characters, plus a bottom-bar toggle that flips
 * it. CharaSwitch loads the value before the first scene, defaulting to on, and saves each change;
 * UICharaSwitchButton mirrors it with a slide tween and gray or white child sprites, closes any
 * open text window and then raises its own event.
 */
using UnityEngine;
using System;

namespace UI
{
	public class CharaSwitch
	{
		public static bool IsChara { get; private set; }

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		private static void Init()
		{
			IsChara = PlayerPrefs.GetInt("ischara", 1) == 1;
		}

		public static void Change()
		{
			IsChara = !IsChara;
			PlayerPrefs.SetInt("ischara", IsChara ? 1 : 0);
		}
	}

	public class UICharaSwitchButton : MonoBehaviour, IUIObject
	{
		public event Action buttonevent;

		[SerializeField]
		private TweenPosition sliderbutton;
		[SerializeField]
		private NGUIChildColor charaswitch;

		private bool isswitch;

		private BaseGameManager manager;

		// tween用
		private Vector3 from_point;
		private Vector3 to_point;
		private float duration;

		public void Init(BaseGameManager _manager)
		{
			manager = _manager;

			if(sliderbutton != null)
			{
				// 必要なので値コピー
				from_point = sliderbutton.from;
				to_point = sliderbutton.to;
				duration = sliderbutton.duration;

				// キャラ非表示
				if(!CharaSwitch.IsChara)
				{
					sliderbutton.ResetToBeginning();

					sliderbutton.from = to_point;
					sliderbutton.to = from_point;
					sliderbutton.duration = duration;

					sliderbutton.enabled = false;
					sliderbutton.cachedTransform.localPosition = to_point;
				}
			}

			if (charaswitch != null)
			{
				charaswitch.SetColor(!CharaSwitch.IsChara ? Color.gray : Color.white);
			}
		}

		public void OnSwitch()
		{
			AudioController.Play("btn");

			isswitch = !isswitch;

			if(sliderbutton != null)
			{
				sliderbutton.Play(isswitch);
			}

			CharaSwitch.Change();

			if (charaswitch != null)
			{
				charaswitch.SetColor(!CharaSwitch.IsChara ? Color.gray : Color.white);
			}

			// 文字送り消す
			if (manager.GetTextWindow != null && manager.GetTextWindow.IsActive)
			{
				manager.GetTextWindow.OnClose_NoSound();
			}

			if(buttonevent != null)
			{
				buttonevent();
			}
		}

		public void SliderTweenFinish()
		{

		}
	}
}
