using System;
using Xunit;

/// <summary>
/// Stage05 played through the start to its clear.
/// </summary>
public class Stage05Tests
{
	[Fact]
	public void PlaysThroughToTheClear()
	{
		string input = string.Join("\n", "", "", "Stage05 OnGetLeaf", "ItemManager/葉 OnClick", "Stage05 OnNumberTree", "",
			"Stage05 OnGetBook", "Stage05 OnBook", "botanicalbook OnClose", "Stage05 OnBook", "botanicalbook/input set_text 132", "botanicalbook OnFinish",
			"Stage05 OnGetReal", "", "ItemManager/汚れた実 OnClick", "Stage05 OnRiver", "",
			"box_lock OnSlot 2", "box_lock OnSlot 1", "box_lock OnSlot 1", "box_lock OnSlot 1", "box_lock OnSlot 1", "",
			"Stage05 OnGetFertilizer", "ItemManager/肥料 OnClick", "Stage05 OnDirt", "", "", "", "", "") + "\n";
		string output = Play.Run("Stage05", input);
		Play.InOrder(output, "text: st5冒頭1 1", "text: st5冒頭2 1", "text: 森で葉っぱを木に重ねる 1", "> botanicalbook OnClose\n[bg: 部屋A | up: - | item up: 本 | items: 本 | unlocked]", "item up: 本開く132P |",
			"text: 森の泥の実1 1", "text: 森の泥の実を洗う 1", "items: 本, 綺麗な実 |", "text: 開いた 1", "items: 本, 綺麗な実, 肥料 |",
			"text: 小屋前の肥料を蒔いた後 4", "text: クリア 1", "clear: Stage05");
	}
}
