/*
 * Turns one tool icon into a draggable item that hands clicks, drags and drops to its UINingu
 * manager, which decides whether a drop hits a target. While dragged, the icon hides its normal
 * sprite, shows move_sprite and doubles its scale. The manager clears IsUse whenever the icon is
 * over no valid target, which grays it and shows the notuse overlay. Release restores the look and
 * resets IsUse for the next drag.
 */
using System;

using UnityEngine;
using UI;

public class DragDropNingu : UIDragDropItem
{
	[SerializeField]
	private UINingu manager;
	
	[SerializeField]
	private UI2DSprite self;
	[SerializeField]
	private Sprite init_sprite;
	[SerializeField]
	private Color init_color;
	[SerializeField]
	private UI2DSprite move_sprite;
	[SerializeField]
	private UI2DSprite notuse;
	
	[SerializeField]
	private int index;
	
	private bool isuse = true;

	public bool IsActive
	{
		get
		{
			if (self != null)
			{
				return self.cachedGameObject.activeSelf;
			}
			return false;
		}
		set
		{
			if (self != null)
			{
				self.SetActive(value);
			}
		}
	}
	
	public bool IsUse
	{
		get
		{
			return isuse;
		}
		set
		{
			// Returning on an unchanged value skips reapplying the overlay and colour.
			if (isuse == value)
			{
				return;
			}
			
			isuse = value;

			if (notuse != null)
			{
				notuse.enabled = !isuse;
			}

			if (move_sprite != null)
			{
				move_sprite.color = !isuse ? Color.gray : init_color;
			}
		}
	}
	
	public Vector3 LocalScale
	{
		get
		{
			return mTrans.localScale;
		}
		set
		{
			mTrans.localScale = value;
		}
	}
	
	public int Index
	{
		get
		{
			return index;
		}
	}

	/// <summary>
	/// Compares the serialized slot number with the enum's ordinal, so an item whose index is 2
	/// matches UINingu.Index.火遁.
	/// </summary>
	public bool IsIndexCheck(UINingu.Index value)
	{
		return (index == (int)value);
	}
	
	private void OnItemClick()
	{
		if (manager.IsLock)
		{
			return;
		}
		manager.OnItemPress(this);
	}
		
	protected override void OnDragDropStart()
	{
		// When locked, the base call is skipped too, so no drag begins.
		if (manager.IsLock)
		{
			return;
		}
		
		move_sprite.enabled = true;
		self.enabled = false;
		
		base.OnDragDropStart();
	}
	
	protected override void OnDragDropMove(Vector2 delta)
	{
		LocalScale = Vector3.one * 2f;
		base.OnDragDropMove(delta);
		
		manager.OnItemDragDropMove(this);
	}
	
	protected override void OnDragDropRelease(GameObject surface)
	{
		LocalScale = Vector3.one;
		move_sprite.enabled = false;
		self.enabled = true;
		
		base.OnDragDropRelease(surface);
		
		manager.OnItemDragDropRelease(surface, this);
		
		// IsUse is reset only after the manager has read it, so a drag that left every target
		// still drops nothing.
		IsUse = true;
	}
}
