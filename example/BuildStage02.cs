/*
 * Builds stage two in code: Stage makes Stage02 from close-up tags, item names and a count of five
 * glows. The glow, memo and ground tweens are tied by method name to the stage's finish handlers,
 * and the scarecrow and locked shelf get their opening state.
 */
using System.Collections.Generic;
using UnityEngine;
using TweenExtension;

public static partial class Builders
{
	static void BuildStage02()
	{
		Stage02 s = Stage<Stage02>(new[] { "畑のかかし", "小屋の物置ロック", "小屋の物置" }, new[] { "かかしの口", "メモ", "クワ" }, new Dictionary<string, int> { { "glows", 5 } });
		List<TweenObject> glows = Kit.List<TweenObject>(s, "glows");
		// Each glow passes its own index i to GlowTweenFinish.
		for (int i = 0; i < glows.Count; i++) glows[i].OnFinished += Call(s, "GlowTweenFinish", i);
		Kit.Get<Stage02.Item>(s, "item").memo.OnFinished += Call(s, "MemoTweenFinish");
		Hook(Kit.Get<SpriteGroupTweenAlpha>(s, "ground"), s, "GroundTweenFinish");
		// The scarecrow has no mouth until it is fitted; the dials sit in the locked shelf's close-up.
		Kit.Get<SpriteRenderer>(s, "bg_kakashi_mouse").enabled = false;
		s.GetComponentInChildren<StageBehavior>().kakashi.IsNose = false;
		GameObject shelf = Kit.List<GameObject>(s, "bgupobjs").Find(up => up.tag == "小屋の物置ロック");
		Kit.Get<Text3DLock>(s, "shelf_lock").transform.SetParent(shelf.transform);
		Kit.Get<EscapeSystem.BgObjEvent>(s, "lockobj").transform.SetParent(shelf.transform);
	}
}
