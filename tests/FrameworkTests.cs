/*
 * Checks the framework's locks, URL escaping, scene numbering, item list, close-up stack and
 * camera fade, each on fresh engine state. Make builds components bare, writing the given private
 * fields by reflection rather than through a scene. The tests drive them by direct calls or, for
 * items, by sending OnClick to the object named after the item. They then assert on the reported
 * keys, saved flags, visible objects and fade state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EscapeSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The studio framework's helpers, managers and locks, on the engine stand-in's simulated clock.
/// </summary>
public class FrameworkTests
{
	public FrameworkTests()
	{
		Engine.Reset();
		// The fade lock is static, and the held-transition test sets it, so it is cleared before
		// every test.
		CameraFade.IsFadeLock = false;
		Session.AllDelete();
	}

	/// <summary>
	/// Fields come as name, value pairs; a name that has no private instance field on T makes
	/// GetField return null and SetValue throw, and a value of the wrong type also throws.
	/// </summary>
	private static T Make<T>(params object[] fields) where T : Component
	{
		T c = new GameObject(typeof(T).Name).AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2)
		{
			typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(c, fields[i + 1]);
		}
		return c;
	}

	/// <summary>
	/// UpScreenManager shows and closes its objects by tag, as the close-up test's tags A, B and C
	/// show.
	/// </summary>
	private static GameObject Tagged(string tag)
	{
		GameObject obj = new GameObject(tag + "_obj");
		obj.tag = tag;
		return obj;
	}

	#region Locks
	[Fact]
	public void Text3DLockDialsWrapAndReportEveryInput()
	{
		Text3DLock lockobj = Make<Text3DLock>("dials", 4);
		List<string> reports = new List<string>();
		lockobj.OnCheck += reports.Add;
		int[] taps = { 3, 1, 4, 5 };
		for (int i = 0; i < taps.Length; i++)
		{
			for (int n = 0; n < taps[i]; n++) lockobj.OnDial(i);
		}
		// Every dial press reports: 3+1+4+5 = 13 reports, the last reading the four dials in
		// order.
		Assert.Equal(13, reports.Count);
		Assert.Equal("3145", reports.Last());
		// Dial 0 goes from 3 through seven more steps to 10, which wraps to 0.
		for (int n = 0; n < 7; n++) lockobj.OnDial(0);
		Assert.Equal("0145", reports.Last());
		// After IsAnswer the lock stops reporting, so the count stays at 20.
		lockobj.IsAnswer = true;
		lockobj.OnDial(1);
		Assert.Equal(20, reports.Count);
	}

	[Fact]
	public void PointLockKeepsTheLastTaps()
	{
		PointLock lockobj = Make<PointLock>("length", 4);
		List<string> reports = new List<string>();
		lockobj.OnCheck += reports.Add;
		// Only the last four taps are kept: after 1,1,2,0 the tap of 3 drops the first 1, giving
		// 1203.
		foreach (int point in new[] { 1, 1, 2, 0, 3, 1 }) lockobj.OnPoint(point);
		Assert.Equal(new[] { "1", "11", "112", "1120", "1203", "2031" }, reports);
		lockobj.IsAnswer = true;
		lockobj.OnPoint(2);
		Assert.Equal(6, reports.Count);
	}

	[Fact]
	public void ColorLockSlotsStepThroughTheColours()
	{
		ColorLock lockobj = Make<ColorLock>("slots", 3, "colors", 5);
		List<int> last = null;
		lockobj.OnCheck += (keys) => last = new List<int>(keys);
		for (int n = 0; n < 4; n++) lockobj.OnSlot(1);
		lockobj.OnSlot(2);
		Assert.True(last.ListEqual(new List<int> { 0, 4, 1 }));
		// Slot 1 was stepped four times to colour 4 of 5; this fifth step wraps it to 0.
		lockobj.OnSlot(1);
		Assert.Equal(new[] { 0, 0, 1 }, last);
		lockobj.IsAnswer = true;
		lockobj.OnSlot(0);
		Assert.Equal(new[] { 0, 0, 1 }, last);
	}

	[Fact]
	public void SpriteLockSlotsStepThroughTheDigits()
	{
		SpriteLock lockobj = Make<SpriteLock>("slots", 4);
		List<int> last = null;
		lockobj.OnCheck += (keys) => last = new List<int>(keys);
		int[] taps = { 4, 9, 3, 7 };
		for (int i = 0; i < taps.Length; i++)
		{
			for (int n = 0; n < taps[i]; n++) lockobj.OnSlot(i);
		}
		Assert.Equal(taps, last);
		// Slot 1 wraps from 9 to 0.
		lockobj.OnSlot(1);
		Assert.Equal(new[] { 4, 0, 3, 7 }, last);
		// ListEqual fails on a list of another length.
		Assert.False(new List<int> { 4, 0, 3 }.ListEqual(last));
	}
	#endregion

	#region MyEscapeURL
	/// <summary>
	/// Letters, digits and -_.~ pass through; every other byte of the UTF-8 text becomes %XX in
	/// upper-case hex, so a space gives %20 and each Japanese character gives three escapes.
	/// </summary>
	[Theory]
	[InlineData("android 1.0.0", "android%201.0.0")]
	[InlineData("Az09-_.~", "Az09-_.~")]
	[InlineData("実：", "%E5%AE%9F%EF%BC%9A")]
	[InlineData("a?b&c=d/+", "a%3Fb%26c%3Dd%2F%2B")]
	[InlineData("", "")]
	public void MyEscapeURLEncodesUtf8(string text, string expected)
	{
		Assert.Equal(expected, PublicMethod.MyEscapeURL(text));
	}
	#endregion

	#region SceneMerge
	/// <summary>
	/// The ID is the number the scene name ends with, leading zeros dropped, so Stage04 gives 4; a
	/// name with no digits gives 0, and the prefix form puts its argument in front.
	/// </summary>
	[Theory]
	[InlineData("Stage04", 4, "stage_4")]
	[InlineData("Stage1", 1, "stage_1")]
	[InlineData("Home", 0, "stage_0")]
	public void SceneMergeReadsTheSceneNumber(string scene, int id, string level)
	{
		SceneManager.LoadScene(scene);
		// LoadScene takes effect at the end of a frame, so one Frame must run before the scene is
		// read.
		Engine.Frame();
		Assert.Equal(id, SceneMerge.GetActiveSceneID());
		Assert.Equal(level, SceneMerge.GetActiveSceneID("stage_"));
		Assert.Equal(scene, SceneMerge.GetActiveSceneName());
	}
	#endregion

	#region ItemManager
	private static void Tap(string name)
	{
		GameObject.Find(name).SendMessage("OnClick");
	}

	[Fact]
	public void ItemTapsSelectAndDeselect()
	{
		ItemManager items = Make<ItemManager>();
		items.ItemGet("save_bucket", "バケツ", true);
		items.ItemGet(new ItemInfo("save_vine", "ツタ"), false);
		// Getting an item already held adds nothing.
		items.ItemGet("save_bucket", "バケツ", false);
		Assert.Equal(new[] { "バケツ", "ツタ" }, items.GetItems);
		// The first argument of ItemGet is saved as a session flag, whatever the third argument
		// is.
		Assert.True(Session.GetBool("save_vine"));
		Assert.Equal("", items.SelectedItem);
		// Tapping selects the item, tapping another moves the selection, and tapping the selected
		// one again clears it.
		Tap("バケツ");
		Assert.Equal("バケツ", items.SelectedItem);
		Tap("ツタ");
		Assert.Equal("ツタ", items.SelectedItem);
		Tap("ツタ");
		Assert.Equal("", items.SelectedItem);
	}

	[Fact]
	public void ItemUseRemovesOrKeepsInFrame()
	{
		ItemManager items = Make<ItemManager>();
		items.ItemGet("a", "ランタン", false);
		items.ItemGet("b", "バケツ", false);
		items.ItemGet("c", "ツタ", false);
		Tap("ランタン");
		// ItemUsedToFrame clears the selection but keeps the item.
		items.ItemUsedToFrame("ランタン");
		Assert.Equal("", items.SelectedItem);
		Assert.Contains("ランタン", items.GetItems);
		Tap("ツタ");
		// Using an item other than the selected one leaves the selection alone; using the selected
		// one clears it, and the name none, which is not held, changes nothing.
		items.ItemUsed("バケツ");
		Assert.Equal("ツタ", items.SelectedItem);
		items.ItemUsed("バケツ", "ツタ", "none");
		Assert.Equal("", items.SelectedItem);
		Assert.Equal(new[] { "ランタン" }, items.GetItems);
		// No active object carries the used item's name any more.
		Assert.Null(GameObject.Find("ツタ"));
	}
	#endregion

	#region UpScreenManager
	[Fact]
	public void UpScreenStacksCloseUps()
	{
		GameObject a = Tagged("A"), b = Tagged("B"), c = Tagged("C");
		UpScreenManager up = Make<UpScreenManager>("upobjs", new List<GameObject> { a, b, c });
		List<string> closed = new List<string>();
		up.OnCloseEvent += closed.Add;
		up.Show("A");
		// Only the top close-up stays active, and an unknown tag changes nothing.
		up.Show(false, "B");
		up.Show("missing");
		Assert.Equal("B", up.GetUpObjTag);
		Assert.False(a.activeSelf);
		up.Show("C");
		// Showing A again brings it to the top; removing A and B then uncovers C and makes it
		// active again.
		up.Show("A");
		Assert.Equal("A", up.GetUpObjTag);
		up.RemoveUpObj("A", "B");
		Assert.Equal("C", up.GetUpObjTag);
		Assert.True(c.activeSelf);
		// The second close, with nothing open, raises no event.
		up.OnClose();
		up.OnClose();
		Assert.Equal(new[] { "C" }, closed);
		Assert.Equal("", up.GetUpObjTag);
		up.Show("A");
		up.Show("B");
		// AllClose(false) hides everything without raising OnCloseEvent.
		up.AllClose(false);
		Assert.Equal("", up.GetUpObjTag);
		Assert.False(a.activeSelf || b.activeSelf);
		Assert.Single(closed);
	}
	#endregion

	#region CameraFade
	[Fact]
	public void HeldTransitionWaitsForTheNextScene()
	{
		// With the lock held, the scene changes but the cover stays up; after release it takes
		// more than one frame to fade.
		CameraFade.IsFadeLock = true;
		CameraFade.Trans(0.5f, "Next");
		Engine.RunUntilIdle();
		Assert.Equal("Next", SceneManager.GetActiveScene().name);
		Assert.True(CameraFade.IsActive);
		CameraFade.IsFadeLock = false;
		Engine.Frame();
		Assert.True(CameraFade.IsActive);
		Engine.RunUntilIdle();
		Assert.False(CameraFade.IsActive);
	}

	[Fact]
	public void UnheldTransitionLeavesTheCoverToTheNextScene()
	{
		// Without the lock, the cover is gone once Next has loaded; a fade-out is then started by
		// hand with SetCameraActive and Start.
		CameraFade.Trans(0.5f, "Next", 1f, Color.black);
		Engine.RunUntilIdle();
		Assert.Equal("Next", SceneManager.GetActiveScene().name);
		Assert.False(CameraFade.IsActive);
		CameraFade.SetCameraActive(true);
		CameraFade.Start(CameraFade.Mode.Out, 0.5f);
		Assert.True(CameraFade.IsActive);
		Engine.RunUntilIdle();
		Assert.False(CameraFade.IsActive);
	}

	[Fact]
	public void TransRunsItsCallbackWhileCoveredWithNobodyWaiting()
	{
		float at = -1f;
		// The callback runs at the end of the first duration, about 1 s of simulated time, with
		// the range allowing a frame either way; the 0.5 s second part still runs before the cover
		// is gone.
		CameraFade.Trans(1f, 0.5f, () => at = Time.time);
		Assert.True(CameraFade.IsActive);
		Engine.RunUntilIdle();
		Assert.InRange(at, 0.95f, 1.1f);
		Assert.False(CameraFade.IsActive);
	}
	#endregion
}
