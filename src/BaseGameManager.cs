using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EscapeSystem;
using UI;

/// <summary>
/// Base of every stage's manager. Its start inits the UI parts under it, runs IInit, reveals the
/// scene and runs IFadeEnd. It keeps the background and its close-ups, the input lock and the text
/// window calls.
/// </summary>
public class BaseGameManager : MonoBehaviour
{
	/// <summary>
	/// Which bottom bar buttons a background hides; a background with no entry hides none.
	/// </summary>
	[Serializable]
	public class ButtonData
	{
		public string bgtag;
		public bool backhide;
		public bool lefthide;
		public bool righthide;
	}

	private const float OpenFadeTime = 1f;

	[SerializeField]
	private BgObjManager bgobjmanager;
	[SerializeField]
	private UpScreenManager upscreenmanager;
	[SerializeField]
	private ItemManager itemmanager;
	[SerializeField]
	private UIManager uimanager;
	[SerializeField]
	private UITextWindow textwindow;
	[SerializeField]
	private UIClear clearscreen;
	[SerializeField]
	private CameraController cameracon;

	/// <summary>
	/// Background close-ups, each a GameObject tagged with its bg tag.
	/// </summary>
	[SerializeField]
	private List<GameObject> bgupobjs = new List<GameObject>();
	[SerializeField]
	private List<ButtonData> bgbuttons = new List<ButtonData>();

	/// <summary>
	/// Fade time of the clear picture; with clearanima the clear fades in.
	/// </summary>
	[SerializeField]
	protected float fadetime;
	[SerializeField]
	protected bool clearanima;

	/// <summary>
	/// "stage_N" of this scene.
	/// </summary>
	protected string st_leveltag;

	/// <summary>
	/// Open close-ups, the last one on top.
	/// </summary>
	private List<GameObject> bgupstack = new List<GameObject>();
	private bool eventlock;
	private bool toolbarlock;

	public event Action<string> OnBgShowEvent;
	public event Action<string> OnBgCloseEvent;

	public BgObjManager GetBgObj { get { return bgobjmanager; } }
	public UpScreenManager GetUpScreen { get { return upscreenmanager; } }
	public ItemManager GetItem { get { return itemmanager; } }
	public UIManager GetUIManager { get { return uimanager; } }
	public UITextWindow GetTextWindow { get { return textwindow; } }
	public CameraController GetCameraCon { get { return cameracon; } }
	protected UIToolBar GetToolBar { get { return uimanager.ToolBar; } }
	protected UIClear GetClear { get { return clearscreen; } }

	public bool IsCleared { get; protected set; }

	/// <summary>
	/// Taps on the scene and the items are blocked.
	/// </summary>
	public bool IsEventLock { get { return eventlock; } }

	/// <summary>
	/// Taps on the tool bar are blocked.
	/// </summary>
	public bool IsToolBarLock { get { return toolbarlock; } }

	public bool IsBgUp { get { return bgupstack.Count > 0; } }

	/// <summary>
	/// Tag of the close-up on top, "" when none.
	/// </summary>
	public string GetBgUpTag { get { return IsBgUp ? bgupstack[bgupstack.Count - 1].tag : string.Empty; } }

	private IEnumerator Start()
	{
		st_leveltag = SceneMerge.GetActiveSceneID("stage_");

		IUIObject[] uis = GetComponentsInChildren<IUIObject>(true);
		for (int i = 0; i < uis.Length; i++)
		{
			uis[i].Init(this);
		}

		yield return IInit();

		if (CameraFade.IsFadeLock)
		{
			CameraFade.IsFadeLock = false;
			yield return new WaitWhile(() => CameraFade.IsActive);
		}
		else
		{
			CameraFade.SetCameraActive(true);
			yield return CameraFade.Start(CameraFade.Mode.Out, OpenFadeTime);
		}

		yield return IFadeEnd();
	}

	/// <summary>
	/// Readies the tool bar, the text window (whose close releases the lock) and the item
	/// close-ups' close event. Subclasses yield it first.
	/// </summary>
	protected virtual IEnumerator IInit()
	{
		GetToolBar.Init(this);
		textwindow.Init();
		textwindow.OnCloseEvent += () => EventLock(false, true);
		upscreenmanager.OnCloseEvent += UpCloseEvent;
		yield break;
	}

	protected virtual IEnumerator IFadeEnd()
	{
		yield break;
	}

	/// <summary>
	/// Refreshes the arrows for the background shown; the subclasses ask their StageBehavior.
	/// </summary>
	protected virtual void MoveButtonSwitch()
	{
	}

	/// <summary>
	/// Called with the tag of an item close-up that the player closed.
	/// </summary>
	protected virtual void UpCloseEvent(string upobjtag)
	{
	}

