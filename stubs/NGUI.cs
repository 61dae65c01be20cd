// Stand-in for NGUI: the widgets, scroll view, grid, drag-drop item and position tween that the
// project uses. Nothing is drawn; drags arrive as NGUI's messages (OnDragStart, OnDrag, OnDragEnd).
using System;
using System.Collections;
using UnityEngine;

public class UIWidget : Behaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set
		{
			Color c = color;
			c.a = value;
			color = c;
		}
	}
}

public class UI2DSprite : UIWidget
{
	public GameObject cachedGameObject
	{
		get { return gameObject; }
	}
}

public class UILabel : UIWidget
{
	public string text;
}

public class UIScrollView : MonoBehaviour
{
	public void UpdatePosition()
	{
	}
}

public class UIGrid : MonoBehaviour
{
	public void Reposition()
	{
	}
}

public class UIDragDropItem : MonoBehaviour
{
	protected Transform mTrans;

	private bool mDragging;
	private Vector3 startpos;

	protected virtual void Awake()
	{
		mTrans = transform;
	}

	public void OnDragStart()
	{
		if (!enabled || mDragging)
		{
			return;
		}
		mDragging = true;
		OnDragDropStart();
	}

	public void OnDrag(Vector2 delta)
	{
		if (!enabled || !mDragging)
		{
			return;
		}
		OnDragDropMove(delta);
	}

	/// <summary>
	/// The surface is the object under the item, found by a 2D point test at its position.
	/// </summary>
	public void OnDragEnd()
	{
		if (!enabled || !mDragging)
		{
			return;
		}
		mDragging = false;
		Collider2D hit = Physics2D.OverlapPoint(mTrans.position);
		OnDragDropRelease(hit ? hit.gameObject : null);
	}

	protected virtual void OnDragDropStart()
	{
		startpos = mTrans.localPosition;
	}

	protected virtual void OnDragDropMove(Vector2 delta)
	{
		mTrans.localPosition = mTrans.localPosition + (Vector3)delta;
	}

	/// <summary>
	/// The item goes back to its place on the next frame, as NGUI's grid does, so the release
	/// handlers still see where it was dropped.
	/// </summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		StartCoroutine(IReturn());
	}

	private IEnumerator IReturn()
	{
		yield return null;
		mTrans.localPosition = startpos;
	}
}

public class TweenPosition : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;
	public float duration = 1f;

	private float factor;
	private bool forward = true;
	private Coroutine playing;

	public Transform cachedTransform
	{
		get { return transform; }
	}

	public void ResetToBeginning()
	{
		factor = forward ? 0f : 1f;
		Sample();
	}

	public void Play(bool forward)
	{
		this.forward = forward;
		enabled = true;
		if (playing != null)
		{
			StopCoroutine(playing);
		}
		playing = StartCoroutine(IPlay());
	}

	private IEnumerator IPlay()
	{
		float target = forward ? 1f : 0f;
		while (factor != target)
		{
			yield return null;
			float step = duration > 0f ? Time.deltaTime / duration : 1f;
			factor = forward ? Math.Min(1f, factor + step) : Math.Max(0f, factor - step);
			Sample();
		}
		playing = null;
		enabled = false;
	}

	private void Sample()
	{
		cachedTransform.localPosition = from + (to - from) * factor;
	}
}
