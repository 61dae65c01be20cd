/*
 * Runs the field stage: IInit wires lock, background, grandma and scarecrow callbacks onto the
 * shared StageBehavior, and IFadeEnd plays the opening dialogue. Progress lives in Session flags
 * and in the glowcount counter. The scarecrow needs its mouth item before weeding is judged,
 * weeding every glow sets st2_glow, and st2_glow gates both the tree that drops the memo and the
 * hoe on the ground. Entering the shelf code switches which up-view OnBg03_Shelf opens. The ground
 * tween finishing starts IClear, which ends the stage through GetClear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Malee;
using EscapeSystem;
using AdExtension;

/// <summary>
/// 畑ステージ
/// </summary>
public class Stage02 : BaseGameManager
{
	#region SerializedField
	[SerializeField]
	Item item;
	#endregion

	StageBehavior stagebehavior;

	#region SerializedField
	[SerializeField, Reorderable]
	StageExtension.TweenObjectList glows;
	/// <summary>
	/// Counts weed clicks from OnGlow and is compared with glows.Count to decide whether every weed
	/// is pulled; it is not kept in Session, so it starts at zero whenever this component is
	/// created.
	/// </summary>
	int glowcount;

	[SerializeField]
	SpriteGroupTweenAlpha ground;

	[SerializeField]
	Text3DLock shelf_lock;
	/// <summary>
	/// Exact string that ShelfLockCheck compares with the lock's input; any other value is ignored.
	/// </summary>
	string shelflock_answer = "3145";
	[SerializeField]
	BgObjEvent lockobj;

	[SerializeField]
	SpriteRenderer bg_kakashi_mouse;
	#endregion

	protected override IEnumerator IInit()
	{
		yield return base.IInit();

		BgMove("部屋A", "部屋A");
		GetToolBar.SetLocation();

		stagebehavior = gameObject.GetComponentInChildren<StageBehavior>();
		// stagebehavior must be found and initialised before the subscriptions below, which all go
		// through it.
		stagebehavior.Init(this);

		// Fade setup is done only when fadetime is positive and clearanima is set; IClear makes
		// the same test to choose FadeStart over EventStart, so the two stay in step.
		if (fadetime > 0 && clearanima)
		{
			GetClear.FadeInit(fadetime, GetClear.EventStart);
		}

		GetClear.OnShow += IClean;	//クリア時の処理
		OnBgShowEvent += (bgtag) => OnBgShow(bgtag);
		OnBgCloseEvent += (bgtag) => OnBgClose(bgtag);

		stagebehavior.grandma.Event += GrandmaEvent;
		stagebehavior.kakashi.Event += OnKakashi;
		stagebehavior.OnBgMoveFinish += (value) =>
		{
			if (value != "畑") return;
			stagebehavior.OnceStageSerif("st2_firstmove", "初めて畑に入る");
		};

		stagebehavior.Events.Add("小屋の物置", OnBg03_Shelf);
		shelf_lock.OnCheck += ShelfLockCheck;
		// Grants the 種 item at startup with the last argument false, unlike the pickups later in
		// this class, which pass true.
		GetItem.ItemGet("st01_item_tane4", "種", false);
	}

	protected override IEnumerator IFadeEnd()
	{
		// The toolbar lock is applied again after each awaited dialogue, and only the last line
		// releases it, after grandma's smile is turned off.
		EventLock(UI.ToolBarType.All, true);
		yield return base.IFadeEnd();
		AudioController.PlayMusic("bgm");

		yield return CoroutineCommon.Wait(0.5f);
		yield return TextWindowEventShow_Stage("st2冒頭1");

		EventLock(UI.ToolBarType.All, true);
		yield return CoroutineCommon.Wait(1.0f);
		yield return TextWindowEventShow_Stage("st2冒頭2");

		EventLock(UI.ToolBarType.All, true);
		yield return CoroutineCommon.Wait(0.5f);
		stagebehavior.grandma.IsSmile = false;

		yield return null;
		EventLock(UI.ToolBarType.All, false);
	}

	/// <summary>
	/// Handler for GetClear.OnShow: finishes IDustClean, waits one frame, then invokes the callback
	/// if one was passed.
	/// </summary>
	IEnumerator IClean(System.Action action)
	{
		yield return IDustClean();
		yield return null;
		if (action != null) action();
	}

	/// <summary>
	/// Closes every up-view and the up-screen and locks the toolbar, shows the clear dialogue, then
	/// hides the banner (only when an AdManager instance exists) and stops the music before
	/// starting the clear.
	/// </summary>
	IEnumerator IClear()
	{
		yield return CoroutineCommon.Wait(0.5f);
		AllBgUpClose();
		GetUpScreen.AllClose(false);
		EventLock(UI.ToolBarType.All, true);

		yield return TextWindowEventShow_Stage("クリア");
		EventLock(UI.ToolBarType.All, true);

		if (AdManager.Instance != null) AdManager.Instance.BannerHide();
		stagebehavior.BGMStop();
		yield return null;

		if (fadetime > 0 && clearanima)
		{
			GetClear.FadeStart();
		}
		else
		{
			GetClear.EventStart();
		}
	}

	#region Anonymous
	/// <summary>
	/// Bg表示
	/// </summary>
	/// <param name="bgtag"></param>
	void OnBgShow(string bgtag)
	{
		if (bgtag != "畑のかかし") return;
		// The flag is written before the coroutine starts, so the first-look dialogue for the
		// scarecrow view plays once per session even if the view is reopened.
		if (Session.GetBool("st2_kakashi_firstup")) return;
		EventLock(true, true);
		Session.SetBool("st2_kakashi_firstup", true);
		StartCoroutine(IKakashiFirstEvent());
	}

	/// <summary>
	/// Bg閉じる
	/// </summary>
	/// <param name="bgtag"></param>
	void OnBgClose(string bgtag)
	{

	}

	/// <summary>
	/// アイテムUp表示時の処理
	/// </summary>
	void SetItemUpSerif()
	{
	}

	/// <summary>
	/// 矢印ボタン切り替え
	/// </summary>
	protected override void MoveButtonSwitch()
	{
		stagebehavior.ArrowButtonCheck();
	}
	#endregion

	/// <summary>
	/// おばあちゃんイベント
	/// </summary>
	void GrandmaEvent()
	{
		TextWindowShow_Stage("st2老婆1");
	}

	#region BgUp
	/// <summary>
	/// 小屋の物置
	/// </summary>
	void OnBg03_Shelf()
	{
		// The unlocked shelf view opens only after ShelfLockCheck has set IsAnswer; until then the
		// locked variant is shown.
		string bgtag = shelf_lock.IsAnswer ? "小屋の物置" : "小屋の物置ロック";
		stagebehavior.OnBgUpShow(bgtag);
	}
	#endregion

	#region Glow
	/// <summary>
	/// 雑草クリック
	/// </summary>
	/// <param name="index"></param>
	public void OnGlow(int index)
	{
		AudioController.Play("st02_bush");
		// The count rises before the tween plays; once glowcount reaches glows.Count (with three
		// weeds, on the third click) IGlowTweenFinish shows the all-weeded line.
		glowcount++;
		glows[index].IsColl = false;
		EventLock(true, true);
		glows[index].PlayForward();
	}

	/// <summary>
	/// 草むしり後
	/// </summary>
	/// <param name="index"></param>
	public void GlowTweenFinish(int index)
	{
		StartCoroutine(IGlowTweenFinish(index));
	}

	IEnumerator IGlowTweenFinish(int index)
	{
		// Only a tween finishing with the count at glows.Count shows the all-weeded dialogue;
		// every finish ends by releasing the lock one frame later.
		if (glowcount >= glows.Count)
		{
			yield return TextWindowEventShow_Stage("畑全部草むしる");
			EventLock(true, true);
		}
		yield return null;
		EventLock(false, true);
	}
	#endregion

	#region Kakashi
	/// <summary>
	/// かかしの口をゲット
	/// </summary>
	public void OnGetMouse()
	{
		item.kakashi_mouse.IsActive = false;
		GetItem.ItemGet("item_st2_kakashi_kuchi", "かかしの口", true);
		GetUpScreen.Show("かかしの口");
	}

	public void OnKakashi()
	{
		// Once st2_glow is set the scarecrow only comments, choosing the line by what is still
		// uncollected: memo first, then the hoe, else the last line.
		if (Session.GetBool("st2_glow"))
		{
			if (item.memo.IsActive)
			{
				TextWindowShow_Stage("st2カカシ2");
			}
			else if (item.kuwa.IsActive)
			{
				TextWindowShow_Stage("st2カカシ3");
			}
			else
			{
				TextWindowShow_Stage("st2カカシ4");
			}
			return;
		}
		// Before the mouth is fitted, holding かかしの口 fits it, sets the nose flag, shows the nose
		// and starts the long dialogue; any other selection replays the before-fitting line.
		if (Session.GetBool("st2_kakashi_nose") == false)
		{
			if (GetItem.SelectedItem == "かかしの口")
			{
				bg_kakashi_mouse.enabled = true;
				GetItem.ItemUsed("かかしの口");
				GetUpScreen.RemoveUpObj("かかしの口");
				Session.SetBool("st2_kakashi_nose", true);
				stagebehavior.kakashi.IsNose = true;
				stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
				StartCoroutine(IKakashiSecondEvent());
			}
			else
			{
				StartCoroutine(IKakashiFirstEvent());
			}
		}
		else
		{
			// With the mouth fitted, weeding is judged here: all weeds pulled sets st2_glow and
			// plays the surprised reaction, otherwise the angry not-weeded reaction plays.
			if (glowcount >= glows.Count && Session.GetBool("st2_glow") == false)
			{
				Session.SetBool("st2_glow", true);
				EventLock(true, true);
				StartCoroutine(IGlowEventFinish());
			}
			else
			{
				StartCoroutine(INotGlowEvent());
			}
		}
	}

	IEnumerator IKakashiFirstEvent()
	{
		EventLock(true, true);
		yield return TextWindowEventShow_Stage("カカシ口はめる前");
		yield return null;
		EventLock(false, true);
	}

	IEnumerator IKakashiSecondEvent()
	{
		EventLock(true, true);
		// Face changes are hooked onto the start actions of dialogue entries 0, 2, 4 and 5 before
		// the dialogue is shown, so each expression changes as its line starts; the data needs at
		// least six entries.
		TextDataAsset.TextData textdata = GetTextWindow.GetData.GetTextData("stage_2", "カカシ口はめた後");
		textdata.dataobjs[0].start.action += () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Nikkori);
		textdata.dataobjs[2].start.action += () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Okotteiru);
		textdata.dataobjs[4].start.action += () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
		textdata.dataobjs[5].start.action += () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Nikkori);
		yield return TextWindowEventShow_Stage("カカシ口はめた後");
		EventLock(true, true);
		// Fades around a callback that resets the face to Normal, then hooks entries 2, 4, 5 and 6
		// of the second dialogue the same way, which needs at least seven entries.
		yield return CameraFade.Trans(1.0f, 0.5f, Color.black, () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal));
		textdata = GetTextWindow.GetData.GetTextData("stage_2", "カカシ口はめた後2");
		textdata.dataobjs[2].start.action += () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Nikkori);
		textdata.dataobjs[4].start.action += () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Jitome);
		textdata.dataobjs[5].start.action += () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Komari);
		textdata.dataobjs[6].start.action += () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
		yield return TextWindowEventShow_Stage("カカシ口はめた後2");
		EventLock(true, true);

		// Covers weeding finished before the mouth was fitted: st2_glow is set here, and the
		// surprised reaction plays only while the memo is still active.
		if (glowcount >= glows.Count)
		{
			Session.SetBool("st2_glow", true);
			if (item.memo.IsActive)
			{
				yield return IGlowEventFinish();
			}
		}
		yield return null;
		EventLock(false, true);
	}

	IEnumerator INotGlowEvent()
	{
		stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Okotteiru);
		yield return TextWindowEventShow_Stage("st2カカシ1B1");
		EventLock(true, true);
		yield return null;
		stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
		EventLock(false, true);
	}

	IEnumerator IGlowEventFinish()
	{
		stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Odoroki);
		yield return TextWindowEventShow_Stage("st2カカシ1A");
		EventLock(true, true);
		yield return null;
		stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
		EventLock(false, true);
	}
	#endregion

	#region Memo	
	/// <summary>
	/// アリの木
	/// </summary>
	public void OnAntGlow(TweenExtension.TweenObject antglow)
	{
		// The tree responds only after st2_glow is set; before that the click does nothing.
		if (!Session.GetBool("st2_glow")) return;
		AudioController.Play("st02_tree");
		EventLock(true, true);
		antglow.IsColl = false;
		antglow.PlayForward();
	}

	/// <summary>
	/// メモTween終了
	/// </summary>
	public void MemoTweenFinish()
	{
		// Stops the tree sound started in OnAntGlow, then releases the lock one frame later.
		AudioController.Stop("st02_tree", 0.25f);
		StartCoroutine(IMemoTweenFinish());
	}

	IEnumerator IMemoTweenFinish()
	{
		yield return null;
		EventLock(false, true);
	}

	/// <summary>
	/// メモをゲット
	/// </summary>
	public void OnGetMemo()
	{
		item.memo.IsActive = false;
		GetItem.ItemGet("item_st2_memo", "メモ", true);
		GetUpScreen.Show("メモ");
	}
	#endregion

	#region Paper
	void ShelfLockCheck(string value)
	{
		// Only the exact code continues; IsAnswer is set before the coroutine, so OnBg03_Shelf
		// switches to the unlocked view from now on.
		if (value != shelflock_answer) return;
		shelf_lock.IsAnswer = true;
		EventLock(true, true);
		StartCoroutine(IOpenShelf());
	}

	/// <summary>
	/// 物置の開錠
	/// </summary>
	/// <returns></returns>
	IEnumerator IOpenShelf()
	{
		yield return CoroutineCommon.Wait(0.5f);
		AudioController.Play("lock_open");
		// Raises the lock object by one unit on its local Y axis as the opening cue.
		lockobj.LocalPosition = Vector3.up * 1;
		yield return stagebehavior.IInputSerif();
		EventLock(true, true);
		yield return CoroutineCommon.Wait(0.5f);
		// The unlocked view is shown before the locked one is removed.
		stagebehavior.OnBgUpShow("小屋の物置");
		BgUpRemove("小屋の物置ロック");
		yield return null;
		EventLock(false, true);
	}
	#endregion

	#region Kuwa
	/// <summary>
	/// クワをゲット
	/// </summary>
	public void OnGetKuwa()
	{
		item.kuwa.IsActive = false;
		GetItem.ItemGet("item_st2_kuwa", "クワ", true);
		GetUpScreen.Show("クワ");
	}

	/// <summary>
	/// 畑のクワイベント
	/// </summary>
	public void OnGround()
	{
		// Needs the hoe selected and st2_glow set; either check failing returns silently.
		if (GetItem.SelectedItem != "クワ") return;
		if (!Session.GetBool("st2_glow")) return;
		AudioController.Play("st02_shovel");
		GetItem.ItemUsed("クワ");
		GetUpScreen.RemoveUpObj("クワ");
		EventLock(true, true);
		ground.Play();
	}

	public void GroundTweenFinish()
	{
		AudioController.Stop("st02_shovel", 0.2f);
		// The ground tween finishing is what starts the clear sequence.
		StartCoroutine(IClear());
	}
	#endregion

	#region SerializedField
	/// <summary>
	/// Scene objects for collectable items; IsActive is cleared when each is picked up, and
	/// OnKakashi reads it to choose dialogue.
	/// </summary>
	[System.Serializable]
	public class Item
	{
		public BgObjEvent kakashi_mouse;
		public TweenExtension.TweenObject memo;
		public BgObjEvent kuwa;
	}
	#endregion
}
