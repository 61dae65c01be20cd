using System;
using System.IO;
using System.Text.RegularExpressions;
using EscapeSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// StageBehavior in the example's stage scenes: where the arrows and the back button go, which
/// buttons show, the move's lock, and the one-off lines' keys.
/// </summary>
public class StageBehaviorTests
{
	BaseGameManager manager;
	StageBehavior sb;
	StringWriter output = new StringWriter();

	public StageBehaviorTests()
	{
		Engine.Reset();
		Session.AllDelete();
		PlayerPrefs.DeleteAll();
		Console.SetOut(output);
	}

	void Boot(string scene)
	{
		Builders.RegisterAll();
		Engine.Boot(scene);
		Engine.RunUntilIdle();
		manager = GameObject.Find(scene).GetComponent<BaseGameManager>();
		sb = manager.GetComponentInChildren<StageBehavior>();
		CloseTexts();
	}

	void CloseTexts()
	{
		while (manager.GetTextWindow.IsActive) Tap("TextWindow", "OnClick");
	}

	static void Tap(string obj, string method, object arg = null)
	{
		GameObject.Find(obj).SendMessage(method, arg);
		Engine.RunUntilIdle();
	}

	string Buttons { get { return (sb.back.IsShow ? "B" : "-") + (sb.leftarrow.IsShow ? "L" : "-") + (sb.rightarrow.IsShow ? "R" : "-"); } }

	int Count(string line) { return Regex.Matches(output.ToString(), "^" + line + "$", RegexOptions.Multiline).Count; }

	[Fact]
	public void ArrowsAndBackGoWhereTheirMovesSayAndOnlyButtonsWithAMoveShow()
	{
		Boot("Stage03");
		Assert.Equal("B-R", Buttons);
		string[] steps = { "rightarrow 部屋B -L-", "leftarrow 部屋A B-R", "backbutton 家の前 BLR", "rightarrow 小屋 -L-",
			"leftarrow 家の前 BLR", "leftarrow 畑 --R", "rightarrow 家の前 BLR", "backbutton 森 ---", "OnBg05Move 川 -LR",
			"rightarrow 森 ---", "OnBg05Move 川 -LR", "leftarrow 森小屋 B--", "OnBg07Move 森小屋の中 B--",
			"backbutton 森小屋 B--", "OnBg08Move 村への道 B--", "backbutton 森小屋 B--", "backbutton 川 -LR" };
		foreach (string step in steps)
		{
			string[] s = step.Split(' ');
			if (s[0].StartsWith("On")) Tap("StageBehavior", s[0]);
			else Tap(s[0], "OnClick");
			CloseTexts();
			Assert.Equal(s[1], manager.GetBgObj.GetBgTag);
			Assert.Equal(s[1], Kit.Get<UILabel>(manager.GetUIManager.ToolBar, "location").text);
			Assert.Equal(s[2], Buttons);
			Assert.False(manager.IsEventLock || manager.IsToolBarLock);
			if (s[2] == "---")
			{
				foreach (string button in new[] { "backbutton", "leftarrow", "rightarrow" }) Tap(button, "OnClick");
				Assert.Equal(s[1], manager.GetBgObj.GetBgTag);
			}
		}
		Assert.Equal(steps.Length, Count("sound: btn_move"));
		Assert.Equal(3, Count("sound: st04_stream"));
	}

	[Fact]
	public void AMoveLocksInputDropsTapsClosesTheWindowAndTheCloseUps()
	{
		Boot("Stage04");
		sb.OnSerif_Common("不正解");
		GameObject.Find("rightarrow").SendMessage("OnClick");
		Assert.False(manager.GetTextWindow.IsActive);
		Assert.True(manager.IsEventLock && manager.IsToolBarLock);
		GameObject.Find("backbutton").SendMessage("OnClick");
		sb.OnBg03Move();
		Engine.RunUntilIdle();
		Assert.Equal("部屋B", manager.GetBgObj.GetBgTag);
		Assert.False(manager.IsEventLock || manager.IsToolBarLock);
		Assert.Equal(1, Count("sound: btn_move"));

		sb.OnBg05Move();
		Engine.RunUntilIdle();
		Tap("StageBehavior", "OnBgUpShow", "川のアップ");
		Assert.Equal("B--", Buttons);
		Tap("backbutton", "OnClick");
		Assert.Equal("川", manager.GetBgObj.GetBgTag);
		Assert.False(manager.IsBgUp);
		sb.OnBgUpShow("川のアップ", false);
		Assert.Equal(1, Count("sound: up"));
		Assert.Equal(2, Count("sound: st04_stream_up"));

		Session.SetBool("st8_clear", true);
		Collider2D door = Kit.Make<Collider2D>("door", Kit.List<GameObject>(manager.GetBgObj, "backgrounds")[0].transform);
		sb.OnBg04Move();
		Engine.RunUntilIdle();
		Assert.Equal("森", manager.GetBgObj.GetBgTag);
		Assert.False(manager.IsBgUp);
		Assert.Equal("---", Buttons);
		Assert.False(door.enabled);
	}

	[Fact]
	public void OneOffLinesShowOncePerKeyAndTheirKeysStayApart()
	{
		Boot("Stage03");
		for (int i = 0; i < 2; i++)
		{
			sb.OnOnceSerif_Stage("st3老婆2");
			sb.OnOnceSerif_Common("何も起きない");
			sb.OnceStageSerif("once", "st3老婆1");
			sb.StartCoroutine(sb.OnceStageSerif_Event("once_event", "畑種植え"));
			manager.GetUpScreen.Show("ツタ");
			sb.GetItemSeif("item", string.Empty);
			Assert.Equal(i == 0 ? "" : "ツタ", manager.GetUpScreen.GetUpObjTag);
			sb.GetItemSeif("item2", "井戸水をゲット");
			CloseTexts();
		}
		foreach (string line in new[] { "st3老婆2 1", "何も起きない 1", "st3老婆1 1", "畑種植え 1", "井戸水をゲット 1" }) Assert.Equal(1, Count("text: " + line));
		Assert.Equal(1, Count("text: アイテム入手時_[12] 1"));
		Assert.True(Session.GetBool("Stage03_st3老婆2_st") && Session.GetBool("Stage03_何も起きない_com"));
		Assert.False(Session.GetBool("Stage03_st3老婆2_com") || Session.GetBool("Stage03_何も起きない_st"));

		Boot("Stage02");
		sb.OnOnceSerif_Common("何も起きない");
		Assert.Equal(2, Count("text: 何も起きない 1"));
	}

	[Fact]
	public void EventsFlagsAndSavesGoWhereTheySay()
	{
		Boot("Stage03");
		StringWriter errors = new StringWriter();
		Console.SetError(errors);
		sb.EventExecute("none");
		Assert.Contains("None Event: none", errors.ToString());
		sb.SetOnFlag("f");
		sb.SetOnData("d");
		Assert.True(Session.GetBool("f") && PlayerPrefs.GetInt("d") == 1 && !Session.GetBool("d"));
		sb.SetOffData("d");
		sb.Clear();
		Assert.False(Session.GetBool("f") || Session.GetBool("st01_item_tane4"));
		Assert.Equal(0, PlayerPrefs.GetInt("d", 5));
		sb.bg01.DrawerOpen(true);
		Assert.True(!sb.bg01.drawers[0].IsActive && sb.bg01.drawers[1].IsActive);
		Assert.Equal(1, Count("sound: drawer"));
	}
}
