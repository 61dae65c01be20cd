/*
 * Drives one stage's background navigation. It wires the bottom bar's back and arrow buttons to
 * fixed tag-to-tag routes and runs each move as a coroutine. The coroutine locks input, plays a
 * transition sound and swaps the background inside a camera fade, then refreshes button
 * visibility, the location label and music volume. Init must run first, since almost every other
 * member reads the manager and the sub-managers it caches. Dialogue helpers show lines through the
 * manager's text window and use Session flags so some lines appear only once, and the nested Bg01
 * holds the first room's drawers and light.
 */
using UnityEngine;
using System.Collections;
using EscapeSystem;
using System.Collections.Generic;
using System;
using StageExtension;
using UI;

public class StageBehavior : MonoBehaviour
{
    [SerializeField]
    [MyRange(0f, 1f)]
    private float movetime;
    /// <summary>
    /// 遷移時の色
    /// </summary>
    [SerializeField]
    private Color movecolor;

    /// <summary>
    /// Raised at the end of IMoveBg with the destination stage tag, after input is unlocked; Init
    /// subscribes HandleOnBgMoveFinish to it.
    /// </summary>
    public event Action<string> OnBgMoveFinish;

    public UIButtonObj back { get; private set; }
    public UIBottombar.ArrowObj leftarrow { get; private set; }
    public UIBottombar.ArrowObj rightarrow { get; private set; }
    public Grandma grandma { get { return bg01.grandma; } }

    private BaseGameManager manager;

    private BgObjManager GetBg;
    private UpScreenManager GetUpScreen;
    private ItemManager GetItem;
    private UIManager GetUI;
    private UIToolBar GetToolbar;

    public StageBehavior.Bg01 bg01;

    public Kakashi kakashi;

    /// <summary>
    /// Named actions run by EventExecute; a key that is not present is only logged.
    /// </summary>
    public Dictionary<string, System.Action> Events = new Dictionary<string, System.Action>();

    /// <summary>
    /// Scene identifier with the "stage_" prefix, set in Init and used by GetItemSeif as the text
    /// level for stage-specific item lines.
    /// </summary>
    private string st_leveltag;

    /// <summary>
    /// 移動中フラグ
    /// </summary>
    private bool ismove;

    /// <summary>
    /// Only BGMVolume reads this, and it changes the volume only when the reference is set.
    /// </summary>
    private AudioObject bgm;

    /// <summary>
    /// Caches the manager's sub-managers and bottom-bar buttons, then sets up what later moves
    /// depend on; call it before any navigation, because the arrow handlers, IMoveBg and the
    /// dialogue helpers all dereference these cached fields.
    /// </summary>
    public void Init(BaseGameManager _manager)
    {
        manager = _manager;
        GetBg = manager.GetBgObj;
        GetUpScreen = manager.GetUpScreen;
        GetItem = manager.GetItem;
        GetUI = manager.GetUIManager;
        GetToolbar = GetUI.ToolBar;

        back = GetUI.ToolBar.Bottombar.back;
        back.OnEvent += MoveBgBack;
        // Hidden first, then ArrowButtonCheck sets the real visibility for the current background
        // once both arrows are assigned.
        back.IsActive = false;

        leftarrow = GetUI.ToolBar.Bottombar.LeftArrow;
        leftarrow.SetEvent(OnLeft);

        rightarrow = GetUI.ToolBar.Bottombar.RightArrow;
        rightarrow.SetEvent(OnRight);

        ArrowButtonCheck();

        st_leveltag = SceneMerge.GetActiveSceneID("stage_");

        // 背景表示イベント初期化
        manager.OnBgShowEvent += (string bgtag) => OnBgShow(bgtag);
        manager.OnBgCloseEvent += (string bgtag) => OnBgClose(bgtag);

        // The true argument includes inactive children, so stage objects that start hidden still
        // receive the manager.
        var stageobjs = GetComponentsInChildren<IStageObject>(true);
        for (int i = 0; i < stageobjs.Length; i++)
        {
            stageobjs[i].Init(manager);
        }

        // どこの部屋にいるか
        GetUI.ToolBar.SetLocation(GetLocationName(GetBg.GetBgTag));

        bg01.Init();

        OnBgMoveFinish += HandleOnBgMoveFinish;
    }

