using System;
using System.Collections.Generic;
using EscapeSystem;
using UI;
using UnityEngine;
using Xunit;

/// <summary>
/// CountLock's modes, the ningu scroll's drag rules and the character switch's saved setting.
/// </summary>
public class ComponentTests
{
	List<string> log = new List<string>();

	public ComponentTests()
	{
		Engine.Reset();
		Session.AllDelete();
		PlayerPrefs.DeleteAll();
	}

	CountLock Lock(int inputtype, int buttontype)
	{
		CountLock c = Kit.Make<CountLock>("lock", null, null, false);
		// Each int is turned into the enum type its field is declared with; as the first test
		// shows, inputtype 0 reports every tap and 1 reports only on OK.
		foreach (var f in new[] { ("inputtype", inputtype), ("buttontype", buttontype) }) Kit.Set(c, f.Item1, Enum.ToObject(Kit.Field(typeof(CountLock), f.Item1).FieldType, f.Item2));
		Kit.Fill(c, c.transform, new Dictionary<string, int> { { "buttons", 3 } });
		c.gameObject.SetActive(true);
		// A check is logged as its keys joined, so taps 0 then 1 log "01".
		c.OnCheck += (keys) => log.Add(string.Join("", keys));
		return c;
	}

	/// <summary>
	/// Boots Stage03 and runs the caller's lookups before the engine is run to idle. It then clicks
	/// through every text window the stage opens, so each test starts with the screen free.
	/// </summary>
	static BaseGameManager Boot(Action before = null)
	{
		Builders.RegisterAll();
		Engine.Boot("Stage03");
		if (before != null) before();
		Engine.RunUntilIdle();
		BaseGameManager manager = GameObject.Find("Stage03").GetComponent<BaseGameManager>();
		while (manager.GetTextWindow.IsActive)
		{
			manager.GetTextWindow.OnClick();
			Engine.RunUntilIdle();
		}
		return manager;
	}

	[Fact]
	public void CountLockChecksEachTapWithoutOkAndOnlyOnOkWithIt()
	{
		CountLock none = Lock(0, 0);
		none.OnButtonTap(2);
		none.OnButtonTap(2);
		none.OnOK();
		CountLock ok = Lock(1, 0);
		ok.OnButtonTap(0);
		ok.OnButtonTap(1);
		// Mode 0 reported 2 and then 22 and ignored OK, while mode 1 has so far held back its taps
		// 0 and 1.
		Assert.Equal(new[] { "2", "22" }, log);
		ok.OnOK();
		// Once IsAnswer is set, further taps on the solved lock report nothing.
		none.IsAnswer = true;
		none.OnButtonTap(1);
		Assert.Equal(new[] { "2", "22", "01" }, log);
	}

	[Fact]
	public void CountLockAnimaButtonsGoOffUntilTheIntervalHasPassed()
	{
		CountLock c = Lock(1, 1);
		List<Collider2D> buttons = Kit.List<Collider2D>(c, "buttons");
		c.OnButtonTap(1);
		// With buttontype 1, the tapped button switches off while button 0 stays on.
		Assert.True(buttons[0].enabled && !buttons[1].enabled);
		c.Clear();
		// Twenty-five frames after Clear, all three buttons are off and gray and OK is off;
		// running to idle brings them back on and white.
		for (int i = 0; i < 25; i++) Engine.Frame();
		Assert.True(buttons.TrueForAll((b) => !b.enabled && b.GetComponent<SpriteRenderer>().color == Color.gray));
		Assert.False(Kit.Get<Collider2D>(c, "okbutton").enabled);
		Engine.RunUntilIdle();
		Assert.True(buttons.TrueForAll((b) => b.enabled && b.GetComponent<SpriteRenderer>().color == Color.white));
		// The tap of 1 made before Clear is gone, so OK reports only 2.
		c.OnButtonTap(2);
		c.OnOK();
		Assert.Equal(new[] { "2" }, log);
		c.Clear();
		// Solved during Clear's wait, the lock leaves its buttons off once the wait is over.
		c.IsAnswer = true;
		Engine.RunUntilIdle();
		Assert.True(buttons.TrueForAll((b) => !b.enabled));
	}

