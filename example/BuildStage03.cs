using System.Collections.Generic;
using UnityEngine;
using EscapeSystem;

public static partial class Builders
{
	static void BuildStage03()
	{
		Stage03 s = Stage<Stage03>(new[] { "小屋の箱ロック", "小屋の箱" }, new[] { "ツタ", "バケツ", "バケツ(ツタ)", "バケツ(水)" }, new Dictionary<string, int> { { "tutas", 3 }, { "boxs", 2 } });
		GameObject box = Kit.List<GameObject>(s, "bgupobjs").Find(up => up.tag == "小屋の箱ロック");
		Kit.Get<PointLock>(s, "box_lock").transform.SetParent(box.transform);
		// The open box, the dug hole and the planted seed show only once the code makes them.
		Kit.List<BgObjEvent>(s, "boxs")[1].IsActive = false;
		Kit.Get<BgObjEvent>(s, "hole").IsActive = false;
		Kit.Get<BgObjEvent>(s, "seed").IsActive = false;
		// Each animator plays its clip when switched on; the well hides its first child (the rope's bucket) at the end.
		Animator ido = Kit.Get<Animator>(s, "ido_anima");
		Kit.Obj("bucket", ido.transform);
		Clip(ido, "ido", 2f, s, "IdoAnimaFinish", true);
		ido.AddEvent("ido", 1f, Call(s, "IdoWaterSound"));
		ido.enabled = false;
		Animator dirt = Kit.Get<Animator>(s, "dirt_anima");
		Clip(dirt, "dirt", 2f, s, "DirtAnimaFinish", true);
		dirt.enabled = false;
	}
}
