/*
 * Holds the hook through which stage objects receive the game manager. It also declares closed,
 * non-generic list classes over Malee's ReorderableArray, one per element type, each marked
 * Serializable so a script can keep such a list as a single field.
 */
using System;
using UnityEngine;
using Malee;
using EscapeSystem;

namespace StageExtension
{
	/// <summary>
	/// A stage object that StageBehavior.Init hands the game manager to.
	/// </summary>
	public interface IStageObject
	{
		void Init(BaseGameManager manager);
	}

	[Serializable]
	public class BgObjEventList : ReorderableArray<BgObjEvent>
	{
	}

	[Serializable]
	public class UpObjEventList : ReorderableArray<UpObjEvent>
	{
	}

	[Serializable]
	public class TweenObjectList : ReorderableArray<TweenExtension.TweenObject>
	{
	}

	[Serializable]
	public class SpriteRenderList : ReorderableArray<SpriteRenderer>
	{
	}

	[Serializable]
	public class Collider2DList : ReorderableArray<Collider2D>
	{
	}
}