    /// <summary>
    /// Keeps the river loop playing only while the current background is "川": arriving there starts
    /// "st04_stream", and arriving anywhere else stops it with a 0.25 second fade.
    /// </summary>
    private void HandleOnBgMoveFinish(string value)
    {
        if (value == "川")
        {
            AudioController.Play("st04_stream");
        }
        else
        {
            AudioController.Stop("st04_stream", 0.25f);
        }
    }

    /// <summary>
    /// Each button is shown unless the manager reports it hidden for the current background tag;
    /// unlike BgMovedEvent it has no null checks, so Init must have assigned all three buttons.
    /// </summary>
    public void ArrowButtonCheck()
    {
        back.IsActive = !(manager.IsBackHide(GetBg.GetBgTag));
        leftarrow.IsActive = !(manager.IsLeftArrowHide(GetBg.GetBgTag));
        rightarrow.IsActive = !(manager.IsRightArrowHide(GetBg.GetBgTag));
    }

    /// <summary>
    /// Reads the tag from GetBg rather than from its argument, so it must run after manager.BgMove
    /// has switched the background, as BgShow does; the null checks let it run before Init has
    /// assigned the buttons.
    /// </summary>
    public void BgMovedEvent(string bgtag)
    {
        if (back != null)
        {
            back.IsActive = !(manager.IsBackHide(GetBg.GetBgTag));
        }

        if (leftarrow != null)
        {
            leftarrow.IsActive = !(manager.IsLeftArrowHide(GetBg.GetBgTag));
        }

        if (rightarrow != null)
        {
            rightarrow.IsActive = !(manager.IsRightArrowHide(GetBg.GetBgTag));
        }
    }

    #region 左右背景移動
    /// <summary>
    /// Routes the left arrow by the current tag: "部屋B" goes to "部屋A", "家の前" to "畑", "小屋" to "家の前",
    /// and "川" to "森小屋" except in scene 4; any other tag does nothing, and the bgtag argument is
    /// not consulted.
    /// </summary>
    private void OnLeft(string bgtag)
    {
        if(GetBg.GetBgTag == "部屋B")
        {
            OnBg01Move();
        }
        else if(GetBg.GetBgTag == "家の前")
        {
            OnBg03_LeftMove();
        }
        else if (GetBg.GetBgTag == "小屋")
        {
            OnBg03Move();
        }
        else if(GetBg.GetBgTag == "川")
        {
            // In scene 4 this path is not taken; a line is shown instead, chosen by whether the
            // bucket-water flag is set.
            if(SceneMerge.GetActiveSceneID() == 4)
            {
                if(!Session.GetBool("st4_get_bucketwater"))
                {
                    manager.TextWindowShow("stage_4", "小屋に行く道");
                }
                else
                {
                    manager.TextWindowShow("stage_4", "水くみ後小屋に行く道");
                }
            }
            else
            {
                OnBg06Move();
            }
        }
    }

    /// <summary>
    /// Right arrow: "部屋A" to "部屋B", "家の前" to "小屋", "畑" to "家の前", "川" to "森"; other tags do nothing.
    /// </summary>
    private void OnRight(string bgtag)
    {
        if(GetBg.GetBgTag == "部屋A")
        {
            OnBg02Move();
        }
        else if (GetBg.GetBgTag == "家の前")
        {
            OnBg03_RightMove();
        }
        else if(GetBg.GetBgTag == "畑")
        {
            OnBg03Move();
        }
        else if(GetBg.GetBgTag == "川")
        {
            OnBg04Move();
        }
    }

