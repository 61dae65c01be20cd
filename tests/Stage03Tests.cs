using System;
using System.Linq;
using Xunit;

/// <summary>
/// Stage03 played through the start to its clear.
/// </summary>
public class Stage03Tests
{
	[Fact]
	public void PlaysThroughToTheClear()
	{
		string input = "\n\ngrandma OnClick\n\ngrandma OnClick\n\nbackbutton OnClick\nleftarrow OnClick\n\nkakashi Execute\n\n"
			+ "Stage03 OnGetTuta\nkakashi Execute\n\nUpScreenManager OnClose\nStageBehavior EventExecute 小屋の井戸\n\nStage03 OnBox\n"
			+ string.Concat(new[] { 1, 2, 3, 0, 2, 0, 3, 1 }.Select(p => "box_lock OnPoint " + p + "\n")) + "\n"
			+ "Stage03 OnBox\nStage03 OnGetBucket\nItemManager/ツタ OnClick\nStage03 OnBucketAndTuta\n"
			+ "ItemManager/バケツ(ツタ) OnClick\nStageBehavior EventExecute 小屋の井戸\n\n"
			+ "Stage03 OnGround\nItemManager/種 OnClick\nStage03 OnHole\n\nItemManager/バケツ(水) OnClick\nStage03 OnGround\n\n\n";
		string output = Play.Run("Stage03", input);
		string[] lines = { "text: st3冒頭1 1", "text: st3冒頭2 1", "text: st3老婆1 1",
			"text: st3老婆2 1", "text: st3畑に入る 1", "text: 畑ツタゲット前 1", "items: 種, ツタ", "text: 畑ツタゲット後 1", "text: 小屋の井戸 1",
			"up: 小屋の箱ロック", "sound: lock_open", "text: 開いた 1", "sound: st03_box_open", "up: 小屋の箱 |", "items: 種, ツタ, バケツ",
			"items: 種, バケツ(ツタ)", "anim: ido_anima ido", "text: 井戸水をゲット 1", "items: 種, バケツ(水)", "text: 畑種植え 1",
			"anim: dirt_anima dirt", "text: 井戸水を畑に 1", "text: クリア 1", "clear: Stage03" };
		Assert.StartsWith("scene: Stage03\nmusic: bgm\ntext: st3冒頭1 1\n[bg: 部屋A | up: - | item up: - | items: 種 | locked]", output);
		Play.InOrder(output, lines);
	}
}
