/*
 * Runs the fourth stage's puzzle chain, from the entry dialogue to the clear screen. IInit wires
 * handlers into StageBehavior, the clear screen and the stone board's count lock. Play moves
 * through these steps: tapping the big tree three times releases a seed, seeds are placed on the
 * stone board, the board reveals buttons, and the correct button sequence opens the forest path.
 * After that, river water is carried in the bucket and poured on the dirt, which raises the
 * sprouts and starts IClear. Session bools mark events that run only once. Each step locks input
 * with EventLock while it runs and releases it when it ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using EscapeSystem;
using GameManagerExtension;
using StageExtension;
using System.Collections.Generic;
using Malee;

// ステージマネージャー
public class Stage04 : BaseGameManager
{
    #region ステージ変数

    /// <summary>
    /// OnGetSeed reads seeds[i] and seedinfos[i] with the same index, so the two lists must match
    /// in length and order.
    /// </summary>
    [SerializeField]
    private Item item;                                    // アイテム

    private StageBehavior stagebehavior;                 // ステージビヘイビア

    [SerializeField]
    private Animator bigtree_anima;
    /// <summary>
    /// Counts the big-tree taps that have been accepted. OnBigTree stops counting at 3, and the
    /// third tap turns the next finish into the seed drop. Nothing in this class resets it.
    /// </summary>
    private int tree_count;

    [SerializeField]
    private Sekiban sekiban;
    [SerializeField]
    private SpriteGroupTweenAlpha sekiban_button;
    /// <summary>
    /// The complete expected button sequence. SekibanLockCheck compares against it only once at
    /// least this many inputs, six, have been made.
    /// </summary>
    private List<int> fontlock_answer = new List<int> { 1, 1, 2, 0, 2, 0 };

    [SerializeField]
    private Animator dirt_anima;

    /// <summary>
    /// IDirtWaterEvent enables every renderer in this list at the same moment.
    /// </summary>
    [SerializeField, Reorderable]
    private SpriteRenderList sprouts;

    [System.Serializable]
    public class Item
    {
        public BgObjEvent bucket;
        [Reorderable]
        public BgObjEventList seeds;
        /// <summary>
        /// Both entries use the same image key and differ only by name. Each name contains "実",
        /// which is what OnSekibanReal checks for when it accepts a seed onto the board.
        /// </summary>
        public List<ItemInfo> seedinfos =
        new List<ItemInfo>(){ 
            new ItemInfo("item_st4_sekiban_tane","実1"),
            new ItemInfo("item_st4_sekiban_tane","実2"),
        };

    }
    [System.Serializable]
    public class Sekiban
    {
        public SpriteGroupTweenAlpha font;
        public SpriteGroupTweenAlpha shape;
        [Reorderable]
        public BgObjEventList seeds;
        public CountLock font_lock;
        [Reorderable]
        public BgObjEventList buttons;
    }



    #endregion


    #region ステージ開始処理

    // ステージの初期化をし、入室処理を開始するコルーチン
    protected override IEnumerator IInit()
    {

        // The base setup finishes before any of the stage-specific wiring below runs.
        yield return base.IInit();

        // 背景初期化処理
        BgMove("部屋A", "部屋A");

        // ロケーション
        GetToolBar.SetLocation();

        // StageBehavior is found among the children and given Init(this) before its events are
        // subscribed to below.
        stagebehavior = gameObject.GetComponentInChildren<StageBehavior>();

        stagebehavior.Init(this);

        // The clear fade is prepared only under this condition. IClear tests the same condition to
        // choose between FadeStart and EventStart, so the two checks must stay in agreement.
        if (fadetime > 0 && clearanima)
        {
            // クリア画像設定
            GetClear.FadeInit(fadetime, GetClear.EventStart);       // クリア画像フェードイン初期化
        }


        // IClean runs the dust cleanup, waits one frame, and then invokes the callback it was
        // given.
        GetClear.OnShow += IClean;


        OnBgShowEvent += (bgtag) => { OnBgShow(bgtag); };             // 背景表示イベントセット
        OnBgCloseEvent += (bgtag) => { OnBgClose(bgtag); };           // 背景閉じるイベントセット

        stagebehavior.OnBgMoveFinish += OnBgMoveFinish;


        stagebehavior.grandma.Event += GrandmaEvent;
        stagebehavior.kakashi.Event += KakashiEvent;

        // Every button press on the stone board is reported here, including incomplete sequences.
        sekiban.font_lock.OnCheck += SekibanLockCheck;

    }
    #endregion

    #region 入室処理
    protected override IEnumerator IFadeEnd()
    {
        // Toolbar input stays locked for the whole intro. The lock is set again after each text
        // window returns, so it covers the waits that follow, and it is released one frame after
        // the grandma's smile is turned off.
        EventLock(UI.ToolBarType.All, true);
        yield return base.IFadeEnd();

        AudioController.PlayMusic("bgm");
        yield return CoroutineCommon.Wait(0.5f);

        yield return TextWindowEventShow_Stage("st4冒頭1");
        EventLock(UI.ToolBarType.All, true);
        yield return CoroutineCommon.Wait(1f);

        yield return TextWindowEventShow_Stage("st4冒頭2");
        EventLock(UI.ToolBarType.All, true);

        yield return CoroutineCommon.Wait(0.5f);

        stagebehavior.grandma.IsSmile = false;

        yield return null;
        EventLock(UI.ToolBarType.All, false);

    }


    private IEnumerator IClean(System.Action action)
    {
        yield return IDustClean();
        yield return null;

        if (action != null)
        {
            action();
        }
    }
    #endregion





    // 最後のアイテムゲット時呼び出す
    private IEnumerator IClear()
    {
        // Closes every up view, shows the clear text, hides the banner only when an AdManager
        // exists, stops the BGM, and then starts the clear screen with or without a fade.
        yield return CoroutineCommon.Wait(0.5f);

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
        if (fadetime > 0 && clearanima)
        {
            GetClear.FadeStart();                                 // クリアフェードスタート
        }
        else
        {
            GetClear.EventStart();                                // クリアスタート
        }
    }

    #region 背景開閉処理
    // 背景表示処理
    private void OnBgShow(string bgtag)
    {
        switch (bgtag)
        {
            case "森の石碑":
                {
                    // The flag is set before the coroutine starts, so opening this view again
                    // later never replays the event.
                    if (!Session.GetBool("st4_sekihi_first"))
                    {
                        EventLock(true, true);
                        Session.SetBool("st4_sekihi_first", true);
                        StartCoroutine(ISekibanFirstEvent());
                    }
                }
                break;

            default:
                {

                }
                break;
                



        }


    }

    // 背景閉じる処理
    private void OnBgClose(string bgtag)
    {
        switch (bgtag)
        {
            case "森の石碑":
                {
                    // An unsolved lock is cleared when the view closes, so a partial sequence does
                    // not carry over. A solved lock keeps its state.
                    if (!sekiban.font_lock.IsAnswer)
                    {
                        sekiban.font_lock.Clear();
                    }
                }
                break;

            default:
                {

                }
                break;
        }
    }
    #endregion

    // アイテムゲットイベント
    private void SetItemUpSerif()
    {
    }



    protected override void MoveButtonSwitch() {
        // これで左右の移動処理をStageBehaviorで一括管理する
        stagebehavior.ArrowButtonCheck();
    }

    private void OnBgMoveFinish(string value)
    {
        // The scarecrow's intro plays only on the first arrival at "畑".
        if (value == "畑" && !Session.GetBool("st4_bg03left_move"))
        {
            Session.SetBool("st4_bg03left_move", true);
            EventLock(true, true);
            StartCoroutine(IBg03LeftFirstMove());        
        }
    }


    private void GrandmaEvent()
    {
        TextWindowShow_Stage("st4老婆");
    }

    private void KakashiEvent()
    {
        // The scarecrow's line depends on whether the river water has been taken yet, which
        // IGetWaterBucket records.
        if (!Session.GetBool("st4_get_bucketwater"))
        {
            TextWindowShow_Stage("st4カカシ2");
        }
        else
        {
            TextWindowShow_Stage("st4カカシ川の水ゲット");
        }
    }

    private IEnumerator IBg03LeftFirstMove()
    {
        TextDataAsset.TextData textdata = GetTextWindow.GetData.GetTextData("stage_4", "st4カカシ1");
        // Face changes are attached to the start of entries 1 and 2 (zero-based): the scarecrow
        // smiles on entry 1 and turns normal on entry 2. The text data therefore needs at least
        // three entries.
        textdata.dataobjs[1].start.action += () => { stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Nikkori); };
        textdata.dataobjs[2].start.action += () => { stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal); };

        yield return TextWindowEventShow("stage_4", "st4カカシ1");
        // The lock is set again right after the window returns and released one frame later, so
        // input stays blocked through that frame.
        EventLock(true, true);
        yield return null;
        EventLock(false, true);

    }

    private IEnumerator ISekibanFirstEvent()
    {
        yield return TextWindowEventShow_Stage("森石板");
        EventLock(true, true);
        yield return null;
        EventLock(false, true);
    }

    #region クリア条件
    // バケツゲット
    public void OnGetBucket()
    {
        item.bucket.IsActive = false;
        GetItem.ItemGet("item_st3_oke_himonashi", "バケツ", true);
        GetUpScreen.Show("バケツ");
    }
    public void OnGetSeed(int index)
    {
        item.seeds[index].IsActive = false;
        // The index selects both the object to hide and the item info to grant. For example, index
        // 1 hides seeds[1] and grants "実2".
        GetItem.ItemGet(item.seedinfos[index], true);

        GetUpScreen.Show(item.seedinfos[index].UpObjTag);
    }
    #endregion


    public void OnBigTree()
    {
        // Only the first three taps count. Each counted tap locks input until the tap animation's
        // finish handler runs, and a fourth tap does nothing.
        if(tree_count < 3)
        {
            AudioController.Play("st02_tree");
            tree_count += 1;
            EventLock(true, true);
            bigtree_anima.Play("tap");
        }
    }

    public void BigTreeTapFinish()
    {
        StartCoroutine(IBigTreeTapFinish());
    }

    private IEnumerator IBigTreeTapFinish()
    {
        
        // Taps 1 and 2 release input after one frame. Tap 3 waits 0.5 s and plays "seed", leaving
        // input locked until IBigTreeSeedFinish runs.
        if(tree_count < 3)
        {
            yield return null;
            EventLock(false, true);
        }
        else
        {
            yield return CoroutineCommon.Wait(0.5f);
            bigtree_anima.Play("seed");
        }
    }
    public void BigTreeRealDownSound()
    {
        AudioController.Play("st04_nut_falling");
    }
    public void BigTreeSeedFinish()
    {
        StartCoroutine(IBigTreeSeedFinish());
    }
    private IEnumerator IBigTreeSeedFinish()
    {
        // Only the first seed object becomes collidable here.
        item.seeds[0].IsColl = true;
        yield return null;
        EventLock(false, true);
    }


    public void OnSekibanReal(int index)
    {
        string str = GetItem.SelectedItem;
        // Any selected item whose name contains "実" is accepted. The item is used up, and the slot
        // at the given index is shown and made non-collidable.
        if (str.Contains("実"))
        {
            AudioController.Play("st04_stone_board");
            GetItem.ItemUsed(str);
            GetUpScreen.RemoveUpObj(str);
            sekiban.seeds[index].IsRender = true;
            sekiban.seeds[index].IsColl = false;
        }

        // The completion check runs on every tap, even when no seed was placed. It is an AND over
        // all slots, so it passes only when every slot is rendered.
        bool result = true;
        for (int i = 0; i < sekiban.seeds.Count; i++)
        {
            result &= sekiban.seeds[i].IsRender;
        }
        if (result)
        {
            for(int i=0;i<sekiban.buttons.Count; i++)
            {
                // The buttons are made fully transparent before the shape tween.
                // ISekibanShapeTweenFinish later renders them, and the sekiban_button tween then
                // plays.
                sekiban.buttons[i].GetSpriteRenderer.color = new Color(1, 1, 1, 0);
            }
            EventLock(true, true);
            sekiban.shape.Play();
        }


    }

    public void SekibanShapeTweenFinish()
    {
        StartCoroutine(ISekibanShapeTweenFinish());
    }
    private IEnumerator ISekibanShapeTweenFinish()
    {
        yield return CoroutineCommon.Wait(0.5f);
        for (int i = 0; i < sekiban.buttons.Count; i++)
        {
            sekiban.buttons[i].IsRender = true;
        }
        yield return CoroutineCommon.Wait(0.5f);
        AudioController.Play("st04_stone_board");
        sekiban_button.Play();

    }

    public void SekibanButtonTweenFinish()
    {
        StartCoroutine(ISekibanButtonTweenFinish());
    }
    private IEnumerator ISekibanButtonTweenFinish()
    {
        yield return CoroutineCommon.Wait(0.5f);
        // The lock is initialised only after the buttons have appeared, just before the player is
        // told about them.
        sekiban.font_lock.Init();
        yield return TextWindowEventShow_Stage("森石板のボタン出る");
        EventLock(true, true);
        yield return null;
        EventLock(false, true);
    }

    public void SekibanLockCheck(List<int> values)
    {
        // A text window that is still open, such as "不正解" from the last wrong attempt, is
        // dismissed silently on the next press.
        if (GetTextWindow.IsActive) GetTextWindow.OnClose_NoSound();

        AudioController.Play("st04_stone_button");
        // Partial input only plays the press sound. For example, after five presses Count is 5,
        // which is less than 6, so the method returns; the sixth press triggers the comparison.
        if (values.Count < fontlock_answer.Count) return;


        // On a match, the buttons are hidden and made non-collidable, and IsAnswer is set.
        // OnBgClose and OnBg05Move both read IsAnswer.
        if (MyExtention.ListEqual(values, fontlock_answer))
        {
            for(int i = 0; i < sekiban.buttons.Count; i++)
            {
                sekiban.buttons[i].IsRender = false;
                sekiban.buttons[i].IsColl = false;
            }
            sekiban.font_lock.IsAnswer = true;
            EventLock(true, true);
            sekiban.font.Play();
        }
        else
        {
            AudioController.Play("st04_error");
            // A mismatch clears the entered values, so the next press starts a new sequence.
            sekiban.font_lock.Clear();
            TextWindowShow_Common("不正解");
        }
    }

    public void SekikbanFontTweenAlpha()
    {
        StartCoroutine(ISekikbanFontTweenAlpha());
    }
    private IEnumerator ISekikbanFontTweenAlpha()
    {
        yield return CoroutineCommon.Wait(0.5f);
        yield return TextWindowEventShow_Stage("森石板の文字表示");
        EventLock(true, true);
        yield return null;
        EventLock(false, true);
    }

    public void OnBg05Move()
    {
        // The path to the next area opens only after the board's lock is solved. Before that, the
        // player sees a hint line.
        if (!sekiban.font_lock.IsAnswer)
        {
            TextWindowShow_Stage("森の先の道文字見る前");
        }
        else
        {
            stagebehavior.OnBg05Move();
        }
    }

    public void OnRiver()
    {
        // Without the bucket selected, the hint appears only before water has been taken. After
        // that, tapping the river does nothing.
        if (GetItem.SelectedItem != "バケツ")
        {
            if (!Session.GetBool("st4_get_bucketwater"))
            {
                TextWindowShow_Stage("オケなし川の水タップ");
            }
        }
        else
        {
            GetItem.ItemUsed("バケツ");
            GetUpScreen.RemoveUpObj("バケツ");
            EventLock(true, true);
            StartCoroutine(IGetWaterBucket());
        }
    }

    private IEnumerator IGetWaterBucket()
    {
        var audio = AudioController.Play("st04_water_get");
        // The flag is set at the start of the coroutine, so KakashiEvent and OnRiver see the new
        // state straight away.
        Session.SetBool("st4_get_bucketwater", true);
        // Waits for the length of the sound's clip, or 0.5 s if Play returned null.
        yield return CoroutineCommon.Wait(audio != null ? audio.clipLength : 0.5f);
        GetItem.ItemGet("item_st5_kawa_no_mizu_kawa", "バケツ(水)", true);
        GetUpScreen.Show("バケツ(水)");
        yield return TextWindowEventShow_Stage("川の水ゲット");
        EventLock(true, true);
        yield return null;
        EventLock(false, true);
    }

    public void OnDirt()
    {
        // Only the water-filled bucket has any effect on the dirt.
        if(GetItem.SelectedItem == "バケツ(水)")
        {
            AudioController.Play("st03_water");
            GetItem.ItemUsed("バケツ(水)");
            GetUpScreen.RemoveUpObj("バケツ(水)");
            EventLock(true, true);
            // Enabling the animator starts the watering animation. DirtWaterAnimaFinish disables
            // it again.
            dirt_anima.enabled = true;
        }
    }

    public void DirtWaterAnimaFinish()
    {
        dirt_anima.enabled = false;
        StartCoroutine(IDirtWaterEvent());
    }

    private IEnumerator IDirtWaterEvent()
    {
        yield return CoroutineCommon.Wait(0.5f);
        AudioController.Play("st04_budding");
        for(int i=0;i<sprouts.Count; i++)
        {
            sprouts[i].enabled = true;
        }
        yield return CoroutineCommon.Wait(1f);

        yield return TextWindowEventShow_Stage("畑に川の水");
        EventLock(true, true);

        // IClear runs inside this coroutine, so input stays locked from the sprouting all the way
        // to the clear screen.
        yield return IClear();
    }


}
