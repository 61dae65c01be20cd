using System;
using Xunit;

/// <summary>
/// Stage04 played through the start to its clear.
/// </summary>
public class Stage04Tests
{
	[Fact]
	public void PlaysThroughToTheClear()
	{
		string input = string.Join("\n", "", "", "Stage04 OnGetBucket", "Stage04 OnBigTree", "Stage04 OnBigTree", "Stage04 OnBigTree",
			"Stage04 OnGetSeed 0", "Stage04 OnGetSeed 1", "StageBehavior OnBgUpShow 森の石碑", "",
			"ItemManager/実1 OnClick", "Stage04 OnSekibanReal 0", "ItemManager/実2 OnClick", "Stage04 OnSekibanReal 1", "",
			"font_lock OnButtonTap 1", "font_lock OnButtonTap 1", "font_lock OnButtonTap 2",
			"font_lock OnButtonTap 0", "font_lock OnButtonTap 2", "font_lock OnButtonTap 0", "",
			"Stage04 OnBgUpClose", "Stage04 OnBg05Move", "ItemManager/バケツ OnClick", "Stage04 OnRiver", "",
			"ItemManager/バケツ(水) OnClick", "Stage04 OnDirt", "", "") + "\n";
		string output = Play.Run("Stage04", input);
		Play.InOrder(output, "text: st4冒頭1 1", "text: st4冒頭2 1", "items: バケツ |", "anim: bigtree_anima seed",
			"sound: st04_nut_falling", "items: バケツ, 実1, 実2 |", "text: 森石板 1", "text: 森石板のボタン出る 1", "text: 森石板の文字表示 1",
			"sound: st04_stream", "text: 川の水ゲット 1", "items: バケツ(水) |", "anim: dirt_anima water", "text: 畑に川の水 1", "text: クリア 1", "clear: Stage04");
	}
}
