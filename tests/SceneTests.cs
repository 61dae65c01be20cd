using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The title screen, the opening and the ending, played through the start.
/// </summary>
public class SceneTests
{
	[Fact]
	public void HomeFirstVisitButtonsAndGameStart()
	{
		string output = Play.Run("Home", "Home OnOtherEscape\nHome OpenPolicy\nHome OnMail\nHome OnGameStart\n");
		Play.InOrder(output, "scene: Home", "ad: escape banner shown", "anim: bloom_anima bloom", "anim: title show",
			"url: https://goo.gl/rHvuzf", "url: https://studio.example/api/template/escape/privacypolicy.html",
			"url: mailto:support@studio.example?subject=android%201.0.0%20%E3%82%B1", "sound: btn", "scene: OP", "music: OP_ED", "text: op2 1");
	}

	[Fact]
	public void HomeDialogNoFlipsTheCharacterSwitch()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Builders.RegisterAll();
		Engine.Boot("Home");
		Engine.RunUntilIdle();
		GameObject.Find("Home").SendMessage("OnDialogNo");
		Engine.RunUntilIdle();
		Assert.False(UI.CharaSwitch.IsChara);
		Assert.Equal(0, PlayerPrefs.GetInt("ischara", 1));
		Assert.Equal("Stage01", Engine.ActiveScene);
	}

	[Fact]
	public void HomeLaterVisitFromTheEndingTakesThePackagePath()
	{
		string output = Play.Run("ED", string.Concat(Enumerable.Repeat("\n", 6)) + "Ending OnHome\nHome OnGameStart\n");
		Assert.StartsWith("scene: ED", output);
		Play.InOrder(output, "> Ending OnHome", "sound: btn", "scene: Home", "sound: btn_close", "ad: escape banner shown",
			"anim: bloom_anima bloom", "> Home OnGameStart", "sound: btn", "scene: OP");
	}

	[Fact]
	public void OpeningPlaysThroughToStage01()
	{
		string output = Play.Run("OP", string.Concat(Enumerable.Repeat("\n", 30)));
		Play.InOrder(output, "music: OP_ED", "text: op2 5", "text: op3 1", "text: op4 1", "sound: st07_eat", "text: op4_2 5",
			"text: op4_3 5", "anim: blur blur", "text: op4_4 1", "text: op5 1", "text: op6 1", "text: op7 1", "music: stop",
			"scene: Stage01 (not held");
	}

	[Fact]
	public void EndingTextsThenReviewAndHome()
	{
		string input = string.Concat(Enumerable.Repeat("\n", 6)) + "Ending OnReview\nEnding OnSelect\n";
		string output = Play.Run("ED", input, new Dictionary<string, string> { { "ACT_REVIEWURL", "https://store.example/review" } });
		Play.InOrder(output, "music: OP_ED", "text: ed1 1", "text: ed5 1", "text: ed6 1", "music: stop",
			"sound: item_up", "url: https://store.example/review", "sound: btn", "scene: Select (not held");
	}
}