	/// <summary>
	/// Clears what is left on screen before the clear: the item and background close-ups.
	/// </summary>
	protected IEnumerator IDustClean()
	{
		upscreenmanager.AllClose(false);
		AllBgUpClose();
		yield return null;
	}

	#region Background
	/// <summary>
	/// Shows the background and its name; the arrows follow one frame later, once the stage's
	/// behaviour is ready.
	/// </summary>
	public void BgMove(string leveltag, string bgtag)
	{
		bgobjmanager.ActiveStage(leveltag, bgtag);
		GetToolBar.SetLocation();
		StartCoroutine(IMoveButtonDelay());
	}

	private IEnumerator IMoveButtonDelay()
	{
		yield return null;
		MoveButtonSwitch();
	}

	/// <summary>
	/// After a move: the bottom bar shows again (it is hidden when a move closes close-ups).
	/// </summary>
	public void BgMovedEvent(string bgtag)
	{
		GetToolBar.IsToolBarActive(ToolBarType.Bottom, true);
	}

	/// <summary>
	/// Opens the close-up tagged bgtag over the others (one already open comes to the top).
	/// </summary>
	public void BgUp(string bgtag)
	{
		GameObject obj = bgupobjs.Find((up) => up.tag == bgtag);
		if (obj == null)
		{
			Debug.LogWarning("No background close-up: " + bgtag);
			return;
		}
		bgupstack.Remove(obj);
		bgupstack.Add(obj);
		obj.SetActive(true);
		if (OnBgShowEvent != null)
		{
			OnBgShowEvent(bgtag);
		}
	}

	/// <summary>
	/// Closes the top close-up; the one below shows again.
	/// </summary>
	public void OnBgUpClose()
	{
		if (IsBgUp)
		{
			CloseBgUp(bgupstack[bgupstack.Count - 1]);
		}
	}

	/// <summary>
	/// Drops a close-up wherever it is in the stack, without the close event.
	/// </summary>
	protected void BgUpRemove(string bgtag)
	{
		GameObject obj = bgupstack.Find((up) => up.tag == bgtag);
		if (obj != null)
		{
			bgupstack.Remove(obj);
			obj.SetActive(false);
		}
	}

	public void AllBgUpClose()
	{
		while (IsBgUp)
		{
			OnBgUpClose();
		}
	}

	private void CloseBgUp(GameObject obj)
	{
		bgupstack.Remove(obj);
		obj.SetActive(false);
		if (OnBgCloseEvent != null)
		{
			OnBgCloseEvent(obj.tag);
		}
	}

	public bool IsBackHide(string bgtag)
	{
		ButtonData data = bgbuttons.Find((b) => b.bgtag == bgtag);
		return data != null && data.backhide;
	}

	public bool IsLeftArrowHide(string bgtag)
	{
		ButtonData data = bgbuttons.Find((b) => b.bgtag == bgtag);
		return data != null && data.lefthide;
	}

	public bool IsRightArrowHide(string bgtag)
	{
		ButtonData data = bgbuttons.Find((b) => b.bgtag == bgtag);
		return data != null && data.righthide;
	}
	#endregion

	#region Lock
	/// <summary>
	/// Locks or unlocks taps on the scene and the items, and with withtoolbar the tool bar too.
	/// The text window always takes its tap.
	/// </summary>
	public void EventLock(bool islock, bool withtoolbar)
	{
		eventlock = islock;
		if (withtoolbar)
		{
			toolbarlock = islock;
		}
	}

	/// <summary>
	/// All: the whole input, as EventLock(islock, true); Bottom: the tool bar only.
	/// </summary>
	protected void EventLock(ToolBarType type, bool islock)
	{
		if (type == ToolBarType.All)
		{
			eventlock = islock;
		}
		toolbarlock = islock;
	}
	#endregion

	#region Text
	public void TextWindowShow(string level, string tag)
	{
		textwindow.Show(level, tag);
	}

	public void TextWindowShow_Stage(string tag)
	{
		TextWindowShow(st_leveltag, tag);
	}

	public void TextWindowShow_Common(string tag)
	{
		TextWindowShow("共通", tag);
	}

	/// <summary>
	/// Shows at once; the result ends when the window closes.
	/// </summary>
	public IEnumerator TextWindowEventShow(string level, string tag)
	{
		return textwindow.Show(level, tag);
	}

	public IEnumerator TextWindowEventShow_Stage(string tag)
	{
		return TextWindowEventShow(st_leveltag, tag);
	}

	public IEnumerator TextWindowEventShow_Common(string tag)
	{
		return TextWindowEventShow("共通", tag);
	}
	#endregion
}
