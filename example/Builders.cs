using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using UI;
using UnityEngine;

/// <summary>
/// A builder per scene, standing in for the Unity scenes: each makes only the objects that the
/// scene's code looks up or is handed, named after their field or tag, and wires each tween's and
/// animation's end to the handler whose name says it runs then.
/// </summary>
public static partial class Builders
{
	public static void RegisterAll()
	{
		Engine.RegisterScene("Home", BuildHome);
		Engine.RegisterScene("OP", BuildOpening);
		Engine.RegisterScene("ED", BuildEnding);
		Engine.RegisterScene("Stage02", BuildStage02);
		Engine.RegisterScene("Stage03", BuildStage03);
		Engine.RegisterScene("Stage04", BuildStage04);
		Engine.RegisterScene("Stage05", BuildStage05);
		Engine.RegisterScene("Stage06", BuildStage06);
		Engine.RegisterScene("Stage07", BuildStage07);
	}

	/// <summary>
	/// Calls the handler by name on the object, as an animation event or a tween's finish does.
	/// </summary>
	static Action Call(Component target, string method, object arg = null)
	{
		return () => target.SendMessage(method, arg);
	}

	/// <summary>
	/// A clip of that length on the animator whose end calls the handler (none when null).
	/// </summary>
	static void Clip(Animator anima, string state, float length, Component target = null, string end = null, bool isdefault = false)
	{
		anima.SetState(state, length, isdefault);
		if (end != null) anima.AddEvent(state, length, Call(target, end));
	}

	static void Hook(SpriteGroupTweenAlpha tween, Component target, string end)
	{
		tween.OnFinished += Call(target, end);
	}

	#region Home, Opening, Ending
	static void BuildHome()
	{
		Home home = Kit.Make<Home>("Home");
		Kit.Fill(home, home.transform);
		Animator bloom = Kit.Get<Animator>(home, "bloom_anima");
		Clip(bloom, "bloom", 2f, home, "BloomAnimaFinish", true);
		bloom.enabled = false;
		Clip(Kit.Get<Animator>(home, "title"), "show", 1f);
		Kit.Get<GameObject>(home, "dialog").SetActive(false);
	}

	static void BuildOpening()
	{
		Opening op = Kit.Make<Opening>("Opening");
		Kit.Fill(op, op.transform);
		Animator blur = Kit.Get<Animator>(op, "blur");
		blur.gameObject.AddComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();
		Clip(blur, "blur", 2f, op, "BlurAnimaFinish", true);
		blur.enabled = false;
		Hook(Kit.Get<SpriteGroupTweenAlpha>(op, "bg2"), op, "Bg2TweenFinish");
		Hook(Kit.Get<SpriteGroupTweenAlpha>(op, "whitefade_in"), op, "WhiteFadeInFinish");
		Hook(Kit.Get<SpriteGroupTweenAlpha>(op, "whitefade_out"), op, "WhiteFadeOutFinish");
		Kit.Get<SpriteGroupTweenAlpha>(op, "beastfruit_out").IsRender = false;
		Kit.Get<SpriteGroupTweenAlpha>(op, "whitefade_out").IsRender = false;
		Kit.Get<GameObject>(op, "humanhand").SetActive(false);
		Kit.Get<GameObject>(op, "beasthand").SetActive(false);
	}

	static void BuildEnding()
	{
		Ending ed = Kit.Make<Ending>("Ending");
		Kit.Fill(ed, ed.transform);
		Hook(Kit.Get<SpriteGroupTweenAlpha>(ed, "whitefade_in"), ed, "WhitefadeIn");
		Hook(Kit.Get<SpriteGroupTweenAlpha>(ed, "whitefade_out"), ed, "WhitefadeOut");
		Kit.Get<SpriteGroupTweenAlpha>(ed, "whitefade_out").IsRender = false;
		Kit.Get<Animator>(ed, "gui").gameObject.SetActive(false);
	}
	#endregion

