using System;
using System.Linq;
using Xunit;

/// <summary>
/// Stage 7 played through the start, from the intro to the ending scene.
/// </summary>
public class Stage07Tests
{
	static string Slot(int slot, int taps)
	{
		return string.Concat(Enumerable.Repeat("box_lock OnSlot " + slot + "\n", taps));
	}

	[Fact]
	public void PlaysThroughToTheEnding()
	{
		string input = "\n\ngrandma OnClick\n\nkakashi Execute\n\n"
			+ "Stage07 OnGetLantern\nUpScreenManager OnClose\nStage07 OnBridgeBottom\nItemManager/ランタン OnClick\nStage07 OnBridgeBottom_Lantern\nbackbutton OnClick\n"
			+ "Stage07 OnGetKey\nStageBehavior OnBgUpShow 森小屋の中の箱\nStage07 OnWoodBox\n\nItemManager/木箱の鍵 OnClick\nStage07 OnWoodBox\n\n"
			+ "Stage07 OnGetScop\nStage07 OnBg08_Dirt\n\nItemManager/スコップ OnClick\nStage07 OnBg08_Dirt\nStage07 OnBg08_Dirt\n"
			+ "StageBehavior OnItemUpShow 魔法の箱ロック\n" + Slot(0, 4) + Slot(1, 9) + Slot(2, 3) + Slot(3, 7) + "\n"
			+ "Stage07 OnGetPowder\nkakashi Execute\n\nItemManager/魔法の粉 OnClick\nStage07 OnBg03_Dirt\n" + new string('\n', 18);
		string output = Play.Run("Stage07", input);
		string[] lines =
		{
			"scene: Stage07", "text: st7冒頭1 1", "items: ペンダント左 |", "text: st7冒頭2 1", "text: st7老婆1 1", "text: st7カカシ1 1",
			"items: ペンダント左, ランタン |", "up: 橋の下(明るい)", "text: 鍵 1", "anim: boxkey open", "sound: lock_open", "text: 開いた 1",
			"sound: st05_woodbox_open", "text: 掘る前の土 1", "sound: st02_shovel", "item up: 魔法の箱 |", "text: 開いた 1",
			"items: ペンダント左, ランタン, 魔法の粉 |", "text: st7カカシ4 1", "sound: st07_witch_powder", "text: 畑粉をかけた後1 1",
			"text: 畑粉をかけた後2 1", "anim: dirt_anima event", "text: 畑実が落ちた後 1", "text: st7カカシ5 8", "sound: st07_eat",
			"text: 人間に戻る1 1", "text: 人間に戻る2 1", "text: st7老婆3 1", "bg: 部屋A", "text: st7カカシ6 3", "text: 村への道に入る 1",
			"bg: クリア背景", "scene: ED",
		};
		Play.InOrder(output, lines);
	}
}
