/*
 * Records taps on numbered 2D buttons and hands the list of pressed indexes to the OnCheck
 * handler, either after every tap or only when the OK button is pressed, depending on inputtype.
 * Calling Clear greys out and disables the buttons when buttontype is ANIMA. Update then keeps
 * them disabled and calls Init after interval seconds to restore colours and re-enable them.
 * Setting IsAnswer stops taps from being recorded and stops Init from resetting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Malee;
using StageExtension;

public class CountLock : MonoBehaviour {

	enum ButtonType {
		NONE,
		ANIMA,
	}

	enum InputType {
		NONE,
		OK,
	}

	#region オブジェクト

	/// <summary>
	/// ボタンをおしたときのイベント.
	/// </summary>
	public event Action OnPushButton;
	/// <summary>
	/// 正誤判定のイベント.
	/// </summary>
	public event PushedKeyCheck OnCheck;

	[SerializeField] private InputType inputtype;
	[SerializeField] private ButtonType buttontype;
	/// <summary>
	/// 決定ボタン.
	/// </summary>
	[SerializeField] private Collider2D okbutton = null;
	/// <summary>
	/// 数字ボタン.
	/// </summary>
	[SerializeField] [Reorderable] private Collider2DList buttons = null;
	[SerializeField] [Reorderable] private SpriteRenderList normals = null;
	/// <summary>
	/// ボタンが入力不可の状態の表示間隔.
	/// </summary>
	[SerializeField] private float interval = 1.0f;

	/// <summary>
	/// Awake fills renders and initcolors together, so index i in both refers to the same button;
	/// buttons without a SpriteRenderer are skipped, so these indexes can fall behind the indexes
	/// in buttons.
	/// </summary>
	List<SpriteRenderer> renders = new List<SpriteRenderer>();
	List<Color> initcolors = new List<Color>();
	SpriteRenderer ok_render;
	Color ok_initcolor;

	float starttime;
	#endregion

	#region プロパティ

	/// <summary>
	/// 正解のオブジェクト.
	/// </summary>
	public bool IsAnswer { get; set; }
	/// <summary>
	/// 正解したかどうか.
	/// </summary>
	public bool IsClear { get; private set; }
	#endregion

	/// <summary>
	/// おされたボタンを格納するリスト.
	/// </summary>
	private List<int> pushkeys = new List<int>();

	private void Awake() {
		starttime = 0.0f;
		for (int i = 0; i < buttons.Count; ++i) {
			SpriteRenderer sr = buttons[i].GetComponent<SpriteRenderer>();
			if (sr != null) {
				renders.Add(sr);
				initcolors.Add(sr.color);
			}
		}
		if (inputtype == InputType.OK && okbutton != null) {
			ok_render = okbutton.GetComponent<SpriteRenderer>();
			// Captured only in OK mode; otherwise ok_render stays null and Init and Clear leave
			// the OK button's colour alone.
			ok_initcolor = ok_render.color;
		}
	}

	public void Init() {
		if (IsAnswer) return;

		pushkeys.Clear();
		if (buttontype == ButtonType.ANIMA) {
			starttime = 0.0f;
			IsClear = false;
			for (int i = 0; i < renders.Count && i < initcolors.Count; ++i) {
				renders[i].color = initcolors[i];
			}
			for (int i = 0; i < buttons.Count; ++i) {
				buttons[i].enabled = true;
			}
			if (ok_render != null) {
				ok_render.color = ok_initcolor;
			}
			if (okbutton != null) {
				okbutton.enabled = true;
			}
		}
	}

	/// <summary>
	/// 正解した時の、演出.
	/// </summary>
	public void Clear() {
		pushkeys.Clear();
		if (buttontype == ButtonType.ANIMA) {
			starttime = Time.timeSinceLevelLoad;
			IsClear = true;
			for (int i = 0; i < renders.Count; ++i) {
				renders[i].color = Color.gray;
			}
			for (int i = 0; i < buttons.Count; ++i) {
				buttons[i].enabled = false;
			}
			if (ok_render != null) {
				ok_render.color = Color.gray;
			}
			if (okbutton != null) {
				okbutton.enabled = false;
			}
		}
	}
	public void OnButtonTap(int index) {
		if (IsAnswer || IsClear) return;
		if (buttontype == ButtonType.ANIMA) {
			// In ANIMA mode each number button can be tapped once per round until Init re-enables
			// it.
			buttons[index].enabled = false;
		}

		pushkeys.Add(index);
		if (OnPushButton != null) {
			OnPushButton();
		}
		// In NONE mode the whole key list so far is checked after every tap; taps on 2 then 5 send
		// [2, 5].
		if (OnCheck != null && inputtype == InputType.NONE) {
			OnCheck(pushkeys);
		}
	}
	/// <summary>
	/// Raises OnPushButton in every mode, but sends the collected keys only in OK mode.
	/// </summary>
	public void OnOK() {
		if (OnPushButton != null) {
			OnPushButton();
		}
		if (OnCheck != null && inputtype == InputType.OK) {
			OnCheck(pushkeys);
		}
	}

	private void Update() {
		if (IsClear && !IsAnswer) {
			// starttime was set by Clear, so this counts seconds since the clear; with interval
			// 1.0, Init runs on the first frame at least one second later.
			float time = Time.timeSinceLevelLoad - starttime;
			for (int i = 0; i < buttons.Count; ++i) {
				buttons[i].enabled = false;
			}

			if (time >= interval) {
				Init();
			}
		}
	}
}
