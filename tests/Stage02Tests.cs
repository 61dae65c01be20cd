using System;
using System.Linq;
using Xunit;

/// <summary>
/// Stage02 played through the start to its clear.
/// </summary>
public class Stage02Tests
{
	static string Taps(int n)
	{
		return string.Concat(Enumerable.Repeat("\n", n));
	}

	[Fact]
	public void PlaysThroughToTheClear()
	{
		string input = Taps(2) + "backbutton OnClick\nleftarrow OnClick\n\n"
			+ string.Concat(Enumerable.Range(0, 5).Select(i => "Stage02 OnGlow " + i + "\n")) + "\n"
			+ "Stage02 OnGetMouse\nUpScreenManager OnClose\nItemManager/かかしの口 OnClick\nkakashi Execute\n" + Taps(14)
			+ "Stage02 OnAntGlow memo\nStage02 OnGetMemo\nUpScreenManager OnClose\nStageBehavior EventExecute 小屋の物置\n"
			+ string.Concat(new[] { 0, 0, 0, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3 }.Select(d => "shelf_lock OnDial " + d + "\n")) + "\n"
			+ "Stage02 OnGetKuwa\nItemManager/クワ OnClick\nStage02 OnGround\n\n";
		string output = Play.Run("Stage02", input);
		string[] lines = { "text: st2冒頭1 1", "text: st2冒頭2 1", "| unlocked]", "text: 初めて畑に入る 1", "text: 畑全部草むしる 1",
			"items: 種, かかしの口", "text: カカシ口はめた後 6", "text: カカシ口はめた後2 7", "text: st2カカシ1A 1", "items: 種, メモ |",
			"up: 小屋の物置ロック", "sound: lock_open", "text: 開いた 1", "up: 小屋の物置 |", "items: 種, メモ, クワ",
			"sound: st02_shovel", "text: クリア 1", "clear: Stage02" };
		Assert.StartsWith("scene: Stage02\nmusic: bgm\ntext: st2冒頭1 1\n[bg: 部屋A | up: - | item up: - | items: 種 | locked]", output);
		Play.InOrder(output, lines);
	}
}
