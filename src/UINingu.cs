/*
 * Manages the scroll panel of collected tools, where each Index value is also a position in the
 * items list. IGetNingu awards a tool with input locked, opening the scroll if needed and waiting
 * for its animation. Each DragDropNingu forwards presses and drags here. A drag is mapped from the
 * UI camera into the background camera's world and tested against 2D colliders, and the OnPress,
 * OnDragDropMove and OnDragDropRelease events pass the results on. IsLock and IsPlaying block
 * scrolling while locked or animating.
 */
using System;
using System.Collections;

using UnityEngine;
using Malee;
using UI;

public class UINingu : MonoBehaviour, IUIObject
{
	public enum Index
	{
		口寄せ,
		木遁,
		火遁,
		風遁,
		水遁,
		手裏剣,
		忍者刀,
	}

	[Serializable]
	public class DragDropNinguList : ReorderableArray<DragDropNingu>{}

	public event Action<DragDropNingu> OnPress;

	public delegate void ItemEvent(GameObject hitobj, DragDropNingu item);
	public event ItemEvent OnDragDropMove;
	public event ItemEvent OnDragDropRelease;

	public const string DefaultTag = "Untagged";

	[SerializeField]
	private UIWidget body;

	[SerializeField]
	private Animator scroll_anima;
	[SerializeField]
	private UIScrollView scroll;
	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	[Reorderable]
	private DragDropNinguList items;

	[SerializeField]
	private Camera uicamera;
	private Camera bgcamera;

	private BaseGameManager manager;

	public bool IsActive
	{
		get
		{
			// Only full opacity counts as shown, so an alpha of 0.5 reads as false.
			return (body.alpha >= 1f);
		}
		set
		{
			body.alpha = value ? 1f : 0f;
		}
	}

	/// <summary>
	/// Positions past the end read as false and are ignored on set; with seven items, this[7]
	/// returns false. The setter updates the scroll either way.
	/// </summary>
	public bool this [int index] 
	{
		get
		{
			bool result = false;
			if ( items.Count > index)
			{
				result = items[index].IsActive;
			}
			return result;
		}
		set
		{
			if ( items.Count > index)
			{
				items[index].IsActive = value;
			}
			ScrollUpdate();
		}
	}

	public bool IsOpen
	{
		get;
		set;
	}

	public bool IsPlaying
	{
		get;
		private set;
	}

	public bool IsLock
	{
		get;
		set;
	}

	/// <summary>
	/// bgcamera is set here and GetItemHit needs it, so this runs before any drag. In scene 1 the
	/// panel starts hidden, and IGetNingu shows it.
	/// </summary>
	public void Init(BaseGameManager _manager)
	{
		IsOpen = false;
		
		manager = _manager;
		bgcamera = manager.GetCameraCon.GetBgCamera.GetCamera;

		if (SceneMerge.GetActiveSceneID() == 1)
		{
			IsActive = false;
		}
	}

	public void OnScroll()
	{
		if (IsPlaying || IsLock)
		{
			return;
		}

		ScrollSwitch ();
	}

	public void ScrollSwitch()
	{
		// IsOpen flips before the animation plays, so it names the target state. IsPlaying stays
		// true until OpenFinish or CloseFinish clears it, and both OnScroll and IGetNingu wait on
		// it.
		IsPlaying = true;

		string state = !IsOpen ? "open" : "close";
		IsOpen = !IsOpen;

		// 再生中なら停止
		if (AudioController.IsPlaying("scroll"))
		{
			AudioController.Stop("scroll");
		}
		AudioController.Play("scroll");
		scroll_anima.Play (state);
	}

	private void ScrollUpdate()
	{
		scroll.UpdatePosition();
		grid.Reposition();
	}

	private void OpenFinish()
	{
		IsPlaying = false;
		ScrollUpdate();
	}

	private void CloseFinish()
	{
		IsPlaying = false;
	}

