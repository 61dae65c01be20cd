/*
 * Runs one puzzle stage on top of BaseGameManager. IInit subscribes handlers to the clear screen,
 * to background show and close, to the stage behaviour's characters and to a count lock, and then
 * IFadeEnd plays the opening dialogue with the toolbar locked. Taps reach the public handlers,
 * which check the selected item and Session flags, grant or use items, and start coroutines that
 * lock events, show text, wait a frame and unlock. The way to clear goes through OnAntGlow, which
 * grants 月の花, and OnDirt, whose coroutines end in IClear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI;
using EscapeSystem;
using StageExtension;
using AdExtension;
using Malee;

/// <summary>
/// Stage-specific game manager; the inspector fields below are scene objects toggled by the puzzle
/// handlers.
/// </summary>
public class Stage06 : BaseGameManager
{
    #region 謎解き格納変数、謎解きステージで使う変数等
    /// <summary>
    /// Pickup objects for this stage; each pickup handler sets the matching object's IsActive to
    /// false once the item is taken.
    /// </summary>
    [SerializeField] private Item item;
    /// <summary>
    /// Found with GetComponentInChildren in IInit, so every handler that touches it depends on
    /// IInit having run first.
    /// </summary>
    private StageBehavior stagebehavior;

    //マップのロック
    [SerializeField] private CountLock map_lock;
    /// <summary>
    /// The code plays the "wait", "shake" and "open" states on this animator.
    /// </summary>
    [SerializeField] private Animator map_anima;
    /// <summary>
    /// The six-step answer for map_lock; MapLockCheck compares it only after at least six values
    /// have been entered.
    /// </summary>
    private List<int> maplock_answer = new List<int>() { 0, 1, 2, 3, 1, 0 };

    //リンゴ
    [SerializeField][Reorderable]
    private UpObjEventList apples;

    //川
    [SerializeField] SpriteGroupTweenAlpha river_tuta;

    //ペンダント
    [SerializeField][Reorderable]
    private BgObjEventList pendants;

    //月の花
    [SerializeField][Reorderable]
    private BgObjEventList moonflowers;
    /// <summary>
    /// Started in OnDirt and stopped inside the fade callback of IMoonFlowerLightTweenFinish.
    /// </summary>
    [SerializeField] ParticleSystem flower_effect;

    //花が咲いた後
    [SerializeField][Reorderable]
    private BgObjEventList bg_flowers;
    /// <summary>
    /// After the flowers bloom, only element 1 of this list and of bg_flowers is rendered.
    /// </summary>
    [SerializeField][Reorderable]
    private BgObjEventList up_flowers;
    #endregion

    #region 謎解きステージ初期化時実行するメソッド
    /// <summary>
    /// ゲームマネージャー初期化時実行するメソッドをオーバーライドして
    /// 下記処理を入れる、ほかメソッドも必要であればオーバーライドして使用可、
    /// 不要なメソッドを無理につくる必要はない
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator IInit()
    {
        // The base initialisation is awaited before any stage wiring below uses the toolbar, clear
        // screen or background helpers.
        yield return base.IInit();  //おまじない

        // Puts the stage in "部屋A" before the fade-in; IFadeEnd returns to this same stage after
        // the scarecrow scene.
        BgMove("部屋A", "部屋A");

        //UI用のレイヤーを持っているオブジェクトの場合不要
        GetToolBar.SetLocation();

        //StageBehaviour取得
        stagebehavior = gameObject.GetComponentInChildren<StageBehavior>();
        // Init receives this manager before the grandma and kakashi events on the same behaviour
        // are subscribed at 77 and 78.
        stagebehavior.Init(this);

        //フェードの切り替え
        if (fadetime > 0f && clearanima)
        {
            // When the clear fade is on, EventStart is passed as its completion callback; IClear
            // tests the same condition to choose FadeStart or a direct EventStart.
            GetClear.FadeInit(fadetime, GetClear.EventStart);
        }
        //イベントの登録
        GetClear.OnShow += IClean;
        //イベント
        OnBgShowEvent += (string bgtag) => OnBgShow(bgtag);
        // These lambdas and the subscriptions below are never removed in this class.
        OnBgCloseEvent += (string bgtag) => OnBgClose(bgtag);
        stagebehavior.OnBgMoveFinish += OnBgMoveFinish;
        stagebehavior.grandma.Event += GrandmaEvent;
        stagebehavior.kakashi.Event += KakashiEvent;
        // map_lock reports the entered sequence on each check; MapLockCheck decides when that
        // sequence is long enough to judge.
        map_lock.OnCheck += MapLockCheck;
    }
    #endregion

    #region フェードアウト後実行するメソッド
    /// <summary>
    /// フェードアウト後実行するメソッドをオーバーライドして
    /// 下記処理を入れる、ほかメソッドも必要であればオーバーライドして使用可、
    /// 不要なメソッドを無理につくる必要はない
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator IFadeEnd()
    {
        // Locks the whole toolbar before the base fade-end runs, so nothing can be tapped during
        // the intro.
        EventLock(UI.ToolBarType.All, true);    //ToolBarをEventLockにす
        yield return base.IFadeEnd();   //おまじない

        //----------------------
        //  フェードアウト後の処理
        //----------------------
        AudioController.PlayMusic("bgm");
        //自分の独白
        yield return CoroutineCommon.Wait(0.5f);
        // After every intro text window the toolbar is locked again with true, so it stays locked
        // until the single unlock at the end of this method.
        yield return TextWindowEventShow_Stage("st6冒頭1");
        //ここから操作可（ToolBarすべて）
        EventLock(UI.ToolBarType.All, true);

        //セリフ
        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowEventShow_Stage("st6冒頭2");

        //ここから操作可（ToolBarすべて）
        EventLock(UI.ToolBarType.All, true);

        //カカシの移動
        yield return CoroutineCommon.Wait(0.5f);
        //フェードイン
        yield return CameraFade.Trans(1f, 1f, Color.black, () =>
        {
            // The stage switches to "畑" inside the fade callback, while the screen is black.
            GetBgObj.ActiveStage("畑", "畑");
        });

        //かかし出てくる
        yield return CoroutineCommon.Wait(0.5f);
        // Opens the "畑のかかし" up view with false as its second argument; OnBgUpClose at 141 closes
        // it again.
        stagebehavior.OnBgUpShow("畑のかかし", false);

        //セリフ
        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowEventShow_Stage("st6冒頭3");
        //ここから操作可（ToolBarすべて）
        EventLock(UI.ToolBarType.All, true);

        //セリフ
        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowEventShow_Stage("st6冒頭4");
        //ここから操作可（ToolBarすべて）
        EventLock(UI.ToolBarType.All, true);


        //もとに戻す
        yield return CoroutineCommon.Wait(0.5f);
        yield return CameraFade.Trans(1f, 1f, Color.black, () =>
        {
            // Inside the second fade the up view is closed, the stage returns to "部屋A", and the
            // arrow buttons are rechecked for that room.
            OnBgUpClose();

            GetBgObj.ActiveStage("部屋A", "部屋A");
            stagebehavior.ArrowButtonCheck();

            //ここから操作可（ToolBarすべて）
            EventLock(UI.ToolBarType.All, true);
        });

        //セリフ
        yield return CoroutineCommon.Wait(1.0f);
        yield return TextWindowEventShow_Stage("st6冒頭5");

        //ここから操作可（ToolBarすべて）
        EventLock(UI.ToolBarType.All, true);

        //セリフ
        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowEventShow_Stage("st6冒頭6");
        EventLock(UI.ToolBarType.All, true);
        yield return CoroutineCommon.Wait(0.5f);

        //ここから操作可
        yield return null;
        // Runs one frame after the last wait; this is the only call in the intro that passes
        // false.
        EventLock(UI.ToolBarType.All, false);
    }
    #endregion

    #region クリア時処理
    /// <summary>
    /// ゲームマネージャーのオーバーライドメソッド
    /// </summary>
    /// <param name="action"></param>
    /// <returns></returns>
    private IEnumerator IClean(System.Action action)
    {
        //汚れを消すためのコルーチンを実行
        yield return IDustClean();
        //--------------------
        //　クリア時の演出用
        //--------------------
        yield return null;      //処理終了時一回の処理を回して終わらないとバグるため
        //エフェクト等実行後次の処理へ行きたいときに使用する、必須ではない
        if (action != null) action();
    }
    #endregion

    #region 謎解きステージ個別処理メソッドなど
    /// <summary>
    /// クリア時コルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator IClear()
    {
        //----------------
        // クリア時の処理
        //----------------
        yield return CoroutineCommon.Wait(0.5f);

        // Closes every background up view and up screen so that the clear text shows over the
        // plain stage.
        AllBgUpClose();
        GetUpScreen.AllClose(false);

        EventLock(UI.ToolBarType.All, true);

        yield return TextWindowEventShow_Stage("クリア");

        EventLock(UI.ToolBarType.All, true);

        // The ad manager singleton may be absent, so the banner is hidden only when an instance
        // exists.
        if (Singleton<AdManager>.Instance != null)
        {
            Singleton<AdManager>.Instance.BannerHide();
        }

        stagebehavior.BGMStop();

        yield return null;
        // Same condition as in IInit: with a fade, FadeStart runs and its callback calls
        // EventStart; without one, EventStart is called directly.
        if (fadetime > 0f && clearanima)
        {
            GetClear.FadeStart();
        }
        else
        {
            GetClear.EventStart();
        }
    }

    //背景表示時
    private void OnBgShow(string bgtag)
    { }
    //背景閉じたとき
    private void OnBgClose(string bgtag)
    {
        // Closing the map view before it is solved resets the animation and the lock's entries, so
        // a half-entered sequence does not carry over to the next visit.
        if (bgtag == "森小屋の中の地図")
        {
            if (map_lock.IsAnswer == false)
            {
                map_anima.Play("wait");
                map_lock.Clear();
            }
        }
    }
    //アイテム画面の上画像のセリフをかえたいときにつかう
    private void SetItemUpSerif()
    {
    }
    //UpObj閉じたとき
    protected override void UpCloseEvent(string upobjtag)
    {
        // The diary event runs each time the 日記 up view closes while st6_diary_open is true, since
        // nothing here clears the flag.
        if (upobjtag == "日記" && Session.GetBool("st6_diary_open"))
        {
            StartCoroutine(IDiaryEvent());
        }
    }
    //各ステージのStageBehaviourのMoveButtonDelay()から実行
    protected override void MoveButtonSwitch()
    {
        // Called through the stage behaviour's move-button delay to refresh the arrow buttons.
        stagebehavior.ArrowButtonCheck();
    }

    private void OnBgMoveFinish(string value)
    {
    }

    // 老婆
    private void GrandmaEvent()
    {
        // Three states: before the pendant is used, 老婆1; the first tap after it, the one-time
        // event; later taps, 老婆3. The flag is set before the coroutine starts, so a second tap
        // takes the third branch.
        if (Session.GetBool("st6_use_pendant") == false)
        {
            TextWindowShow_Stage("st6老婆1");
        }
        else if (Session.GetBool("st6_grandma_event") == false)
        {
            Session.SetBool("st6_grandma_event", true);
            EventLock(true, true);
            StartCoroutine(IGrandmaEvent());
        }
        else
        {
            TextWindowShow_Stage("st6老婆3");
        }
    }

    // かかし
    private void KakashiEvent()
    {
        // The branches are checked in order. Holding ペンダント always wins, then the flags: pendant
        // used but diary not open gives A1/A2 once and A3 after that; diary open gives B1 once;
        // then B2 while the glass is still in the scene, B3 if st6_get_glass is false, and B4
        // otherwise.
        if (GetItem.SelectedItem == "ペンダント")
        {
            // The pendant is used up and its up view removed before the flag is set and the
            // coroutine starts.
            GetItem.ItemUsed("ペンダント");
            GetUpScreen.RemoveUpObj("ペンダント");
            Session.SetBool("st6_use_pendant", true);
            EventLock(true, true);
            StartCoroutine(IKakashiPendantEvent());
        }
        else if (Session.GetBool("st6_use_pendant") == false)
        {
            TextWindowShow_Stage("st6冒頭3");
        }
        else if (Session.GetBool("st6_diary_open") == false)
        {
            if (Session.GetBool("st6_kakashi_notdairy_open"))
            {
                TextWindowShow_Stage("st6カカシA3");
            }
            else
            {
                Session.SetBool("st6_kakashi_notdairy_open", true);
                EventLock(true, true);
                StartCoroutine(IKakashiNotDiaryOpenEvent());
            }
        }
        else if (Session.GetBool("st6_kakashi_dairy_open") == false)
        {
            Session.SetBool("st6_kakashi_dairy_open", true);
            EventLock(true, true);
            StartCoroutine(IKakashiDiaryOpenEvent());
        }
        else if (item.glass.IsActive)
        {
            TextWindowShow_Stage("st6カカシB2");
        }
        else if (Session.GetBool("st6_get_glass") == false)
        {
            TextWindowShow_Stage("st6カカシB3");
        }
        else
        {
            TextWindowShow_Stage("st6カカシB4");
        }
    }

    /// <summary>
    /// The same pattern as the other event coroutines: the text plays, events are locked again, and
    /// after one frame they are unlocked.
    /// </summary>
    private IEnumerator IGrandmaEvent()
    {
        yield return TextWindowEventShow_Stage("st6老婆2");
        EventLock(true, true);
        yield return null;
        EventLock(false,  true);
    }

    private IEnumerator IKakashiPendantEvent()
    {
        yield return CoroutineCommon.Wait(0.5f);
        stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
        yield return CoroutineCommon.Wait(0.5f);
        // Attaches face changes to the start of entries 0 to 6 and 8 of this text, so it needs at
        // least nine entries; entry 7 gets no action and keeps the previous face.
        TextDataAsset.TextData textdata = GetTextWindow.GetData.GetTextData(st_leveltag, "合体ペンダントカカシへ");
        textdata.dataobjs[0].start.action += () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Odoroki);
        textdata.dataobjs[1].start.action += () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
        textdata.dataobjs[2].start.action += () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Metoji);
        textdata.dataobjs[3].start.action += () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
        textdata.dataobjs[4].start.action += () =>
        {
            // At entry 4 every pendant object is shown and the item named by pendantinfos[1] is
            // granted under "ペンダント左", with false as the third argument.
            AudioController.Play("st06_pendant_put_on");
            for (int i = 0; i < pendants.Count; i++)
            {
                pendants[i].IsRender = true;
            }
            GetItem.ItemGet(item.pendantinfos[1].ItemName, "ペンダント左", false);
            stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Metoji);
        };
        textdata.dataobjs[5].start.action += () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
        textdata.dataobjs[6].start.action += () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Nikkori);
        textdata.dataobjs[8].start.action += () => stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
        yield return TextWindowEventShow_Stage("合体ペンダントカカシへ");
        EventLock(true, true);
        // Resets the face to Normal once the dialogue ends, whichever face the last entry left.
        stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
        yield return null;
        EventLock(false,  true);
    }

    private IEnumerator IKakashiNotDiaryOpenEvent()
    {
        yield return TextWindowEventShow_Stage("st6カカシA1");
        EventLock(true, true);
        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowEventShow_Stage("st6カカシA2");
        EventLock(true, true);
        yield return null;
        EventLock(false,  true);
    }

    private IEnumerator IKakashiDiaryOpenEvent()
    {
        yield return TextWindowEventShow_Stage("st6カカシB1");
        EventLock(true, true);
        yield return null;
        EventLock(false,  true);
    }

    private IEnumerator IBg03LeftFirstMove()
    {
        yield return TextWindowEventShow_Stage(string.Empty);
        EventLock(true, true);
        yield return null;
        EventLock(false,  true);
    }

    // かかしのバック
    public void OnKakashiBag()
    {
        // The bag opens only after st6_kakashi_dairy_open is set by the first diary-open scarecrow
        // talk; before that, a line of text plays.
        if (Session.GetBool("st6_kakashi_dairy_open") == false)
        {
            TextWindowShow_Stage("st6カカシのバッグ");
        }
        else
        {
            stagebehavior.OnBgUpShow("カカシのバッグ");
        }
    }

    // ステージアイテムーメガネ取得
    public void OnGetGlass()
    {
        // Hides the glass object, calls OnBgUpClose twice, grants 虫眼鏡 and shows its up screen
        // before the text plays.
        item.glass.IsActive = false;
        OnBgUpClose();
        OnBgUpClose();
        GetItem.ItemGet("item_st6_mushimegane", "虫眼鏡", true);
        GetUpScreen.Show("虫眼鏡");
        StartCoroutine(IGetGlass());
    }

    private IEnumerator IGetGlass()
    {
        yield return TextWindowEventShow_Stage("虫眼鏡ゲット");
        EventLock(true, true);
        yield return null;
        EventLock(false,  true);
    }

    // ペンダント取得
    public void OnGetPendant(int index)
    {
        // Index selects both the scene object and its ItemInfo; pendantinfos has two entries by
        // default, so 0 or 1.
        item.pendants[index].IsActive = false;
        GetItem.ItemGet(item.pendantinfos[index], true);
        GetUpScreen.Show(item.pendantinfos[index].UpObjTag);
    }

    // ペンダント組み合わせ
    public void OnPendantCombine()
    {
        // Combining works in either order: holding ペンダント1 while viewing ペンダント2, or the other way
        // round; any other pairing does nothing.
        bool ispendant1 = GetItem.SelectedItem == "ペンダント1" && GetUpScreen.GetUpObjTag == "ペンダント2";
        bool ispendant2 = GetItem.SelectedItem == "ペンダント2" && GetUpScreen.GetUpObjTag == "ペンダント1";
        if (ispendant1 || ispendant2)
        {
            AudioController.Play("st06_pendant");
            GetItem.ItemUsed("ペンダント1", "ペンダント2");
            GetItem.ItemGet("item_st6_pendant_gattai", "ペンダント", true);
            GetUpScreen.Show("ペンダント");
            GetUpScreen.RemoveUpObj("ペンダント1", "ペンダント2");
        }
    }

    public void OnGetSickle()
    {
        // Hides the sickle object and grants 鎌.
        item.sickle.IsActive = false;
        GetItem.ItemGet("item_st6_kama", "鎌", true);
        GetUpScreen.Show("鎌");
    }

    public void OnRiverTuta()
    {
        // The vine is cut only while 鎌 is held. The sickle is used up, the tween plays and the
        // vine's collider is turned off; events stay locked until RiverTutaTweenFinish is called.
        if (GetItem.SelectedItem == "鎌")
        {
            AudioController.Play("st02_bush");
            GetItem.ItemUsed("鎌");
            GetUpScreen.RemoveUpObj("鎌");
            EventLock(true, true);
            river_tuta.Play();
            river_tuta.IsColl = false;
        }
        else
        {
            TextWindowShow_Common("川トゲツタ");
        }
    }

    public void RiverTutaTweenFinish()
    {
        StartCoroutine(IRiverTutaTweenFinish());
    }

    /// <summary>
    /// Waits one frame before unlocking the events locked in OnRiverTuta.
    /// </summary>
    private IEnumerator IRiverTutaTweenFinish()
    {
        yield return null;
        EventLock(false, true);
    }

    // 地図の鍵
    private void MapLockCheck(List<int> values)
    {
        // Every tap closes an open text window, plays the tap sound and restarts "shake" from time
        // 0. Example: {0,1,2,3,1} returns early; {0,1,2,3,1,0} matches and opens the lock; a wrong
        // six-value entry clears the lock.
        if (GetTextWindow.IsActive) GetTextWindow.OnClose_NoSound();
        AudioController.Play("st06_map_tap");
        map_anima.Play("shake", 0, 0f);
        if (values.Count < maplock_answer.Count) return;
        if (values.ListEqual(maplock_answer))
        {
            map_lock.IsAnswer = true;
            EventLock(true, true);
            StartCoroutine(IMapLockSuccess());
        }
        else
        {
            map_lock.Clear();
            TextWindowShow_Common("何も起きない");
        }
    }

    /// <summary>
    /// Stops the tap sound started in MapLockCheck, with 0.1f as the second argument.
    /// </summary>
    public void MapShakeAnimaFinish()
    {
        AudioController.Stop("st06_map_tap", 0.1f);
    }

    /// <summary>
    /// Waits 0.5 s and then the length of "lock_open" before the door sound and "open" animation;
    /// events stay locked until OpenMapAnimaFinish runs.
    /// </summary>
    private IEnumerator IMapLockSuccess()
    {
        yield return CoroutineCommon.Wait(0.5f);
        yield return stagebehavior.IAudioLengthWait("lock_open");
        AudioController.Play("st06_map_door_open");
        map_anima.Play("open");
    }

    public void OpenMapAnimaFinish()
    {
        StartCoroutine(IOpenMapAnimaFinish());
    }

    private IEnumerator IOpenMapAnimaFinish()
    {
        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowEventShow_Stage("小屋地図の扉開いた");
        EventLock(true, true);
        yield return null;
        EventLock(false,  true);
    }

    // 日記
    public void OnGetDiary()
    {
        // Hides the diary object and grants 日記; closing its up view later can trigger IDiaryEvent.
        item.diary.IsActive = false;
        GetItem.ItemGet("item_st6_nikkichou", "日記", true);
        GetUpScreen.Show("日記");
    }

    private IEnumerator IDiaryEvent()
    {
        EventLock(true, true);
        // Text A plays before the pendant is used and text B after.
        if (Session.GetBool("st6_use_pendant") == false)
        {
            yield return TextWindowEventShow_Stage("小屋日記帳を開いた後A");
        }
        else
        {
            yield return TextWindowEventShow_Stage("小屋日記帳を開いた後B");
        }
        EventLock(true, true);
        yield return null;
        EventLock(false,  true);
    }

    // リンゴ取得
    public void OnGetApple()
    {
        item.apple.IsActive = false;
        GetItem.ItemGet("item_st6_ringo", "リンゴ", true);
        GetUpScreen.Show("リンゴ");
    }

    // リンゴをみる
    public void OnApple()
    {
        // Flips apples[0] and sets apples[1] to the opposite, so exactly one is active; if [0] was
        // true, [1] becomes active and the one-time line shows.
        apples[0].IsActive = !apples[0].IsActive;
        apples[1].IsActive = !apples[0].IsActive;
        if (apples[1].IsActive)
            stagebehavior.OnOnceSerif_Common("何か書いてある");
    }

    public void OnAntGlow()
    {
        // Does nothing unless 虫眼鏡 is held; the glass is used up and its up view removed.
        if (GetItem.SelectedItem != "虫眼鏡") return;
        GetItem.ItemUsed("虫眼鏡");
        GetUpScreen.RemoveUpObj("虫眼鏡");
        EventLock(true,true);
        StartCoroutine(IAntGlowEvent());

    }

    /// <summary>
    /// Shows the ant view, then swaps to the moon flower view during a fade, closes every up view,
    /// unlocks, and only then grants 月の花.
    /// </summary>
    private IEnumerator IAntGlowEvent()
    {
        stagebehavior.OnBgUpShow("畑のアリ草");
        EventLock(true, true);
        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowEventShow_Stage("畑ゲッコウアリを発見");
        EventLock(true, true);
        yield return CoroutineCommon.Wait(0.5f);

        yield return CameraFade.Trans(1f, 1f, () =>
         {
             stagebehavior.OnBgUpShow("畑の月の花");
             EventLock(true, true);
         });
        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowEventShow_Stage("畑ムーンフラワーを発見");
        AllBgUpClose();
        EventLock(true, true);
        yield return null;
        EventLock(false, true);
        GetItem.ItemGet("item_st6_moon_flower", "月の花", true);
        GetUpScreen.Show("月の花");
    }

    public void OnDirt()
    {
        // Only 月の花 is accepted. Planting makes every moonflower object visible and not collidable,
        // so the dirt cannot be planted twice.
        if (GetItem.SelectedItem != "月の花") return;
        GetItem.ItemUsed("月の花");
        GetUpScreen.RemoveUpObj("月の花");
        AudioController.Play("st03_planting");
        for (int i = 0; i < moonflowers.Count; i++)
        {
            moonflowers[i].IsRender = true;
            moonflowers[i].IsColl = false;
        }
        EventLock(true, true);
        flower_effect.Play();
        StartCoroutine(IUseMoonFlower());
    }

    private IEnumerator IUseMoonFlower()
    {
        yield return CoroutineCommon.Wait(0.1f);
        AudioController.Play("st06_moon_flower");
        yield return TextWindowEventShow_Stage("畑ムーンフラワーを植えた後");
        EventLock(true, true);
        yield return CoroutineCommon.Wait(0.5f);
        // Continues straight into the bloom sequence, which ends in IClear.
        yield return IMoonFlowerLightTweenFinish();
    }

    public void MoonFlowerLightTweenFinish()
    {
        StartCoroutine(IMoonFlowerLightTweenFinish());
    }

    private IEnumerator IMoonFlowerLightTweenFinish()
    {
        yield return CoroutineCommon.Wait(1f);
        yield return CameraFade.Trans(1f, 1f, () =>
        {
            AudioController.Play("st04_budding");
            for (int i = 0; i < bg_flowers.Count; i++)
            {
                // During the fade only element 1 of each flower list is rendered; with three
                // entries, 0 and 2 are hidden and 1 is shown.
                bg_flowers[i].IsRender = i == 1;
            }
            for (int i = 0; i < up_flowers.Count; i++)
            {
                up_flowers[i].IsRender = i == 1;
            }
            for (int i = 0; i < moonflowers.Count; i++)
            {
                moonflowers[i].IsRender = false;
            }
            flower_effect.Stop();
        });
        yield return CoroutineCommon.Wait(1f);
        yield return TextWindowEventShow_Stage("畑花が咲いた後");
        EventLock(true, true);
        // Events are still locked from 661 when the clear sequence begins.
        yield return IClear();
    }
    #endregion

    /// <summary>
    /// Serializable so that its fields can be set in the inspector through the item field of
    /// Stage06.
    /// </summary>
    [System.Serializable]
    public class Item
    {
        public BgObjEvent glass;
        public BgObjEvent apple;
        public BgObjEvent sickle;
        public BgObjEvent diary;
        [Reorderable]
        public BgObjEventList pendants;
        /// <summary>
        /// Two default entries; index 0 is ペンダント1 and index 1 is ペンダント2, and both OnGetPendant and
        /// the scarecrow event index into this list.
        /// </summary>
        public List<ItemInfo> pendantinfos = new List<ItemInfo>()
        {
            new ItemInfo("item_st6_pendant_kakashiyou", "ペンダント1"),
            new ItemInfo("item_st6_pendant_syounen", "ペンダント2"),
        };
    }
}