	[Fact]
	public void AGotNinguShowsAndItsDragRaisesEventsOnlyOverANinguCollider()
	{
		BaseGameManager manager = Boot();
		UINingu ningu = GameObject.Find("UINingu").GetComponent<UINingu>();
		DragDropNingu item = GameObject.Find("UINingu/火遁").GetComponent<DragDropNingu>();
		Assert.True(ningu.IsActive && !ningu[2]);
		ningu.StartCoroutine(ningu.IGetNingu(UINingu.Index.火遁, string.Empty));
		Engine.RunUntilIdle();
		Assert.True(ningu[2] && item.IsActive && ningu.IsOpen && !manager.IsEventLock);
		Assert.Equal("火遁(忍具)", manager.GetUpScreen.GetUpObjTag);
		ningu.OnPress += (i) => log.Add("press " + i.Index);
		ningu.OnDragDropMove += (hit, i) => log.Add("move " + hit.name);
		ningu.OnDragDropRelease += (hit, i) => log.Add("release " + hit.name);
		// The item's place on the UI camera maps to the same viewport point of the background camera.
		manager.GetCameraCon.GetBgCamera.transform.position = new Vector3(10, 0, 0);
		// The well sits at the background camera's position plus (3,2) and the rock at plus (5,2),
		// the spots that drags of 3,2 and of 3,2 then 2,0 reach; only the well is made with
		// "ningu", and the log shows the rock raises nothing.
		Kit.Make<Collider2D>("well", null, "ningu").transform.position = new Vector3(13, 2, 0);
		Kit.Make<Collider2D>("rock").transform.position = new Vector3(15, 2, 0);

		item.SendMessage("OnItemClick");
		// The first path ends over the well, so it logs a move and a release. The second passes
		// the well and ends on the rock, so it logs one more move and no release. The third
		// reaches neither. After every drag the item is back in its slot at full size.
		foreach (string path in new[] { "3,2", "3,2 2,0", "2,0 0,0" })
		{
			item.SendMessage("OnDragStart");
			foreach (string delta in path.Split(' ')) item.SendMessage("OnDrag", delta);
			// While being dragged, the item shows at twice its size.
			Assert.Equal(Vector3.one * 2f, item.LocalScale);
			Assert.Equal(path == "3,2", item.IsUse);
			item.SendMessage("OnDragEnd");
			Engine.RunUntilIdle();
			Assert.True(item.IsUse && item.LocalScale == Vector3.one && item.transform.localPosition == Vector3.zero);
		}
		// Once the scroll is locked, a click no longer raises OnPress.
		ningu.IsLock = true;
		item.SendMessage("OnItemClick");
		Assert.Equal(new[] { "press 2", "move well", "release well", "move well" }, log);
	}

	[Fact]
	public void TheSwitchFlipsAndSavesTheSettingThatTheNextRunReads()
	{
		// The two runs share PlayerPrefs, which only the constructor clears, so run 1 reads the
		// value that run 0's switch saved under ischara.
		for (int run = 0; run < 2; run++)
		{
			Engine.Reset();
			UICharaSwitchButton button = null;
			TweenPosition slider = null;
			BaseGameManager manager = Boot(() =>
			{
				button = GameObject.Find("UICharaSwitchButton").GetComponent<UICharaSwitchButton>();
				slider = Kit.Get<TweenPosition>(button, "sliderbutton");
			});
			UI2DSprite child = Kit.List<UI2DSprite>(Kit.Get<NGUIChildColor>(button, "charaswitch"), "childs")[1];
			// Run 0 has no saved value and starts with IsChara true, the slider at -20 and the
			// child white; run 1 starts from the flipped state.
			Assert.Equal(run == 0, CharaSwitch.IsChara);
			// A hidden setting puts the slider at the far end, where the first run's switch left it.
			Assert.Equal(run == 0 ? new Vector3(-20f, 0f, 0f) : new Vector3(20f, 0f, 0f), slider.transform.localPosition);
			Assert.Equal(run == 0 ? Color.white : Color.gray, child.color);

			button.buttonevent += () => log.Add("event");
			// A text window is opened first so the last assert shows it is closed once the switch
			// has run.
			manager.TextWindowShow_Common("不正解");
			button.OnSwitch();
			Engine.RunUntilIdle();
			Assert.Equal(run != 0, CharaSwitch.IsChara);
			Assert.Equal(run != 0 ? 1 : 0, PlayerPrefs.GetInt("ischara", -1));
			Assert.Equal(run != 0 ? new Vector3(-20f, 0f, 0f) : new Vector3(20f, 0f, 0f), slider.transform.localPosition);
			Assert.Equal(run != 0 ? Color.white : Color.gray, child.color);
			Assert.False(manager.GetTextWindow.IsActive);
		}
		// The log field outlives both runs, so each run's switch added one event.
		Assert.Equal(new[] { "event", "event" }, log);
	}
}
