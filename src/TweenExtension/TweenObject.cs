/*
 * Moves its object linearly by a set offset over a set time in a coroutine, then raises
 * OnFinished; it also switches the object and its collider on or off.
 */
using System;
using System.Collections;
using UnityEngine;

namespace TweenExtension
{
	/// <summary>
	/// Moves its object by move over duration simulated seconds, then raises OnFinished.
	/// </summary>
	public class TweenObject : MonoBehaviour
	{
		[SerializeField]
		private float duration = 1f;
		[SerializeField]
		private Vector3 move;

		public event Action OnFinished;

		public bool IsActive
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}

		public bool IsColl
		{
			set { GetComponent<Collider2D>().enabled = value; }
		}

		public void PlayForward()
		{
			StartCoroutine(IPlay());
		}

		private IEnumerator IPlay()
		{
			Vector3 from = transform.localPosition;
			for (float t = 0f; t < duration; t += Time.deltaTime)
			{
				transform.localPosition = from + move * (t / duration);
				yield return null;
			}
			// Lands exactly on the end, which the loop always stops short of; a duration of 0 or
			// less skips the loop and jumps straight there.
			transform.localPosition = from + move;
			if (OnFinished != null)
			{
				OnFinished();
			}
		}
	}
}
