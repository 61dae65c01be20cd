using System.Collections.Generic;
using UnityEngine;
using EscapeSystem;

public static partial class Builders
{
	static void BuildStage06()
	{
		Stage06 s = Stage<Stage06>(new[] { "畑のかかし", "カカシのバッグ", "畑のアリ草", "畑の月の花", "森小屋の中の地図" },
			new[] { "虫眼鏡", "ペンダント1", "ペンダント2", "ペンダント", "鎌", "日記", "リンゴ", "月の花" },
			new Dictionary<string, int> { { "apples", 2 }, { "pendants", 2 }, { "moonflowers", 2 }, { "bg_flowers", 2 }, { "up_flowers", 2 }, { "buttons", 4 }, { "normals", 4 } });
		// The map's four buttons sit in its close-up; the map itself shakes, opens and goes back to wait.
		GameObject map = Kit.List<GameObject>(s, "bgupobjs").Find(up => up.tag == "森小屋の中の地図");
		Kit.Get<CountLock>(s, "map_lock").transform.SetParent(map.transform);
		Animator anima = Kit.Get<Animator>(s, "map_anima");
		Clip(anima, "wait", 1f);
		Clip(anima, "shake", 0.5f, s, "MapShakeAnimaFinish");
		Clip(anima, "open", 1f, s, "OpenMapAnimaFinish");
		// The vine fades out when cut.
		SpriteGroupTweenAlpha tuta = Kit.Get<SpriteGroupTweenAlpha>(s, "river_tuta");
		Kit.Set(tuta, "from", 1f);
		Kit.Set(tuta, "to", 0f);
		Hook(tuta, s, "RiverTutaTweenFinish");
		// Hidden until used: the scarecrow's pendants, the planted flowers, the second apple view and the bloom.
		Kit.List<UpObjEvent>(s, "apples")[1].IsActive = false;
		foreach (string list in new[] { "pendants", "moonflowers" })
		{
			foreach (BgObjEvent obj in Kit.List<BgObjEvent>(s, list)) obj.IsRender = false;
		}
		Kit.List<BgObjEvent>(s, "bg_flowers")[1].IsRender = false;
		Kit.List<BgObjEvent>(s, "up_flowers")[1].IsRender = false;
	}
}