	/// <summary>
	/// A non-empty calltag plays that text first; otherwise it waits half a second. The lock is set
	/// again after each awaited step and released at the end.
	/// </summary>
	public IEnumerator IGetNingu(Index index, string calltag)
	{
		manager.EventLock(true, true);

		if (!string.IsNullOrEmpty(calltag))
		{
			yield return manager.TextWindowEventShow_Stage(calltag);
		}
		else
		{
			yield return CoroutineCommon.Wait(0.5f);
		}

		manager.EventLock(true, true);
		
		if (SceneMerge.GetActiveSceneID() == 1)
		{
			IsActive = true;
		}
		
		yield return CoroutineCommon.Wait(0.5f);

		string upname = string.Empty;
		// Maps the enum to its close-up name; for example, Index.火遁 gives "火遁(忍具)".
		if (index == Index.口寄せ)
		{
			upname = "口寄せ(忍具)";
		}
		else if (index == Index.忍者刀)
		{
			upname = "忍者刀(忍具)";
		}
		else if (index == Index.手裏剣)
		{
			upname = "手裏剣(忍具)";
		}
		else if (index == Index.木遁)
		{
			upname = "木遁(忍具)";
		}
		else if (index == Index.水遁)
		{
			upname = "水遁(忍具)";
		}
		else if (index == Index.火遁)
		{
			upname = "火遁(忍具)";
		}
		else if (index == Index.風遁)
		{
			upname = "風遁(忍具)";
		}

		manager.GetUpScreen.Show(false, upname);

		manager.EventLock(true, true);

		// The enum's ordinal is used as the list position.
		items[(int)index].IsActive = true;

		if (!IsOpen)
		{
			ScrollSwitch();

			yield return new WaitWhile(() => IsPlaying);
		}

		grid.Reposition();

		yield return null;
		
		manager.EventLock(false, true);
	}

	/// <summary>
	/// Carries the item's position over through viewport coordinates: a point in the middle of the
	/// UI view becomes the middle of the background camera's view, and a 2D collider at that world
	/// point is returned.
	/// </summary>
	private Collider2D GetItemHit(DragDropNingu item)
	{
		Vector3 viewport = uicamera.WorldToViewportPoint(item.transform.position);
		Vector3 worldpoint = bgcamera.ViewportToWorldPoint(viewport);
		worldpoint.z = 0;

		return Physics2D.OverlapPoint(worldpoint);
	}

	/// <summary>
	/// Activates items by list position and repositions the grid once after all of them.
	/// </summary>
	public void GetItems(params int[] indexs)
	{
		for (int i = 0; i < indexs.Length; i++)
		{
			items[indexs[i]].IsActive = true;
		}
		grid.Reposition();
	}

	private void OnEvent(ItemEvent onevent, GameObject hitobj, DragDropNingu item)
	{
		if (onevent != null)
		{
			onevent(hitobj, item);
		}
	}


	public void OnItemPress(DragDropNingu item)
	{
		if (OnPress != null)
		{
			OnPress(item);
		}
	}

	public void OnItemDragDropMove(DragDropNingu item)
	{
		// Any move off a collider tagged "ningu" clears IsUse, and only the item's release sets it
		// again, so leaving the targets once during a drag cancels the drop.
		Collider2D hitobj = GetItemHit(item);
		if (hitobj)
		{
			GameObject obj = hitobj.gameObject;
			if (obj != null && obj.tag == "ningu")
			{
				OnEvent(OnDragDropMove, obj, item);
				return;
			}
		}
		item.IsUse = false;
	}

	public void OnItemDragDropRelease(GameObject surface, DragDropNingu item)
	{
		// When IsUse is true, the release event fires for whatever collider lies under the item,
		// then the scroll is updated; when it is false, nothing happens.
		if (!item.IsUse)
		{
			return;
		}
		
		Collider2D hitobj = GetItemHit(item);
		if (hitobj)
		{
			GameObject obj = hitobj.gameObject;
			if (item.IsUse)
			{
				OnEvent(OnDragDropRelease, obj, item);
			}
		}

		ScrollUpdate();
	}
}
