/*
 * Runs stage seven: after the opening text, the player chains item puzzles toward the ending. The
 * lantern lights dark views, the key opens the wood box, the shovel digs up the magic box, a
 * four-value lock opens it, and its powder on the field starts the scripted finale. Session flags
 * record each step so that later clicks take the later branch. Public callbacks such as
 * WoodBoxKeyAnimaFinish and WhiteFadeOutFinish resume each sequence as a coroutine. EventLock
 * holds input while a sequence plays and releases it at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using AdExtension;
using Soundio;
using Malee;
using EscapeSystem.XmlExtention;
using EscapeSystem;
using EscapeSystem.TextDataAsset;

public class Stage07 : BaseGameManager
{
	/// <summary>
	/// Scene references to the pickable items; each one is hidden once collected.
	/// </summary>
	[Serializable]
	public class Item
	{
		public BgObjEvent lantern;
		public BgObjEvent box;
		public BgObjEvent key;
		public BgObjEvent scop;
	}

	[SerializeField]
	private Item item;

	private StageBehavior stagebehavior;

	[SerializeField]
	private SpriteGroupTweenAlpha bg08_dirts;

	/// <summary>
	/// Two looks of the wood box: OpenWoodBox shows entry 1 when opening and entry 0 otherwise.
	/// </summary>
	[SerializeField]
	[Reorderable]
	private StageExtension.BgObjEventList woodboxs;
	[SerializeField]
	private Animator boxkey;
	[SerializeField]
	private SpriteLock box_lock;
	/// <summary>
	/// Entry 0 shows while the box is locked; IOpenMagicBox swaps it for entry 1.
	/// </summary>
	[SerializeField]
	[Reorderable]
	private StageExtension.UpObjEventList magicboxs;
	/// <summary>
	/// The values BoxLockCheck compares the lock's input with through ListEqual.
	/// </summary>
	private List<int> boxlock_answer = new List<int>() { 4, 9, 3, 7 };

	/// <summary>
	/// Field tree views; IUseMagicPowder leaves only the entry at position 1 active in each list.
	/// </summary>
	[SerializeField]
	[Reorderable]
	private StageExtension.BgObjEventList bg03_trees;
	[SerializeField]
	[Reorderable]
	private StageExtension.BgObjEventList bg03left_trees;

	[SerializeField]
	private ParticleSystem powder;
	[SerializeField]
	private SpriteGroupTweenAlpha whitefade_in;
	[SerializeField]
	private SpriteGroupTweenAlpha whitefade_out;

	[SerializeField]
	private Animator dirt_anima;

	[SerializeField]
	private BgObjEvent real;
	[SerializeField]
	private SpriteRenderer tree;
	[SerializeField]
	private SpriteRenderer kakashi_tere;

	[SerializeField]
	private BgObjEvent up_real;
	[SerializeField]
	private BgObjEvent up_kakahsi;
	[SerializeField]
	private GameObject beasthand;
	[SerializeField]
	private GameObject humanhand;

	/// <summary>
	/// Sets the starting room and subscribes the handlers. The clear fade is prepared only when
	/// fadetime is positive and clearanima is set, the same test IClear uses to choose between
	/// fading and starting the clear event directly.
	/// </summary>
	protected override IEnumerator IInit()
	{
		yield return base.IInit();

		BgMove("部屋A", "部屋A");
		GetToolBar.SetLocation();
		stagebehavior = gameObject.GetComponentInChildren<StageBehavior>();
		stagebehavior.Init(this);

		if (fadetime > 0f && clearanima)
		{
			GetClear.FadeInit(fadetime, GetClear.EventStart);
		}

		// When the clear screen shows, IClean runs IDustClean first and then the supplied
		// callback.
		GetClear.OnShow += IClean;
		OnBgShowEvent += (bgtag) => 
		{ 
			OnBgShow(bgtag); 
		};
		OnBgCloseEvent += (bgtag) => 
		{ 
			OnBgClose(bgtag);
		};
		stagebehavior.OnBgMoveFinish += OnBgMoveFinish;

		stagebehavior.grandma.Event += GrandmaEvent;
		stagebehavior.kakashi.Event += KakashiEvent;
		box_lock.OnCheck += BoxLockCheck;

		// 忍具ペンダント
		GetItem.ItemGet("item_st6_pendant_syounen", "ペンダント左", false);
	}

	/// <summary>
	/// The whole toolbar is locked for the opening text. The lock is set again after each awaited
	/// window so the following wait stays locked, and only the last call releases it.
	/// </summary>
	protected override IEnumerator IFadeEnd()
	{
		EventLock(UI.ToolBarType.All, true);

		yield return base.IFadeEnd();

		AudioController.PlayMusic("bgm");

		yield return CoroutineCommon.Wait(0.5f);

		yield return TextWindowEventShow_Stage("st7冒頭1");

		EventLock(UI.ToolBarType.All, true);

		yield return CoroutineCommon.Wait(0.5f);

		yield return TextWindowEventShow_Stage("st7冒頭2");

		EventLock(UI.ToolBarType.All, true);

		yield return CoroutineCommon.Wait(0.5f);

		yield return null;

		EventLock(UI.ToolBarType.All, false);
	}

	private IEnumerator IClean(Action action)
	{
		yield return IDustClean();

		yield return null;

		if (action != null)
		{
			action();
		}
	}

	// ゲームクリア
	private IEnumerator IClear()
	{
		// Ending path: after the clear text it hides the banner, stops the music, and then either
		// fades or starts the clear event at once.
		yield return CoroutineCommon.Wait(0.5f);

		// ビハインド以下を非表示
		AllBgUpClose();
		
		GetUpScreen.AllClose(false);

		EventLock(UI.ToolBarType.All, true);

		yield return TextWindowEventShow_Stage("クリア");
		
		EventLock(UI.ToolBarType.All, true);
		
		if (AdManager.Instance != null)
		{
			AdManager.Instance.BannerHide();
		}
		
		stagebehavior.BGMStop();
		
		yield return null;
		
		// フェードして終わり
		if (fadetime > 0f && clearanima)
		{
			GetClear.FadeStart();
		}
		// 効果音等を待たず終わり
		else
		{
			GetClear.EventStart();
		}
	}


	/// <summary>
	/// 背景表示切替
	/// </summary>
	private void OnBgShow(string bgtag)
	{
	}
	
	/// <summary>
	/// Closing the box view puts the box back to its closed look without a sound, so every visit
	/// starts closed; OnWoodBox reopens it once the key has been used.
	/// </summary>
	private void OnBgClose(string bgtag)
	{
		// 木箱ロック開く
		if( bgtag == "森小屋の中の箱")
		{
			OpenWoodBox(false);
		}
	}

	private void SetItemUpSerif()
	{
	}

	protected override void MoveButtonSwitch()
	{
		stagebehavior.ArrowButtonCheck();
	}

	private void OnBgMoveFinish(string value)
	{
	}

	/// <summary>
	/// The first talk shows st7老婆1; once the flag is set, every later talk shows st7老婆2.
	/// </summary>
	private void GrandmaEvent()
	{
		string serif = !Session.GetBool("st7_grandma") ? "st7老婆1" : "st7老婆2";
		TextWindowShow_Stage(serif);

		Session.SetBool("st7_grandma", true);
	}

	/// <summary>
	/// Three states: the first talk plays IKakashiEvent1. Until the powder is obtained, talks show
	/// st7カカシ2 once and then st7カカシ3. After st7_get_powder is set, every click plays
	/// IKakashiEvent2.
	/// </summary>
	private void KakashiEvent()
	{
		if (!Session.GetBool("st7_kakashi_fisrt"))
		{
			Session.SetBool("st7_kakashi_fisrt", true);
			
			EventLock(true, true);
			StartCoroutine(IKakashiEvent1());
		}
		else
		{
			if (!Session.GetBool("st7_get_powder"))
			{
				string serif = !Session.GetBool("st7_kakashi") ? "st7カカシ2" : "st7カカシ3";
				TextWindowShow_Stage(serif);

				Session.SetBool("st7_kakashi", true);
			}
			else
			{
				EventLock(true, true);
				StartCoroutine(IKakashiEvent2());
			}
		}
	}

	private IEnumerator IGrandmaEvent()
	{
		yield return TextWindowEventShow_Stage("st6老婆2");
		
		EventLock(true, true);
		
		yield return null;
		
		EventLock(false, true);
	}

	private IEnumerator IKakashiEvent2()
	{
		stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Odoroki);
		
		yield return TextWindowEventShow_Stage("st7カカシ4");

		EventLock(true, true);

		stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);

		yield return null;

		EventLock(false, true);
	}

	private IEnumerator IKakashiEvent1()
	{
		yield return TextWindowEventShow_Stage("st7カカシ1");
		
		EventLock(true, true);
		
		yield return null;
		
		EventLock(false, true);
	}

	private IEnumerator IBg03LeftFirstMove()
	{
		yield return TextWindowEventShow_Stage(string.Empty);
		
		EventLock(true, true);
		
		yield return null;
		
		EventLock(false, true);
	}

	public void OnGetLantern()
	{
		item.lantern.IsActive = false;

		// 忍具ランタン
		GetItem.ItemGet("item_st7_rantan", "ランタン", true);

		GetUpScreen.Show("ランタン");
	}

	/// <summary>
	/// Picks the dark or lit view by the selected item; with the lantern selected, it goes into the
	/// frame and the lit view opens directly.
	/// </summary>
	public void OnBridgeBottom()
	{
		if (GetItem.SelectedItem != "ランタン")
		{
			stagebehavior.OnBgUpShow("橋の下");
		}
		else
		{
			GetItem.ItemUsedToFrame("ランタン");

			stagebehavior.OnBgUpShow("橋の下(明るい)");
		}
	}

	/// <summary>
	/// Works while the dark view is open. With the lantern selected, it silently closes any text,
	/// opens the lit view and removes the dark one from the view stack.
	/// </summary>
	public void OnBridgeBottom_Lantern()
	{
		if (GetItem.SelectedItem == "ランタン")
		{
			GetItem.ItemUsedToFrame("ランタン");

			if (GetTextWindow.IsActive)
			{
				GetTextWindow.OnClose_NoSound();
			}

			stagebehavior.OnBgUpShow("橋の下(明るい)");
			
			BgUpRemove("橋の下");
		}
	}

	public void OnWall()
	{
		if (GetItem.SelectedItem != "ランタン")
		{
			stagebehavior.OnBgUpShow("森小屋の中の壁");
		}
		else
		{
			GetItem.ItemUsedToFrame("ランタン");

			stagebehavior.OnBgUpShow("森小屋の中の壁(明るい)");
		}
	}

	public void OnWall_Lantern()
	{
		if (GetItem.SelectedItem == "ランタン")
		{
			GetItem.ItemUsedToFrame("ランタン");

			if (GetTextWindow.IsActive)
			{
				GetTextWindow.OnClose_NoSound();
			}

			stagebehavior.OnBgUpShow("森小屋の中の壁(明るい)");

			BgUpRemove("森小屋の中の壁");
		}
	}

	public void OnGetKey()
	{
		item.key.IsActive = false;

		// 忍具木箱の鍵
		GetItem.ItemGet("item_st7_sukoppu_kagi", "木箱の鍵", true);

		GetUpScreen.Show("木箱の鍵");
	}

	/// <summary>
	/// After the key has been used, clicks only reopen the box. With the key selected, the flag is
	/// set first, the key is consumed and the key animation starts. Input stays locked until
	/// WoodBoxKeyAnimaFinish runs and IOpenWoodBox finishes.
	/// </summary>
	public void OnWoodBox()
	{
		if (Session.GetBool("st7_use_woodkey"))
		{
			OpenWoodBox(true);
		}
		else
		{
			if (GetItem.SelectedItem != "木箱の鍵")
			{
				// 開けそうな箱だし鍵が使えそう
				TextWindowShow_Common("鍵");
			}
			else
			{
				Session.SetBool("st7_use_woodkey", true);

				GetItem.ItemUsed("木箱の鍵");
				GetUpScreen.RemoveUpObj("木箱の鍵");
				
				EventLock(true, true);
	
				boxkey.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// true plays the opening sound and shows entry 1; false silently shows entry 0.
	/// </summary>
	private void OpenWoodBox(bool isopen)
	{
		if( isopen)
		{
			AudioController.Play("st05_woodbox_open");
		}
		woodboxs[0].IsActive = !isopen;
		woodboxs[1].IsActive = isopen;
	}

	public void OnBoxLockSound()
	{
		AudioController.Play("lock_open");
	}

	public void WoodBoxKeyAnimaFinish()
	{
		boxkey.gameObject.SetActive(false);
		StartCoroutine(IOpenWoodBox());
	}

	private IEnumerator IOpenWoodBox()
	{
		yield return stagebehavior.IInputSerif();
		// The lock is set again after the serif, so the half-second wait and the swap stay locked.
		EventLock(true, true);

		yield return CoroutineCommon.Wait(0.5f);

		OpenWoodBox(true);

		yield return null;

		EventLock(false, true);
	}
	
	/// <summary>
	/// Closes any open close-ups before showing the shovel.
	/// </summary>
	public void OnGetScop()
	{
		AllBgUpClose();
		item.scop.IsActive = false;

		// 忍具スコップ
		GetItem.ItemGet("item_st7_sukoppu", "スコップ", true);

		GetUpScreen.Show("スコップ");
	}

	/// <summary>
	/// Two stages. Before digging, only the shovel does anything: it sets the flag, consumes the
	/// shovel and plays the dirt tween, and input stays locked until Bg08DirtHoleTweenFinish runs.
	/// Once the hole exists, a click collects the magic box and sets bg08_dirts.IsColl to false.
	/// </summary>
	public void OnBg08_Dirt()
	{
		if (Session.GetBool("st7_dirt_hole"))
		{
			bg08_dirts.IsColl = false;
			item.box.IsActive = false;

			// 忍具魔法の箱
			GetItem.ItemGet("item_st7_witch_box", "魔法の箱", true);

			GetUpScreen.Show("魔法の箱");
		}
		else
		{
			if (GetItem.SelectedItem != "スコップ")
			{
				TextWindowShow_Stage("掘る前の土");
			}
			else
			{
				AudioController.Play("st02_shovel");

				Session.SetBool("st7_dirt_hole", true);

				GetItem.ItemUsed("スコップ");
				GetUpScreen.RemoveUpObj("スコップ");

				EventLock(true, true);

				bg08_dirts.Play();
			}
		}
	}

	public void Bg08DirtHoleTweenFinish()
	{
		StartCoroutine(IBg08DirtHoleTweenFinish());
	}

	private IEnumerator IBg08DirtHoleTweenFinish()
	{
		yield return CoroutineCommon.Wait(0.5f);

		yield return null;

		EventLock(false, true);
	}

	/// <summary>
	/// Receives the lock's current values. On a match with boxlock_answer it marks the lock
	/// answered, locks input and opens the box; any other values do nothing.
	/// </summary>
	private void BoxLockCheck(List<int> values)
	{
		if (values.ListEqual(boxlock_answer))
		{
			box_lock.IsAnswer = true;

			EventLock(true, true);

			StartCoroutine(IOpenMagicBox());
		}
	}

	/// <summary>
	/// Waits for the serif, then replaces the lock close-up with the box and swaps the magicboxs
	/// entries so the open box shows.
	/// </summary>
	private IEnumerator IOpenMagicBox()
	{
		yield return CoroutineCommon.Wait(0.5f);
	
		yield return stagebehavior.IInputSerif();

		EventLock(true, true);

		GetUpScreen.Show("魔法の箱");
		GetUpScreen.RemoveUpObj("魔法の箱ロック");

		yield return CoroutineCommon.Wait(0.5f);

		magicboxs[0].IsActive = false;
		magicboxs[1].IsActive = true;

		yield return null;
		
		EventLock(false, true);
	}

	/// <summary>
	/// Sets st7_get_powder first, which moves KakashiEvent to its final branch, then swaps the
	/// magic box for the powder in the items and the close-up.
	/// </summary>
	public void OnGetPowder()
	{
		Session.SetBool("st7_get_powder", true);

		GetItem.ItemUsed("魔法の箱");

		// 忍具魔法の粉
		GetItem.ItemGet("item_st7_witch_powder", "魔法の粉", true);

		GetUpScreen.Show("魔法の粉");
		GetUpScreen.RemoveUpObj("魔法の箱");
	}

	/// <summary>
	/// Ending trigger: any other selected item is ignored. GetClear.SetData runs and IsCleared is
	/// set before the sequence starts, and the whole toolbar stays locked from here to the end.
	/// </summary>
	public void OnBg03_Dirt()
	{
		if (GetItem.SelectedItem != "魔法の粉")
		{
			return;
		}

		GetClear.SetData();
		
		AudioController.Play("st07_witch_powder");

		GetItem.ItemUsed("魔法の粉");
		GetUpScreen.RemoveUpObj("魔法の粉");
		IsCleared = true;
		
		// 広告停止
		if(AdManager.Instance != null)
		{
			AdManager.Instance.BannerHide();
		}

		EventLock(UI.ToolBarType.All, true);

		StartCoroutine(IUseMagicPowder());
	}

	/// <summary>
	/// Powder particles, white fade in, text, growth sound, then the field trees switch to their
	/// grown state before the white fades out; WhiteFadeOutFinish continues the chain.
	/// </summary>
	private IEnumerator IUseMagicPowder()
	{
		yield return CoroutineCommon.Wait(0.5f);

		powder.Play();

		yield return CoroutineCommon.Wait(1f);

		whitefade_in.Play();

		yield return TextWindowEventShow_Stage("畑粉をかけた後1");

		EventLock(UI.ToolBarType.All, true);

		AudioController.Play("st07_grow_up_tree");

		yield return CoroutineCommon.Wait(2f);

		powder.Stop();

		tree.enabled = true;

		// With three entries, entries 0 and 2 are hidden and entry 1 is shown.
		for (int i = 0; i < bg03_trees.Count; i++)
		{
			bg03_trees[i].IsActive = (i == 1);
		}
		
		for (int i = 0; i < bg03left_trees.Count; i++)
		{
			bg03left_trees[i].IsActive = (i == 1);
		}

		whitefade_out.Play();
	}

	public void WhiteFadeOutFinish()
	{
		StartCoroutine(ITreeEvent1());
	}

	/// <summary>
	/// After the text, the field dirt view is hidden and dirt_anima plays "event";
	/// TreeRealDownAnimaFinish then starts ITreeEvent2.
	/// </summary>
	private IEnumerator ITreeEvent1()
	{
		yield return CoroutineCommon.Wait(0.5f);

		yield return TextWindowEventShow_Stage("畑粉をかけた後2");

		EventLock(UI.ToolBarType.All, true);

		yield return CoroutineCommon.Wait(0.5f);

		// 土消す
		stagebehavior.OnBgUpShow("畑の土", false);

		EventLock(UI.ToolBarType.All, true);

		yield return CoroutineCommon.Wait(0.5f);

		// 木の実落ちる
		dirt_anima.Play("event");
	}

	public void TreeRealDownAnimaFinish()
	{
		StartCoroutine(ITreeEvent2());
	}

	/// <summary>
	/// Plays the rest of the ending in order: scarecrow talk, hands turning human, the room, the
	/// field again, then IMother.
	/// </summary>
	private IEnumerator ITreeEvent2()
	{
		yield return CoroutineCommon.Wait(0.5f);

		yield return TextWindowEventShow_Stage("畑実が落ちた後");

		EventLock(UI.ToolBarType.All, true);

		real.IsActive = false;

		// 畑実削除
		AllBgUpClose();

		EventLock(UI.ToolBarType.All, true);

		yield return CoroutineCommon.Wait(3f);

		stagebehavior.OnBgUpShow("畑のかかし");

		EventLock(UI.ToolBarType.All, true);

		var tdata = GetTextWindow.GetData.GetTextData(st_leveltag, "st7カカシ5");
		tdata.dataobjs[0].start.action += () => 
		{ 
			stagebehavior.kakashi.FaceChage(Kakashi.Facetype.GuruGuru);
		};

		tdata.dataobjs[1].start.action += () => 
		{ 
			stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Okotteiru);
		};
	
		tdata.dataobjs[2].start.action += () => 
		{ 
			stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
		};

		tdata.dataobjs[3].start.action += () => 
		{ 
			stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Okotteiru);
		};

		tdata.dataobjs[4].start.action += () => 
		{ 
			stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
		};

		tdata.dataobjs[5].start.action += () => 
		{ 
			stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Nikkori);
		};

		tdata.dataobjs[6].start.action += () => 
		{ 
			stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
		};

		tdata.dataobjs[7].start.action += () => 
		{ 
			up_kakahsi.IsActive = false;
			up_real.IsActive = true;

			EventLock(UI.ToolBarType.All, true);
		};

		tdata.dataobjs[tdata.dataobjs.Count - 1].start.action += () => 
		{ 
			AudioController.Play("st07_eat");
		};

		yield return TextWindowEventShow_Stage("st7カカシ5");

		up_real.IsActive = false;

		// 畑実削除
		AllBgUpClose();

		EventLock(UI.ToolBarType.All, true);

		// The hands are switched inside the fade callbacks: the beast hand appears first, then the
		// human hand replaces it.
		yield return CameraFade.Trans(1f, 1f, () =>
			{
				beasthand.SetActive(true);
			});

		yield return CoroutineCommon.Wait(1f);

		AudioController.Play("st07_back_to_human");

		yield return CameraFade.Trans(1f, 1f, () =>
			{
				beasthand.SetActive(false);
				humanhand.SetActive(true);
			});

		yield return TextWindowEventShow_Stage("人間に戻る1");

		EventLock(UI.ToolBarType.All, true);

		yield return CoroutineCommon.Wait(2f);

		yield return TextWindowEventShow_Stage("人間に戻る2");

		EventLock(UI.ToolBarType.All, true);

		// 家の中に移動

		yield return CameraFade.Trans(1f, 1f, () =>	
			{
				humanhand.SetActive(false);

				// 家の中表示
				GetBgObj.ActiveStage("部屋A", "部屋A");

				EventLock(UI.ToolBarType.All, true);
			});

		// おばあさん笑顔
		tdata = GetTextWindow.GetData.GetTextData(st_leveltag, "st7老婆3");
		// Only the last line of st7老婆3 makes the grandmother smile.
		tdata.dataobjs[tdata.dataobjs.Count - 1].start.action += () => 
		{ 
			stagebehavior.grandma.IsSmile = true;
		};

		yield return TextWindowEventShow_Stage("st7老婆3");

		EventLock(UI.ToolBarType.All, true);

		yield return CoroutineCommon.Wait(2f);

		// 畑へ移動
		yield return CameraFade.Trans(1f, 1f, () =>	
			{
				// 畑表示
				GetBgObj.ActiveStage("畑", "畑");

				EventLock(UI.ToolBarType.All, true);
			});

		yield return CoroutineCommon.Wait(0.5f);

		stagebehavior.OnBgUpShow("畑のかかし");

		EventLock(UI.ToolBarType.All, true);

		// テレ
		tdata = GetTextWindow.GetData.GetTextData(st_leveltag, "st7カカシ6");
		tdata.dataobjs[0].start.action += () => 
		{ 
			stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Nikkori);
		};

		tdata.dataobjs[1].start.action += () => 
		{ 
			kakashi_tere.enabled = true;
			stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Okotteiru);
		};

		tdata.dataobjs[2].start.action += () => 
		{ 
			stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Nikkori);
		};

		yield return TextWindowEventShow_Stage("st7カカシ6");

		EventLock(UI.ToolBarType.All, true);

		yield return CoroutineCommon.Wait(2f);

		// ゲームクリア
		AudioController.Play("st07_walking_to_mom");
		AudioController.StopMusic(1);
		yield return CameraFade.Trans(1f, 1f, () =>	
			{
				// クリア背景表示
				GetBgObj.ActiveStage("クリア背景", "クリア背景");
				AllBgUpClose();

				EventLock(UI.ToolBarType.All, true);
			});

		yield return CoroutineCommon.Wait(1f);

		yield return IMother();
	}

	/// <summary>
	/// Public way into the final walk; ITreeEvent2 also reaches IMother directly.
	/// </summary>
	public void OnMother()
	{
		StartCoroutine(IMother());
	}

	/// <summary>
	/// Shows the road text with the toolbar locked, then fades toward "ED".
	/// </summary>
	private IEnumerator IMother()
	{
		EventLock(UI.ToolBarType.All, true);

		yield return TextWindowEventShow_Stage("村への道に入る");

		EventLock(UI.ToolBarType.All, true);

		yield return CameraFade.Trans(1f, "ED");
	}
}
