using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the alpha of every SpriteRenderer under it from from to to over duration simulated
/// seconds, then raises OnFinished.
/// </summary>
public class SpriteGroupTweenAlpha : MonoBehaviour
{
	[SerializeField]
	private float duration = 1f;
	[SerializeField]
	private float from = 0f;
	[SerializeField]
	private float to = 1f;

	public event Action OnFinished;

	public bool IsPlaying { get; private set; }

	public bool IsRender
	{
		set
		{
			foreach (SpriteRenderer render in GetComponentsInChildren<SpriteRenderer>(true))
			{
				render.enabled = value;
			}
		}
	}

	public bool IsColl
	{
		set
		{
			foreach (Collider2D coll in GetComponentsInChildren<Collider2D>(true))
			{
				coll.enabled = value;
			}
		}
	}

	/// <summary>
	/// Starts again from the beginning when it is already playing.
	/// </summary>
	public void Play()
	{
		StopAllCoroutines();
		IsPlaying = true;
		StartCoroutine(IPlay());
	}

	private IEnumerator IPlay()
	{
		for (float t = 0f; t < duration; t += Time.deltaTime)
		{
			SetAlpha(from + (to - from) * (t / duration));
			yield return null;
		}
		SetAlpha(to);
		IsPlaying = false;
		if (OnFinished != null)
		{
			OnFinished();
		}
	}

	private void SetAlpha(float alpha)
	{
		foreach (SpriteRenderer render in GetComponentsInChildren<SpriteRenderer>(true))
		{
			Color color = render.color;
			render.color = new Color(color.r, color.g, color.b, alpha);
		}
	}
}