    /// <summary>
    /// Back button: "部屋A" to "家の前", "家の前" to "森", "森小屋" to "川", and both "森小屋の中" and "村への道" to
    /// "森小屋"; other tags do nothing.
    /// </summary>
    private void MoveBgBack()
    {
        if(GetBg.GetBgTag == "部屋A")
        {
            OnBg03Move();
        }
        else if(GetBg.GetBgTag == "家の前")
        {
            OnBg04Move();
        }
        else if(GetBg.GetBgTag == "森小屋")
        {
            OnBg05Move();
        }
        else if (GetBg.GetBgTag == "森小屋の中" || GetBg.GetBgTag == "村への道")
        {
            OnBg06Move();
        }
    }
    #endregion


    #region 背景アップ表示
    public void OnBgUpShow(string bgtag)
    {
        OnBgUpShow(bgtag, true);
    }

    /// <summary>
    /// Plays the "up" sound unless issound is false, then asks the manager to show the close-up
    /// view for bgtag.
    /// </summary>
    public void OnBgUpShow(string bgtag, bool issound)
    {
        if(issound)
        {
            AudioController.Play("up");
        }

        manager.BgUp(bgtag);
    }
    #endregion

    /// <summary>
    /// Called through the manager's show event subscribed in Init; only the river close-up reacts,
    /// starting its own loop, which OnBgClose stops.
    /// </summary>
    private void OnBgShow(string bgtag)
    {
        if (bgtag == "川のアップ")
        {
            AudioController.Play("st04_stream_up");
        }
    }

    /// <summary>
    /// Closing the drawer close-up in scene 1 silently resets the drawer sprites to the closed
    /// state, so reopening the close-up starts closed.
    /// </summary>
    private void OnBgClose(string bgtag)
    {
        if(bgtag == "部屋Aの引き出し")
        {
            if(SceneMerge.GetActiveSceneID() == 1)
            {
                bg01.DrawerOpen(false, false);
            }
        }
        else if(bgtag == "川のアップ")
        {
            AudioController.Stop("st04_stream_up");
        }
    }

    public void OnItemUpShow(string uptag)
    {
        GetUpScreen.Show(uptag);
    }

    public void OnNoneGetItem()
    {
        // Random.Range with integer bounds excludes the upper bound, so the suffix is 1 or 2.
        string calltag = PublicMethod.StringBuild("入手不可_", UnityEngine.Random.Range(1, 3));

        manager.TextWindowShow("共通", calltag);
    }

    #region 背景移動イベント
    public IEnumerator IMoveBg(string leveltag, string stagetag)
    {
        yield return IMoveBg(leveltag, stagetag, null, null);
    }

    public IEnumerator IMoveBg(string leveltag, string stagetag, Action fadeevent)
    {
        yield return IMoveBg(leveltag, stagetag, fadeevent, null);
    }

    /// <summary>
    /// Full move sequence; BgMove is the guarded entry, and a caller that starts this directly
    /// skips the ismove check but still clears the flag at the end.
    /// </summary>
    public IEnumerator IMoveBg(string leveltag, string stagetag, Action fadeevent, Action fadefinishevent)
    {
        if (manager.GetTextWindow.IsActive)
        {
            manager.GetTextWindow.OnClose_NoSound();
        }

        // Input stays locked from here until after the fade and one more frame.
        manager.EventLock(true, true);

        // 遷移音再生、音源なければクリップ長は決められた時間
        if (AudioController.IsPlaying("btn_move"))
        {
            // Stopping a still-playing instance first makes repeated moves restart the sound
            // instead of stacking it.
            AudioController.Stop("btn_move");
        }

        AudioObject audioclip = AudioController.Play("btn_move");

        // Example: a 0.8 second clip gives a 0.4 second fade argument; with no audio object the
        // 0.25 fallback gives 0.125.
        float cliplength = audioclip != null ? audioclip.clipLength : 0.25f;

        // 音源の長さの半分(画面が真っ暗になってる分)
        yield return CameraFade.Trans(cliplength / 2f, 0f, movecolor, () =>
        {
            // 背景移動
            BgShow(leveltag, stagetag);

            // 追加のフェード中イベント
            if (fadeevent != null)
            {
                fadeevent();
            }
        });

        // Waits one extra frame before unlocking input.
        yield return null;

        manager.EventLock(false, true);

        // Clearing the flag here lets BgMove accept the next move; the finish callbacks run after
        // it, so they may start another move.
        ismove = false;

        // 追加のフェード終了イベント
        if (fadefinishevent != null)
        {
            fadefinishevent();
        }

        if(OnBgMoveFinish != null)
        {
            OnBgMoveFinish(stagetag);
        }

        // Once the "st8_clear" flag is set, each completed move sets GetBg.IsCollLock.
        if(Session.GetBool("st8_clear"))
        {
            GetBg.IsCollLock = true;
        }
    }
    #endregion

