using System.Collections.Generic;
using EscapeSystem;
using UnityEngine;

public static partial class Builders
{
	/// <summary>
	/// Stage05: the leaf and the number tree, the plant book with its page-code popup, the muddy
	/// fruit washed at the river, the colour-locked box holding the fertilizer, and the field
	/// whose sprouts end the stage.
	/// </summary>
	static void BuildStage05()
	{
		Stage05 stage = Stage<Stage05>(new[] { "小屋の箱", "畑のかかし" }, new[] { "葉", "本", "本開く132P", "本開く", "汚れた実", "綺麗な実", "肥料" },
			new Dictionary<string, int> { { "boxs", 2 }, { "bg_sprouts", 2 }, { "up_sprouts", 2 } });
		Kit.Get<BgObjEvent>(stage, "up_leaf").IsRender = false;
		// Entry 0 is the closed box, entry 1 the open one; entry 1 of the sprouts shows after the
		// fertilizer.
		Kit.List<BgObjEvent>(stage, "boxs")[1].IsActive = false;
		Kit.List<SpriteRenderer>(stage, "bg_sprouts")[1].enabled = false;
		Kit.List<SpriteRenderer>(stage, "up_sprouts")[1].enabled = false;
		Hook(Kit.Get<SpriteGroupTweenAlpha>(stage, "real_dirt"), stage, "RealDirtWashFinish");
		// Enabling the animator plays the watering; its end calls DirtWaterAnimaFinish.
		Animator water = Kit.Get<Animator>(stage, "dirt_water");
		Clip(water, "water", 1.5f, stage, "DirtWaterAnimaFinish", true);
		water.enabled = false;

		// The popup is a canvas over the stage with the page field under it, hidden at first.
		BotanicalBook book = Kit.Get<BotanicalBook>(stage, "botanicalbook");
		Object.Destroy(Kit.Get<Canvas>(book, "body").gameObject);
		Kit.Set(book, "body", book.gameObject.AddComponent<Canvas>());
		book.IsActive = false;
	}
}
