using System;
using Xunit;

/// <summary>
/// Stage06 played through the start, from the opening to the clear screen.
/// </summary>
public class Stage06Tests
{
	[Fact]
	public void PlaysThroughToTheClear()
	{
		string input = string.Join("\n", new[]
		{
			"", "", "", "", "", "",
			"Stage06 OnGetPendant 0", "Stage06 OnGetPendant 1", "ItemManager/ペンダント1 OnClick", "Stage06 OnPendantCombine",
			"StageBehavior OnBgUpShow 畑のかかし", "ItemManager/ペンダント OnClick", "kakashi Execute",
			"", "", "", "", "", "", "", "", "",
			"Stage06 OnGetDiary", "StageBehavior SetOnFlag st6_diary_open", "UpScreenManager OnClose", "",
			"kakashi Execute", "", "Stage06 OnKakashiBag", "Stage06 OnGetGlass", "",
			"StageBehavior OnBgUpShow 畑のかかし", "kakashi Execute", "", "backbutton OnClick",
			"StageBehavior OnBgUpShow 森小屋の中の地図", "map_lock OnButtonTap 0", "map_lock OnButtonTap 1", "map_lock OnButtonTap 2",
			"map_lock OnButtonTap 3", "map_lock OnButtonTap 1", "map_lock OnButtonTap 0", "", "backbutton OnClick",
			"ItemManager/虫眼鏡 OnClick", "Stage06 OnAntGlow", "", "",
			"ItemManager/月の花 OnClick", "Stage06 OnDirt", "", "", "",
		}) + "\n";
		string output = Play.Run("Stage06", input);
		Play.InOrder(output, "text: st6冒頭3 1", "up: 畑のかかし", "text: st6冒頭6 1", "items: *ペンダント1, ペンダント2",
			"text: 合体ペンダントカカシへ 9", "ペンダント左", "text: 小屋日記帳を開いた後B 1", "text: st6カカシB1 1", "up: カカシのバッグ",
			"text: 虫眼鏡ゲット 1", "text: st6カカシB3 1", "anim: map_anima open", "text: 小屋地図の扉開いた 1",
			"text: 畑ゲッコウアリを発見 1", "text: 畑ムーンフラワーを発見 1", "item up: 月の花", "text: 畑ムーンフラワーを植えた後 1",
			"text: 畑花が咲いた後 1", "text: クリア 1", "clear: Stage06");
		Assert.DoesNotContain("locked: the tap does nothing", output);
	}
}