    #region 移動先の情報
    /// <summary>
    /// Returns the tag unchanged, so the toolbar shows the raw stage tag as the location name.
    /// </summary>
    private string GetLocationName(string stagetag)
    {
        return stagetag;
    }
    #endregion

    /// <summary>
    /// Runs inside the fade callback of IMoveBg; manager.BgMove must switch the background before
    /// BgMovedEvent and BGMVolume read GetBg.GetBgTag.
    /// </summary>
    public void BgShow(string leveltag, string stagetag)
    {
        manager.BgMove(leveltag, stagetag);

        GetUI.ToolBar.SetLocation(GetLocationName(stagetag));

        BgMovedEvent(stagetag);

        // 開いてたら閉じる
        if (manager.IsBgUp)
        {
            // Any open close-up is closed and the bottom toolbar hidden, so the new background is
            // not shown with a close-up still over it.
            manager.AllBgUpClose();

            GetUI.ToolBar.IsToolBarActive(ToolBarType.Bottom, false); 
        }

        manager.BgMovedEvent(stagetag);

        BGMVolume();
    }

    /// <summary>
    /// Guards against overlapping moves: while ismove is set, further calls are ignored until
    /// IMoveBg finishes and clears it.
    /// </summary>
    private void BgMove(string leveltag, string bgtag)
    {
        if (ismove)
        {
            return;
        }

        ismove = true;

        CoroutineCommon.Start(IMoveBg(leveltag, bgtag));
    }

    /// <summary>
    /// アイテムを入手したかどうかのセーブを行う(入手共通セリフが決まってる場合空に)
    /// </summary>
    /// <param name="savetag">セーブのタグ</param>
    /// <param name="calltag">呼び出すセリフタグ、セリフが空の場合共通セリフ(入手時)が呼ばれる</param>
    public void GetItemSeif(string savetag, string calltag)
    {
        // Runs only the first time for savetag; the flag is set before the line is shown, so a
        // second call does nothing.
        if (!Session.GetBool(savetag))
        {
            Session.SetBool(savetag, true);

            GetUpScreen.AllClose(false);

            manager.AllBgUpClose();

            string leveltag = string.Empty;

            // A null or empty calltag picks the common level with suffix 1 or 2; otherwise the
            // line is looked up in this stage's level from Init.
            if(string.IsNullOrEmpty(calltag))
            {
                leveltag = "共通";
                calltag = PublicMethod.StringBuild("アイテム入手時_", UnityEngine.Random.Range(1, 3));
            }
            else
            {
                leveltag = st_leveltag;
            }

            manager.TextWindowShow(leveltag, calltag);
        }
    }

    /// <summary>
    /// Stageでの1度だけ起動するセリフ入れる
    /// </summary>
    public void OnceStageSerif(string savetag, string calltag)
    {
        if (!Session.GetBool(savetag))
        {
            Session.SetBool(savetag, true);

            manager.TextWindowShow_Stage(calltag);
        }
    }

