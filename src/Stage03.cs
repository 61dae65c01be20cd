/*
 * Runs the second field stage as a chain of item steps. The vines are picked up together, and the
 * box opens once the point lock gets its code. The bucket and vine are then combined, and the
 * combined bucket at the well runs an animation that yields the water bucket. The ground is dug
 * and seeded, and watering the seeded ground runs the dirt animation that leads to IClear.
 * Progress is kept in Session flags and in which scene objects are active, while animator
 * callbacks resume each step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Malee;
using EscapeSystem;
using AdExtension;

/// <summary>
/// 畑２
/// </summary>
public class Stage03 : BaseGameManager
{
	#region SerializedField
	[SerializeField]
	Item item;
	#endregion

	StageBehavior stagebehavior;

	#region Anonymous
	[SerializeField]
	PointLock box_lock;
	/// <summary>
	/// Exact string BoxLockCheck compares with the point lock's input.
	/// </summary>
	string boxlock_answer = "2031";
	[SerializeField, Reorderable]
	StageExtension.BgObjEventList boxs;

	[SerializeField]
	Animator ido_anima;

	[SerializeField]
	Animator dirt_anima;

	[SerializeField]
	BgObjEvent hole;

	[SerializeField]
	BgObjEvent seed;
	#endregion

	protected override IEnumerator IInit()
	{
		yield return base.IInit();

		BgMove("部屋A", "部屋A");
		GetToolBar.SetLocation();

		stagebehavior = gameObject.GetComponentInChildren<StageBehavior>();
		stagebehavior.Init(this);

		// Fade setup only when fadetime is positive and clearanima is set, matching the branch in
		// IClear.
		if (fadetime > 0 && clearanima)
		{
			GetClear.FadeInit(fadetime, GetClear.EventStart);
		}

		GetClear.OnShow += IClean;	//クリア時の処理
		OnBgShowEvent += (bgtag) => OnBgShow(bgtag);
		OnBgCloseEvent += (bgtag) => OnBgClose(bgtag);

		stagebehavior.OnBgMoveFinish += OnBgMoveFinish;
		stagebehavior.grandma.Event += GrandmaEvent;
		stagebehavior.kakashi.Event += KakashiEvent;

		stagebehavior.Events.Add("小屋の井戸", OnIdo);
		// Grants the 種 item at startup; OnHole consumes it when planting.
		GetItem.ItemGet("st01_item_tane4", "種", false);

		box_lock.OnCheck += BoxLockCheck;
	}

	protected override IEnumerator IFadeEnd()
	{
		EventLock(UI.ToolBarType.All, true);
		yield return base.IFadeEnd();
		AudioController.PlayMusic("bgm");

		yield return CoroutineCommon.Wait(0.5f);
		yield return TextWindowEventShow_Stage("st3冒頭1");

		EventLock(UI.ToolBarType.All, true);
		yield return CoroutineCommon.Wait(1.0f);
		yield return TextWindowEventShow_Stage("st3冒頭2");
		EventLock(UI.ToolBarType.All, true);

		yield return CoroutineCommon.Wait(0.5f);
		stagebehavior.grandma.IsSmile = false;

		yield return null;
		EventLock(UI.ToolBarType.All, false);
	}

	IEnumerator IClean(System.Action action)
	{
		yield return IDustClean();
		yield return null;
		if (action != null) action();
	}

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

	void OnBgMoveFinish(string value)
	{
		if (value != "畑") return;
		// The first-entry flag is checked here and the same key is passed to OnceStageSerif_Event,
		// so the entry dialogue runs once.
		if (Session.GetBool("st3_bg03left_move")) return;
		EventLock(true, true);
		StartCoroutine(IBg03LeftMoveFinish());
	}

	void GrandmaEvent()
	{
		// First talk shows st3老婆1 and later talks st3老婆2, because the flag is set only after the
		// line is chosen.
		string serif = Session.GetBool("st3_grandma") ? "st3老婆2" : "st3老婆1";
		TextWindowShow_Stage(serif);
		Session.SetBool("st3_grandma", true);
	}

	void KakashiEvent()
	{
		// The first vine stands for all of them, since OnGetTuta deactivates the whole list
		// together; the face is Komari before pickup and Nikkori after.
		string serif = item.tutas[0].IsActive ? "畑ツタゲット前" : "畑ツタゲット後";
		if (!item.tutas[0].IsActive)
		{
			stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Nikkori);
		}
		else
		{
			stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Komari);
		}
		TextWindowShow_Stage(serif);
	}

	IEnumerator IBg03LeftMoveFinish()
	{
		stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Komari);
		yield return stagebehavior.OnceStageSerif_Event("st3_bg03left_move", "st3畑に入る");
		EventLock(true, true);
		yield return null;
		EventLock(false, true);
	}

	#region Tuta
	public void OnGetTuta()
	{
		// One pickup deactivates every vine object, so a single ツタ item is granted whichever vine
		// was clicked.
		for(int i = 0; i < item.tutas.Count; i++)
		{
			item.tutas[i].IsActive = false;
		}
		GetItem.ItemGet("item_st3_tsuta", "ツタ", true);
		GetUpScreen.Show("ツタ");
		stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Nikkori);
	}
	#endregion

	#region Lock
	/// <summary>
	/// ロック解除チェック
	/// </summary>
	/// <param name="value"></param>
	void BoxLockCheck(string value)
	{
		// Only the exact code continues; IsAnswer is set so OnBox shows the unlocked box view from
		// now on.
		if (value != boxlock_answer) return;
		box_lock.IsAnswer = true;
		EventLock(true, true);
		StartCoroutine(IOpenBox());
	}
	#endregion

	public void OnBox()
	{
		string bgtag = box_lock.IsAnswer ? "小屋の箱" : "小屋の箱ロック";
		stagebehavior.OnBgUpShow(bgtag);
	}

	IEnumerator IOpenBox()
	{
		yield return CoroutineCommon.Wait(0.5f);
		AudioController.Play("lock_open");
		yield return stagebehavior.IInputSerif();

		EventLock(true, true);
		// Closes the up-view before the box changes, then turns off collision and rendering of
		// boxs[0] and activates boxs[1].
		OnBgUpClose();
		EventLock(true, true);
		yield return CoroutineCommon.Wait(0.5f);
		AudioController.Play("st03_box_open");
		boxs[0].IsColl = false;
		boxs[0].IsRender = false;
		boxs[1].IsActive = true;
		yield return null;
		EventLock(false, true);
	}

	#region Bucket
	public void OnGetBucket()
	{
		item.bucket.IsActive = false;
		GetItem.ItemGet("item_st3_oke_himonashi", "バケツ", true);
		GetUpScreen.Show("バケツ");
	}

	public void OnBucketAndTuta()
	{
		// Combines in either order: bucket selected while the vine is the up-screen object, or
		// vine selected while the bucket is.
		bool isbucket = GetItem.SelectedItem == "バケツ";
		bool isbucketontuta = isbucket && GetUpScreen.GetUpObjTag == "ツタ";
		// The !isbucket check keeps the two cases apart, so only one pairing can match.
		bool istuta = !isbucket && GetItem.SelectedItem == "ツタ";
		bool isbucketup = GetUpScreen.GetUpObjTag == "バケツ";

		// On a match both items are consumed and removed from the up-screen, and バケツ(ツタ) is
		// granted and shown.
		if (isbucketontuta || (istuta && isbucketup))
		{
			Session.SetBool("st3_tutabucket", true);
			GetItem.ItemUsed("バケツ", "ツタ");
			GetItem.ItemGet("item_st3_oke_tsuta", "バケツ(ツタ)", true);
			GetUpScreen.Show("バケツ(ツタ)");
			GetUpScreen.RemoveUpObj("バケツ", "ツタ");
		}
	}
	#endregion

	public void OnIdo()
	{
		// Only the combined bucket starts the well animation, whose end calls IdoAnimaFinish;
		// anything else shows the common well text.
		if (GetItem.SelectedItem == "バケツ(ツタ)")
		{
			EventLock(true, true);
			GetItem.ItemUsed("バケツ(ツタ)");
			GetUpScreen.RemoveUpObj("バケツ(ツタ)");
			ido_anima.enabled = true;
		}
		else
		{
			TextWindowShow_Common("小屋の井戸");
		}
	}

	public void IdoWaterSound()
	{
	}

	public void IdoAnimaFinish()
	{
		ido_anima.enabled = false;
		ido_anima.transform.GetChild(0).SetActive(false);
		StartCoroutine(IIdoAnimaFinish());
	}

	/// <summary>
	/// Waits half a second, sets the water flag and grants バケツ(水) before the dialogue, then
	/// releases the lock.
	/// </summary>
	IEnumerator IIdoAnimaFinish()
	{
		yield return CoroutineCommon.Wait(0.5f);
		Session.SetBool("st3_bucket_water", true);
		GetItem.ItemGet("item_st3_ido_no_mizu", "バケツ(水)", true);
		GetUpScreen.Show("バケツ(水)");
		yield return TextWindowEventShow_Stage("井戸水をゲット");
		EventLock(true, true);
		yield return null;
		EventLock(false, true);
	}

	public void OnGround()
	{
		// Watering needs バケツ(水) selected and the seed object active, which OnHole sets; it
		// consumes the bucket and starts the dirt animation.
		if (GetItem.SelectedItem == "バケツ(水)" && seed.IsActive)
		{
			stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
			AudioController.Play("st03_water");
			EventLock(true, true);
			GetItem.ItemUsed("バケツ(水)");
			GetUpScreen.RemoveUpObj("バケツ(水)");
			dirt_anima.enabled = true;
		}
		else
		{
			// While the hole is showing, ground clicks do nothing; before seeding a click digs the
			// hole, and after seeding it shows the post-planting line.
			if (hole.IsActive)
			{
				return;
			}
			if (!Session.GetBool("st3_hole_seed"))
			{
				AudioController.Play("st03_planting");
				hole.IsActive = true;
			}
			else
			{
				TextWindowShow_Stage("畑種植え後");
			}
		}
	}

	public void OnHole()
	{
		// Planting needs 種 selected and either an open hole or no seed yet; setting st3_hole_seed
		// stops the dig branch in OnGround afterwards.
		if((hole.IsActive || !Session.GetBool("st3_hole_seed")) && GetItem.SelectedItem == "種")
		{
			AudioController.Play("st03_planting");
			Session.SetBool("st3_hole_seed", true);
			GetItem.ItemUsed("種");
			GetUpScreen.RemoveUpObj("種");
			seed.IsActive = true;
			EventLock(true, true);
			StartCoroutine(ISeedEvent());
		}
		else
		{
			if (!hole.IsActive)
			{
				TextWindowShow_Stage("畑種植え後");
			}
		}
	}

	IEnumerator ISeedEvent()
	{
		yield return CoroutineCommon.Wait(0.5f);
		// The hole is hidden half a second after the seed appears.
		hole.IsActive = false;
		yield return TextWindowEventShow_Stage("畑種植え");
		EventLock(true, true);
		yield return null;
		EventLock(false, true);
	}

	public void DirtAnimaFinish()
	{
		dirt_anima.enabled = false;
		StartCoroutine(IDirtAnimaFinish());
	}

	/// <summary>
	/// After the watering line, IClear runs inside this coroutine, so the clear starts without a
	/// separate lock release.
	/// </summary>
	IEnumerator IDirtAnimaFinish()
	{
		yield return CoroutineCommon.Wait(0.5f);
		yield return TextWindowEventShow_Stage("井戸水を畑に");
		EventLock(true, true);
		yield return IClear();
	}
	#region SerializedField
	/// <summary>
	/// tutas lists every vine object; bucket is the pickup that OnGetBucket deactivates.
	/// </summary>
	[System.Serializable]
	public class Item
	{
		[Reorderable]
		public StageExtension.BgObjEventList tutas;
		public BgObjEvent bucket;
	}
	#endregion
}
