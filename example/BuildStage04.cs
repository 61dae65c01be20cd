using System.Collections.Generic;
using EscapeSystem;
using UnityEngine;

public static partial class Builders
{
	/// <summary>
	/// Stage04: the bucket, the big tree that drops a seed on its third tap, the forest tablet
	/// (two seed slots, three buttons over a count lock, the text that fades in), the river and
	/// the field whose watering ends the stage.
	/// </summary>
	static void BuildStage04()
	{
		Stage04 stage = Stage<Stage04>(new[] { "森の石碑", "川のアップ" }, new[] { "バケツ", "実1", "実2", "バケツ(水)" },
			new Dictionary<string, int> { { "seeds", 2 }, { "buttons", 3 }, { "sprouts", 3 } });
		// The seed in the tree is taken only once the tree has dropped it.
		Kit.Get<Stage04.Item>(stage, "item").seeds[0].IsColl = false;
		Animator tree = Kit.Get<Animator>(stage, "bigtree_anima");
		Clip(tree, "tap", 0.5f, stage, "BigTreeTapFinish");
		Clip(tree, "seed", 1.5f, stage, "BigTreeSeedFinish");
		tree.AddEvent("seed", 0.5f, Call(stage, "BigTreeRealDownSound"));

		// The slots show their seed and the buttons show up only as the tablet is filled.
		Stage04.Sekiban sekiban = Kit.Get<Stage04.Sekiban>(stage, "sekiban");
		// The count lock's buttons sit in the tablet's close-up.
		sekiban.font_lock.transform.SetParent(Kit.List<GameObject>(stage, "bgupobjs").Find(up => up.tag == "森の石碑").transform);
		for (int i = 0; i < sekiban.seeds.Count; i++) sekiban.seeds[i].IsRender = false;
		for (int i = 0; i < sekiban.buttons.Count; i++) sekiban.buttons[i].IsRender = false;
		Hook(sekiban.shape, stage, "SekibanShapeTweenFinish");
		Hook(Kit.Get<SpriteGroupTweenAlpha>(stage, "sekiban_button"), stage, "SekibanButtonTweenFinish");
		Hook(sekiban.font, stage, "SekikbanFontTweenAlpha");

		// Enabling the animator plays the watering; its end calls DirtWaterAnimaFinish.
		Animator dirt = Kit.Get<Animator>(stage, "dirt_anima");
		Clip(dirt, "water", 1.5f, stage, "DirtWaterAnimaFinish", true);
		dirt.enabled = false;
		foreach (SpriteRenderer sprout in Kit.List<SpriteRenderer>(stage, "sprouts")) sprout.enabled = false;
	}
}