    /// <summary>
    /// Coroutine form: when the flag is already set it ends at once without waiting.
    /// </summary>
    public IEnumerator OnceStageSerif_Event(string savetag, string calltag)
    {
        if (!Session.GetBool(savetag))
        {
            Session.SetBool(savetag, true);

            yield return manager.TextWindowEventShow_Stage(calltag);
        }
    }

    public IEnumerator IInputSerif(bool issuccess)
    {
        // Picks the success or failure prefix, then appends a random 1 or 2.
        string calltag = issuccess ? "入力_正解_" : "入力_間違う_";
        calltag = PublicMethod.StringBuild(calltag, UnityEngine.Random.Range(1, 3));

        yield return manager.TextWindowEventShow("共通", calltag);
    }

    public IEnumerator IInputSerif()
    {
        yield return manager.TextWindowEventShow_Common("開いた");
    }

    public void InputFailed()
    {
        manager.TextWindowShow("共通", "入力_失敗");
    }


    /// <summary>
    /// 指定したステージのセリフを出す
    /// </summary>
    /// <param name="calltag">セリフタグ</param>
    public void OnSerif_Stage(string calltag)
    {
        manager.TextWindowShow_Stage(calltag);
    }

    /// <summary>
    /// 指定したステージの一回だけ出すセリフ
    /// </summary>
    /// <param name="calltag">セリフナグ</param>
    public void OnOnceSerif_Stage(string calltag)
    {
        // The key combines scene name and calltag with an "_st" suffix, while OnOnceSerif_Common
        // uses "_com", so the same tag keeps separate once-flags per scene and per kind.
        string key = PublicMethod.StringBuild(SceneMerge.GetActiveSceneName(), "_", calltag, "_st");

        if (!Session.GetBool(key))
        {
            Session.SetBool(key, true);
            manager.TextWindowShow_Stage(calltag);
        }
    }

    /// <summary>
    /// ステージ関係なく出すセリフを表示
    /// </summary>
    public void OnSerif_Common(string calltag)
    {
        manager.TextWindowShow_Common(calltag);
    }

    /// <summary>
    /// ステージ関係なく出すセリフを一回だけ呼ぶ
    /// </summary>
    public void OnOnceSerif_Common(string calltag)
    {
        string key = PublicMethod.StringBuild(SceneMerge.GetActiveSceneName(), "_", calltag, "_com");
        if (!Session.GetBool(key))
        {
            Session.SetBool(key, true);
            manager.TextWindowShow_Common(calltag);
        }
    }

    public void SoundPlay(string audioid)
    {
        AudioController.Play(audioid);
    }

    private void BGMVolume()
    {
        // Volume is 0.6 in "居間", 0.4 in "トンネル" and 1 elsewhere; it reads GetBg, so it is called
        // after the background switch.
        string bgname = GetBg.GetBgTag;
        float value = 1f;

        if(bgname == "居間")
        {
            value = 0.6f;
        }
        else if(bgname == "トンネル")
        {
            value = 0.4f;
        }

        // 一時的な対応
        if(bgm != null)
        {
            bgm.volume = value;
        }
    }

    public void BGMStop()
    {
        AudioController.StopMusic(0.5f);
    }

    public IEnumerator IAudioLengthWait(string audiotag)
    {
        yield return IAudioLengthWait(audiotag, 0.5f);
    }

    /// <summary>
    /// Waits the clip length plus waittime when the sound plays, else waittime alone; a 2 second
    /// clip with the default 0.5 waits 2.5 seconds.
    /// </summary>
    public IEnumerator IAudioLengthWait(string audiotag, float waittime)
    {
        // 何も無ければ適当に0.5秒だけ待つ
        float cliplength = waittime;

        // 音源の再生
        AudioObject audio = AudioController.Play(audiotag);

        if(audio != null)
        {
            cliplength = audio.clipLength + waittime;
        }

        yield return CoroutineCommon.Wait(cliplength);
    }