	#region Stages
	/// <summary>
	/// The parts every stage holds: the manager named after the scene with its backgrounds
	/// (tagged, with the bottom bar buttons that each one hides), background close-ups, item
	/// close-ups, item bar, tool bar, text window, clear screen and cameras; the framework's UI
	/// parts (the ningu scroll with its items, the character switch, the location bar); and the
	/// StageBehavior with the grandma, drawers, light and scarecrow. Then the stage's own fields,
	/// lists sized by counts.
	/// </summary>
	static T Stage<T>(string[] bgups, string[] upobjs, IDictionary<string, int> counts) where T : BaseGameManager
	{
		T manager = Kit.Make<T>(typeof(T).Name);
		Transform root = manager.transform;

		BgObjManager bgobj = Kit.Make<BgObjManager>("BgObjManager", root);
		Kit.Set(bgobj, "backgrounds", Moves.Select(m => Kit.Obj(m.bgtag, bgobj.transform, m.bgtag)).ToList());
		Kit.Set(manager, "bgbuttons", Moves.Select(m => new BaseGameManager.ButtonData { bgtag = m.bgtag, backhide = !m.back, lefthide = !m.left, righthide = !m.right }).ToList());
		Kit.Set(manager, "bgobjmanager", bgobj);
		Transform ups = Kit.Obj("BgUps", root).transform;
		Kit.Set(manager, "bgupobjs", bgups.Select(tag => Kit.Obj(tag, ups, tag, false)).ToList());
		UpScreenManager upscreen = Kit.Make<UpScreenManager>("UpScreenManager", root);
		// UINingu.IGetNingu shows the tool's close-up, "<tool>(忍具)", in any stage.
		upobjs = upobjs.Concat(Enum.GetNames(typeof(UINingu.Index)).Select(tool => tool + "(忍具)")).ToArray();
		Kit.Set(upscreen, "upobjs", upobjs.Select(tag => Kit.Obj(tag, upscreen.transform, tag, false)).ToList());
		Kit.Set(manager, "upscreenmanager", upscreen);
		Kit.Set(manager, "itemmanager", Kit.Make<ItemManager>("ItemManager", root));

		UIManager ui = Kit.Make<UIManager>("UIManager", root);
		Kit.Fill(ui, ui.transform);
		Kit.Set(manager, "uimanager", ui);
		foreach (Component part in new Component[] { Kit.Make<UITextWindow>("TextWindow", root), Kit.Make<UIClear>("clearscreen", root), Kit.Make<CameraController>("cameracon", root) })
		{
			Kit.Fill(part, part.transform);
			Kit.Set(manager, part.name == "TextWindow" ? "textwindow" : part.name, part);
		}
		Kit.Get<CameraController>(manager, "cameracon").GetBgCamera.gameObject.AddComponent<Camera>();
		Kit.Set(manager, "fadetime", 1f);
		Kit.Set(manager, "clearanima", true);

		Kit.Fill(Kit.Make<LocationBar>("LocationBar", root), root);
		UICharaSwitchButton chara = Kit.Make<UICharaSwitchButton>("UICharaSwitchButton", root);
		Kit.Fill(chara, chara.transform, new Dictionary<string, int> { { "childs", 2 } });
		// The slider starts on the switch's left and slides to its right.
		TweenPosition slider = Kit.Get<TweenPosition>(chara, "sliderbutton");
		slider.from = slider.transform.localPosition = new Vector3(-20f, 0f, 0f);
		slider.to = new Vector3(20f, 0f, 0f);
		Ningu(root);

		StageBehavior behavior = Kit.Make<StageBehavior>("StageBehavior", root);
		Kit.Fill(behavior, behavior.transform, new Dictionary<string, int> { { "drawers", 2 }, { "bg_faces", 8 }, { "up_faces", 8 } });
		Kit.Set(behavior, "movecolor", Color.black);
		foreach (string faces in new[] { "bg_faces", "up_faces" })
		{
			List<Kakashi.Data> list = Kit.List<Kakashi.Data>(behavior.kakashi, faces);
			for (int i = 0; i < list.Count; i++) list[i].facetype = (Kakashi.Facetype)i;
		}
		Kit.Fill(manager, root, counts);
		return manager;
	}

	/// <summary>
	/// The ningu scroll: a slot for each tool, each slot's drag item handing back to the scroll.
	/// </summary>
	static void Ningu(Transform root)
	{
		UINingu ningu = Kit.Make<UINingu>("UINingu", root);
		UINingu.DragDropNinguList items = new UINingu.DragDropNinguList();
		foreach (UINingu.Index index in Enum.GetValues(typeof(UINingu.Index)))
		{
			DragDropNingu item = Kit.Make<DragDropNingu>(index.ToString(), ningu.transform);
			Kit.Set(item, "manager", ningu);
			Kit.Set(item, "index", (int)index);
			Kit.Set(item, "init_color", Color.white);
			Kit.Fill(item, item.transform);
			Kit.Get<UI2DSprite>(item, "self").gameObject.SetActive(false);
			items.Add(item);
		}
		Kit.Set(ningu, "items", items);
		Kit.Fill(ningu, ningu.transform);
		Animator scroll = Kit.Get<Animator>(ningu, "scroll_anima");
		Clip(scroll, "open", 0.5f, ningu, "OpenFinish");
		Clip(scroll, "close", 0.5f, ningu, "CloseFinish");
		Kit.Get<UIWidget>(ningu, "body").alpha = 1f;
	}

	/// <summary>
	/// Where StageBehavior's arrows and back button go from each background: a button shows only
	/// where it has a move (川's left path is a line of dialogue in stage 4).
	/// </summary>
	static readonly (string bgtag, bool back, bool left, bool right)[] Moves =
	{
		("部屋A", true, false, true),
		("部屋B", false, true, false),
		("家の前", true, true, true),
		("畑", false, false, true),
		("小屋", false, true, false),
		("森", false, false, false),
		("川", false, true, true),
		("森小屋", true, false, false),
		("森小屋の中", true, false, false),
		("村への道", true, false, false),
		("クリア背景", false, false, false),
	};
	#endregion

	public static int JsonCheckRun()
	{
		Engine.Run(JsonCheck.IRequestWWW());
		Engine.RunUntilIdle();
		Console.WriteLine("Data: [{0}]", string.Join(", ", JsonCheck.Data.Select(d => "\"" + d + "\"")));
		Console.WriteLine("IsError: {0}", JsonCheck.IsError);
		return 0;
	}
}
