using System;
using System.Collections;
using UnityEngine;
using EscapeSystem;

namespace UI
{
	/// <summary>
	/// The clear screen: records the clear, runs the OnShow handlers one after another (each gets
	/// the rest of the sequence to call when it is done), then shows the clear picture.
	/// </summary>
	public class UIClear : MonoBehaviour
	{
		[SerializeField]
		private SpriteRenderer picture;

		private float fadetime;
		private Action fadefinished;

		public event Func<Action, IEnumerator> OnShow;

		public bool IsShow { get; private set; }

		public void FadeInit(float time, Action onfinished)
		{
			fadetime = time;
			fadefinished = onfinished;
		}

		/// <summary>
		/// Fades the clear picture in over the FadeInit time, then runs its callback.
		/// </summary>
		public void FadeStart()
		{
			StartCoroutine(IFade());
		}

		public void EventStart()
		{
			SetData();
			Delegate[] handlers = OnShow != null ? OnShow.GetInvocationList() : new Delegate[0];
			RunFrom(handlers, 0);
		}

		/// <summary>
		/// Records this stage as cleared ("st2_clear" in Stage02).
		/// </summary>
		public void SetData()
		{
			Session.SetBool(SceneMerge.GetActiveSceneID("st") + "_clear", true);
		}

		private void RunFrom(Delegate[] handlers, int index)
		{
			if (index < handlers.Length)
			{
				StartCoroutine(((Func<Action, IEnumerator>)handlers[index])(() => RunFrom(handlers, index + 1)));
			}
			else
			{
				SetPicture(1f);
				IsShow = true;
				Console.WriteLine("clear: " + SceneMerge.GetActiveSceneName());
			}
		}

		private IEnumerator IFade()
		{
			for (float t = 0f; t < fadetime; t += Time.deltaTime)
			{
				SetPicture(t / fadetime);
				yield return null;
			}
			SetPicture(1f);
			if (fadefinished != null)
			{
				fadefinished();
			}
		}

		private void SetPicture(float alpha)
		{
			picture.enabled = true;
			Color color = picture.color;
			color.a = alpha;
			picture.color = color;
		}
	}
}