    /// <summary>
    /// Unknown keys are logged rather than thrown, so a missing registration does not stop the
    /// caller.
    /// </summary>
    public void EventExecute(string key)
    {
        if(Events != null)
        {
            if(Events.ContainsKey(key))
            {
                Events[key]();
            }
            else
            {
                Debug.LogFormat("None Event: {0}", key);
            }
        }
    }

    /// <summary>
    /// セーブデータを削除する
    /// </summary>
    public void Clear()
    {
        Session.AllDelete();
    }

    /// <summary>
    /// Flags go through Session, while SetOnData and SetOffData write 1 or 0 straight to
    /// PlayerPrefs.
    /// </summary>
    public void SetOnFlag(string flagtag)
    {
        Session.SetBool(flagtag, true);
    }

    public void SetOffFlag(string flagtag)
    {
        Session.SetBool(flagtag, false);
    }

    public void SetOnData(string flagtag)
    {
        PlayerPrefs.SetInt(flagtag, 1);
    }

    public void SetOffData(string flagtag)
    {
        PlayerPrefs.SetInt(flagtag, 0);
    }

    /// <summary>
    /// 指定するアイテムを使うと指定するアイテムになるかを判定する
    /// </summary>
    public bool IsItemtoUp(string selectitem, string upobj)
    {
        // True only when both the selected item and the open close-up tag match.
        return GetItem.SelectedItem == selectitem && GetUpScreen.GetUpObjTag == upobj;
    }

    public void ShelfToDrawerSound(bool isshelf)
    {
        string bgmtag = string.Empty;

        if(isshelf)
        {
            bgmtag = "shelf_box_open";
        }
        // ドローワー
        else
        {
            bgmtag = "drawer";
        }

        AudioController.Play(bgmtag);
    }

    /// <summary>
    /// Each move helper passes the same tag as level and stage and goes through BgMove, so it is
    /// ignored while a move is running.
    /// </summary>
    public void OnBg01Move()
    {
        BgMove("部屋A", "部屋A");
    }

    public void OnBg02Move()
    {
        BgMove("部屋B", "部屋B");
    }

    public void OnBg03Move()
    {
        BgMove("家の前", "家の前");
    }

    public void OnBg03_LeftMove()
    {
        BgMove("畑", "畑");
    }

    public void OnBg03_RightMove()
    {
        BgMove("小屋", "小屋");
    }

    public void OnBg04Move()
    {
        BgMove("森", "森");
    }

    public void OnBg05Move()
    {
        BgMove("川", "川");
    }

    public void OnBg06Move()
    {
        BgMove("森小屋", "森小屋");
    }

    public void OnBg07Move()
    {
        BgMove("森小屋の中", "森小屋の中");
    }

    public void OnBg08Move()
    {
        BgMove("村への道", "村への道");
    }

    /// <summary>
    /// ライトのスイッチ
    /// </summary>
    public void OnLightSwitch()
    {
        bg01.light.LightSwitch();
    }

    /// <summary>
    /// おばあさんのセリフ呼び出し(呼び出し前に背景の切り替えが必須)
    /// </summary>
    public void OnGrandma()
    {
        string calltag = "婆さん";

        // Integer Range(1, 4) yields a suffix of 1, 2 or 3.
        calltag = PublicMethod.StringBuild(calltag, UnityEngine.Random.Range(1, 4));

        manager.TextWindowEventShow("共通", calltag);
    }

    [Serializable]
    public class Bg01
    {
        public Grandma grandma;

        [Malee.Reorderable]
        public BgObjEventList drawers;

        public Bg02_Light light;

        public void Init()
        {
            light.Init();
        }

        /// <summary>
        /// Expects at least two drawer entries: index 0 is active when closed and index 1 when
        /// open, so exactly one of them shows.
        /// </summary>
        public void DrawerOpen(bool isopen, bool issound)
        {
            if (issound)
            {
                AudioController.Play("drawer");
            }

            drawers[0].IsActive = !isopen;
            drawers[1].IsActive = isopen;
        }

        public void DrawerOpen(bool isopen)
        {
            DrawerOpen(isopen, true);
        }
    }
}
