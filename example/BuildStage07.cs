using System.Collections.Generic;
using EscapeSystem;
using UnityEngine;

public static partial class Builders
{
	static void BuildStage07()
	{
		Stage07 stage = Stage<Stage07>(
			new[] { "橋の下", "橋の下(明るい)", "森小屋の中の壁", "森小屋の中の壁(明るい)", "森小屋の中の箱", "畑の土", "畑のかかし" },
			new[] { "ランタン", "木箱の鍵", "スコップ", "魔法の箱", "魔法の箱ロック", "魔法の粉" },
			new Dictionary<string, int> { { "woodboxs", 2 }, { "magicboxs", 2 }, { "bg03_trees", 2 }, { "bg03left_trees", 2 } });

		// The wood box lies in its close-up, the lock and the two boxes in the magic box's close-ups.
		List<GameObject> bgups = Kit.Get<List<GameObject>>(stage, "bgupobjs");
		List<GameObject> upobjs = Kit.Get<List<GameObject>>(stage.GetUpScreen, "upobjs");
		foreach (BgObjEvent box in Kit.List<BgObjEvent>(stage, "woodboxs")) box.transform.SetParent(bgups.Find(o => o.tag == "森小屋の中の箱").transform);
		foreach (UpObjEvent box in Kit.List<UpObjEvent>(stage, "magicboxs")) box.transform.SetParent(upobjs.Find(o => o.tag == "魔法の箱").transform);
		Kit.Get<SpriteLock>(stage, "box_lock").transform.SetParent(upobjs.Find(o => o.tag == "魔法の箱ロック").transform);

		// Index 0 shows at first (closed boxes, young trees), index 1 after the change.
		foreach (string list in new[] { "woodboxs", "bg03_trees", "bg03left_trees" }) Kit.List<BgObjEvent>(stage, list)[1].IsActive = false;
		Kit.List<UpObjEvent>(stage, "magicboxs")[1].IsActive = false;

		// The key turns in the lock (sound mid-clip) and the clip's end opens the box.
		Animator boxkey = Kit.Get<Animator>(stage, "boxkey");
		Clip(boxkey, "open", 1f, stage, "WoodBoxKeyAnimaFinish", true);
		boxkey.AddEvent("open", 0.5f, Call(stage, "OnBoxLockSound"));
		boxkey.gameObject.SetActive(false);

		Hook(Kit.Get<SpriteGroupTweenAlpha>(stage, "bg08_dirts"), stage, "Bg08DirtHoleTweenFinish");
		Hook(Kit.Get<SpriteGroupTweenAlpha>(stage, "whitefade_out"), stage, "WhiteFadeOutFinish");
		Kit.Get<SpriteGroupTweenAlpha>(stage, "whitefade_out").IsRender = false;
		Clip(Kit.Get<Animator>(stage, "dirt_anima"), "event", 2f, stage, "TreeRealDownAnimaFinish");

		Kit.Get<SpriteRenderer>(stage, "tree").enabled = false;
		Kit.Get<SpriteRenderer>(stage, "kakashi_tere").enabled = false;
		Kit.Get<BgObjEvent>(stage, "up_real").IsActive = false;
		Kit.Get<GameObject>(stage, "beasthand").SetActive(false);
		Kit.Get<GameObject>(stage, "humanhand").SetActive(false);
	}
}
