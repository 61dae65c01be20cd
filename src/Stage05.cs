/*
 * Runs the fifth stage, plus a small book panel with a text input. BotanicalBook shows a canvas
 * and passes the typed text to OnCheck; Stage05 checks that the text is "132" and records the book
 * as open. The recorded book state gates the glowing fruit, which is then washed at the river.
 * Separately, a color lock opens a wooden box holding fertilizer, and pouring the fertilizer on
 * the dirt raises a sprout, plays the scarecrow's reaction and starts IClear. Session bools track
 * the one-time grandma and scarecrow talks and the book state, and each sequence holds EventLock
 * until it ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using EscapeSystem;
using GameManagerExtension;
using StageExtension;
using System.Collections.Generic;
using Malee;

/// <summary>
/// A panel for entering a page number. The canvas controls whether it is visible, and the input
/// field holds the entry.
/// </summary>
public class BotanicalBook : MonoBehaviour
{
    [SerializeField]
    private Canvas body;

    [SerializeField]
    private UnityEngine.UI.InputField input;


    /// <summary>
    /// Visibility is simply the canvas's enabled flag.
    /// </summary>
    public bool IsActive { get { return body.enabled; } set { body.enabled = value; } }

    public string Text { get { return input.text; } set { input.text = value; } }

    public event System.Action<string> OnCheck;

    /// <summary>
    /// Passes the current input text to OnCheck. If nothing has subscribed, it does nothing.
    /// </summary>
    public void OnFinish()
    {
        if (OnCheck != null)
        {
            OnCheck(Text);
        }
    }

    public void OnClose()
    {
        IsActive = false;
        // Releases the event lock through the first BaseGameManager found in the scene, not
        // through a stored reference.
        FindObjectOfType<BaseGameManager>().EventLock(false, true);
    }

}


public class Stage05 : BaseGameManager
{
    #region ステージ変数

    [SerializeField]
    private Item item;                                        // アイテム

    private StageBehavior stagebehavior;                 // ステージビヘイビア

    [SerializeField]
    private ColorLock box_lock;
    /// <summary>
    /// The whole value list from the color lock is compared with this answer on every check.
    /// </summary>
    private List<int> boxlock_answer = new List<int> { 0, 4, 1 };
    [SerializeField, Reorderable]
    private BgObjEventList boxs;

    [SerializeField]
    private BotanicalBook botanicalbook;

    [SerializeField]
    private BgObjEvent up_leaf;


    [SerializeField]
    private SpriteGroupTweenAlpha real_dirt;


    [SerializeField]
    private Animator dirt_water;
    /// <summary>
    /// After the fertilizer, only index 1 is left enabled in both sprout lists.
    /// </summary>
    [SerializeField, Reorderable]
    private SpriteRenderList bg_sprouts;
    [SerializeField, Reorderable]
    private SpriteRenderList up_sprouts;


    [System.Serializable]
    public class Item
    {
        public BgObjEvent leaf;             // 葉
        public BgObjEvent fertilizer;       // 肥料
        public BgObjEvent book;             // 本
        public BgObjEvent glow;             // 光る実
    }

    #endregion


    #region ステージ開始処理

    // ステージの初期化をし、入室処理を開始するコルーチン
    protected override IEnumerator IInit()
    {

        yield return base.IInit();

        // 背景初期化処理
        BgMove("部屋A", "部屋A");


        // ロケーション
        GetToolBar.SetLocation();

        stagebehavior = gameObject.GetComponentInChildren<StageBehavior>();

        stagebehavior.Init(this);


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

        box_lock.OnCheck += BoxLockCheck;
        // Text submitted in the book panel goes to BookLockCheck.
        botanicalbook.OnCheck += BookLockCheck;
    }
    #endregion

    #region 入室処理
    protected override IEnumerator IFadeEnd()
    {
        // Toolbar input stays locked for the whole intro, which includes a camera transition to
        // black between the two texts. The lock is released only at the end.
        EventLock(UI.ToolBarType.All, true);
        yield return base.IFadeEnd();

        AudioController.PlayMusic("bgm");
        yield return CoroutineCommon.Wait(0.5f);

        yield return TextWindowEventShow_Stage("st5冒頭1");
        EventLock(UI.ToolBarType.All, true);
        yield return CameraFade.Trans(1, 1, Color.black);
        yield return CoroutineCommon.Wait(0.5f);

        yield return TextWindowEventShow_Stage("st5冒頭2");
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
    }

    private void GrandmaEvent()
    {
        // The first talk with the grandma plays as an event and sets its flag. Every later talk
        // shows "st5老婆2".
        if (!Session.GetBool("st5_low_event"))
        {
            Session.SetBool("st5_low_event", true);
            StartCoroutine(IGrandmaEvent());
        }
        else
        {
            TextWindowShow_Stage("st5老婆2");
        }

    }

    private void KakashiEvent()
    {
        // First tap plays IKakashiEvent1, second tap plays IKakashiEvent2. After that, the line
        // depends on "st5_kakasi_talk", which this class never sets: "st5カカシ4" when it is set,
        // "st5カカシ3" otherwise.
        if (Session.GetBool("st5_kakashi_event2"))
        {
            string serif = Session.GetBool("st5_kakasi_talk") ? "st5カカシ4" : "st5カカシ3";
            TextWindowShow_Stage(serif);
        }
        else
        {
            if (!Session.GetBool("st5_kakashi_event1"))
            {
                Session.SetBool("st5_kakashi_event1", true);
                EventLock(true, true);
                StartCoroutine(IKakashiEvent1());
            }
            else if (!Session.GetBool("st5_kakashi_event2"))
            {
                Session.SetBool("st5_kakashi_event2", true);
                EventLock(true, true);
                StartCoroutine(IKakashiEvent2());
            }
        }
    }

    private IEnumerator IGrandmaEvent()
    {
        yield return TextWindowEventShow_Stage("st5老婆1");
        EventLock(true, true);
        yield return null;
        EventLock(false, true);


    }

    private IEnumerator IKakashiEvent1()
    {
        // The scarecrow smiles for the whole text and returns to normal after it.
        stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Nikkori);
        yield return TextWindowEventShow_Stage("st5カカシ1");
        EventLock(true, true);
        stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
        yield return null;
        EventLock(false, true);
    }

    private IEnumerator IKakashiEvent2()
    {
        TextDataAsset.TextData textdata = GetTextWindow.GetData.GetTextData(st_leveltag, "st5カカシ2");
        // The smile is attached to the start of entry 3 (zero-based), so the text data needs at
        // least four entries. The face resets to Normal after the window.
        textdata.dataobjs[3].start.action += () => { stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Nikkori); };

        yield return TextWindowEventShow_Stage("st5カカシ2");
        EventLock(true, true);
        stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Normal);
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

    public void OnGetLeaf()
    {
        item.leaf.IsActive = false;
        GetItem.ItemGet("item_st5_anaaki_happa", "葉", true);
        GetUpScreen.Show("葉");
    }

    public void OnNumberTree()
    {
        // The leaf is used only when it is selected. It is then shown on the tree and made
        // non-collidable, so it cannot be tapped again.
        if(GetItem.SelectedItem=="葉")
        {
            AudioController.Play("st05_leaf");
            GetItem.ItemUsed("葉");
            GetUpScreen.RemoveUpObj("葉");
            up_leaf.IsRender = true;
            up_leaf.IsColl = false;
            TextWindowShow_Stage("森で葉っぱを木に重ねる");
        }
    }

    public void OnGetBook()
    {
        item.book.IsActive = false;
        GetItem.ItemGet("st05_item_syokubutsu_zukan", "本", true);
        GetUpScreen.Show("本");
    }

    public void OnBook()
    {
        // Until the right page has been entered, tapping the book opens the input panel and locks
        // events. After that, it goes straight to page 132.
        if (!Session.GetBool("st5_book_open"))
        {
            EventLock(true, true);
           botanicalbook.IsActive = true;
        }
        else
        {
            GetUpScreen.Show("本開く132P");
        }
    }

    private void BookLockCheck(string value)
    {
        // The panel closes and events unlock whatever was entered. Only the exact string "132" is
        // accepted, so, for example, " 132" shows the plain open book.
        botanicalbook.IsActive = false;
        EventLock(false, true);
        if (value == "132")
        {
            Session.SetBool("st5_book_open", true);
            GetUpScreen.Show("本開く132P");
        }
        else
        {
            GetUpScreen.Show("本開く");
        }
    }

    private IEnumerator INotBook()
    {
        GetUpScreen.Show("本開く");
        EventLock(true, true);
        yield return TextWindowEventShow_Stage("部屋Aの植物図鑑ページA");
        EventLock(true, true);
        yield return null;
        EventLock(false, true);
    }
    private IEnumerator IOpenBook()
    {
        GetUpScreen.Show("本開く132P");
        EventLock(true, true);
        yield return TextWindowEventShow_Stage("部屋Aの植物図鑑ページB");
        EventLock(true, true);
        yield return null;
        EventLock(false, true);
    }

    public void OnGetReal()
    {
        // The glowing fruit can be taken only once the book has been opened at the right page.
        // Otherwise the tap does nothing.
        if (Session.GetBool("st5_book_open"))
        {
            item.glow.IsActive = false;
            GetItem.ItemGet("item_st5_mi_kusa_doro", "汚れた実", true);
            GetUpScreen.Show("汚れた実");
            EventLock(true, true);
            StartCoroutine(IGetReal());
        }
        else
        {
        }
    }
    private IEnumerator IGetReal()
    {
        yield return TextWindowEventShow_Stage("森の泥の実1");
        EventLock(true, true);
        yield return null;
        EventLock(false, true);

    }

    public void OnRiver()
    {
        // The dirty fruit is moved to the frame and shown during the wash tween. It is replaced
        // only in IRealDirtWashFinish.
        if(GetItem.SelectedItem == "汚れた実")
        {
            AudioController.Play("st05_wash_roots");
            GetItem.ItemUsedToFrame("汚れた実");
            GetUpScreen.Show("汚れた実");
            EventLock(true, true);
            StartCoroutine(IRealDirtWash());
        }
    }
    private IEnumerator IRealDirtWash()
    {
        yield return CoroutineCommon.Wait(0.5f);
        real_dirt.Play();
    }

    public void RealDirtWashFinish()
    {
        StartCoroutine(IRealDirtWashFinish());
    }
    private IEnumerator IRealDirtWashFinish()
    {
        // The dirty fruit is exchanged for the clean one, and the up view switches to it.
        GetItem.ItemUsed("汚れた実");
        GetItem.ItemGet("item_st5_mi_kusa", "綺麗な実", true);
        GetUpScreen.Show("綺麗な実");
        GetUpScreen.RemoveUpObj("汚れた実");
        yield return TextWindowEventShow_Stage("森の泥の実を洗う");
        EventLock(true, true);
        yield return null;
        EventLock(false, true);

    }


    private void BoxLockCheck(List<int> values)
    {
        // The sound plays on every check. Only a match has any effect, and a wrong entry leaves
        // the lock as it is.
        AudioController.Play("st05_height_lock");
        if (MyExtention.ListEqual(values, boxlock_answer))
        {
            box_lock.IsAnswer = true;
            EventLock(true, true);
            StartCoroutine(IOpenBoxLock());
        }

    }
    private IEnumerator IOpenBoxLock()
    {
        yield return CoroutineCommon.Wait(0.5f);
        AudioController.Play("lock_open");
        yield return TextWindowEventShow_Common("開いた");
        EventLock(true, true);
        // The current up view is closed before the box opens, and the lock is set again so input
        // stays blocked.
        OnBgUpClose();
        EventLock(true, true);
        yield return CoroutineCommon.Wait(0.5f);
        AudioController.Play("st05_woodbox_open");
        for (int i = 0; i < boxs.Count; i++)
        {
            // Only the box at index 1 stays active. For example, three boxes become [false, true,
            // false].
            boxs[i].IsActive = (i == 1 );
        }
        yield return null;
        EventLock(false, true);


    }

    public void OnGetFertilizer()
    {
        item.fertilizer.IsActive = false;
        GetItem.ItemGet("item_st5_hiryou", "肥料", true);
        GetUpScreen.Show("肥料");
    }

    public void OnDirt()
    {
        // Only the fertilizer has any effect on the dirt. Enabling the animator starts the
        // animation, and DirtWaterAnimaFinish disables it again.
        if(GetItem.SelectedItem == "肥料")
        {
            AudioController.Play("st03_planting");
            GetItem.ItemUsed("肥料");
            GetUpScreen.RemoveUpObj("肥料");
            EventLock(true, true);
            dirt_water.enabled = true;
        }
    }
    public void DirtWaterAnimaFinish()
    {
        dirt_water.enabled = false;
        StartCoroutine(IDirtWaterAnimaFinish());
    }
    private IEnumerator IDirtWaterAnimaFinish()
    {
        yield return CoroutineCommon.Wait(0.5f);

        // The sprout swap is done inside the callback given to the camera transition.
        yield return CameraFade.Trans(1f, 1f, () => 
        {
            AudioController.Play("st04_budding");
            for (int i = 0; i < bg_sprouts.Count; i++)
            {
                bg_sprouts[i].enabled = (i==1);
            }
            for(int i = 0; i < up_sprouts.Count; i++)
            {
                up_sprouts[i].enabled = (i==1);
            }
        });
        yield return CoroutineCommon.Wait(1f);

        GetUpScreen.AllClose(false);
        // All up views are closed, and the scarecrow's view is opened for the dialogue that
        // follows.
        stagebehavior.OnBgUpShow("畑のかかし");

        EventLock(true, true);
        yield return CoroutineCommon.Wait(0.5f);

        // Faces are attached to entries 0 to 3 in order: surprised, smiling, half-closed eyes and
        // troubled. The text data needs at least four entries.
        TextDataAsset.TextData textdata = GetTextWindow.GetData.GetTextData(st_leveltag, "小屋前の肥料を蒔いた後");
        textdata.dataobjs[0].start.action += () => { stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Odoroki); };
        textdata.dataobjs[1].start.action += () => { stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Nikkori); };
        textdata.dataobjs[2].start.action += () => { stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Jitome); };
        textdata.dataobjs[3].start.action += () => { stagebehavior.kakashi.FaceChage(Kakashi.Facetype.Komari); };
        yield return TextWindowEventShow_Stage("小屋前の肥料を蒔いた後");
        EventLock(true, true);



        // IClear runs inside this coroutine, so input stays locked through to the clear screen.
        yield return IClear();
    }

}
