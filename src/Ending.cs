/*
 * Plays the ending as one scripted sequence. Start begins the OP_ED music and brings the camera
 * in. It then shows texts ed1 to ed5 with fixed pauses and starts the white fade-in tween.
 * WhitefadeIn and WhitefadeOut are public and not called inside this class; each runs the next
 * step, first showing ed6 and crossfading to the out tween, then enabling the gui object. OnHome
 * and OnSelect share the istap guard and leave through IOnButton.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Ending : MonoBehaviour {

	[SerializeField]
	private UI.UIToolBar toolbar;

	[SerializeField]
	private UI.UITextWindow textwindow;

	[SerializeField]
	private Animator gui;

	[SerializeField]
	private SpriteGroupTweenAlpha whitefade_in;

	[SerializeField]
	private SpriteGroupTweenAlpha whitefade_out;

	/// <summary>
	/// Set by the first accepted Home or Select press and never cleared here, so every later press
	/// is ignored until the scene changes.
	/// </summary>
	bool istap;

	void Awake()
	{
		toolbar.Init ();
		textwindow.Init ();
	}

	IEnumerator Start () {

		AudioController.PlayMusic ("OP_ED");

		// A scene that left through a locked transition still has the camera covered. Clearing the
		// lock and waiting lets that fade finish instead of starting a second 2-second fade.
		if (CameraFade.IsFadeLock) {
			CameraFade.IsFadeLock = false;
			yield return new WaitWhile (() => CameraFade.IsActive);
		} else {
			CameraFade.SetCameraActive (true);
			yield return CameraFade.Start (CameraFade.Mode.Out, 2f);
		}

		yield return CoroutineCommon.Wait (2f);
			
		yield return textwindow.OnGameOutShow ("ed", "ed1");
		yield return CoroutineCommon.Wait (1f);
		yield return textwindow.OnGameOutShow ("ed", "ed2");
		yield return CoroutineCommon.Wait (1f);
		yield return textwindow.OnGameOutShow ("ed", "ed3");
		yield return CoroutineCommon.Wait (1f);
		yield return textwindow.OnGameOutShow ("ed", "ed4");
		yield return CoroutineCommon.Wait (3f);
		yield return textwindow.OnGameOutShow ("ed", "ed5");
		yield return CoroutineCommon.Wait (2f);

		whitefade_in.Play ();


	}


	public void WhitefadeIn()
	{
		StartCoroutine (IWhitefadeIn ());
	}

	IEnumerator IWhitefadeIn()
	{
		yield return CoroutineCommon.Wait (1f);
		yield return textwindow.OnGameOutShow ("ed", "ed6");
		// The music fades over 2 seconds while the last wait and the out tween run.
		AudioController.StopMusic (2f); 
		yield return CoroutineCommon.Wait (1f);


		// Render flags are swapped in this order, out group on before in group off, and only then
		// is the out tween played.
		whitefade_out.IsRender = true;
		whitefade_in.IsRender = false;
		whitefade_out.Play ();
	}

	public void WhitefadeOut()
	{
		StartCoroutine (IWhitefadeOut ());
	}

	IEnumerator IWhitefadeOut()
	{
		yield return CoroutineCommon.Wait (0.5f);
		gui.gameObject.SetActive (true);
	}

	/// <summary>
	/// 評価するボタン
	/// </summary>
	public void OnReview()
	{
		if (SingletonMonoBehaviour<AudioController>.Instance != null)
			AudioController.Play ("item_up");

		// Stores 1 under this key and sets the AdInterstitial exclusion flag before opening the
		// URL read from ActData.
		PlayerPrefs.SetInt ("レビュー", 1);
		AdInterstitial.IsExclusion = true;

		string reviewurl = Act.ActData.GetString ("reviewurl");
		Application.OpenURL (reviewurl);
	}

	/// <summary>
	/// 評価しないボタン
	/// </summary>
	public void OnNotReview()
	{
		OnHome ();
	}

	/// <summary>
	/// ホームボタン
	/// </summary>
	public void OnHome()
	{
		// Ignored while any camera fade is running or a press is already being handled.
		if (CameraFade.IsActive || istap)
			return;

		istap = true;
		StartCoroutine (IOnButton ("Home"));
	}

	/// <summary>
	/// ステージ選択ボタン
	/// </summary>
	public void OnSelect()
	{
		if (CameraFade.IsActive || istap)
			return;
		
		istap = true;
		StartCoroutine(IOnButton ("Select"));
	}

	/// <summary>
	/// 不具合報告ボタン
	/// </summary>
	public void OnMail()
	{
		AudioController.Play ("btn");

		string adress = "support@studio.example";
		// The subject is platform, version and title joined by spaces, plus a report suffix. It is
		// escaped next because it holds spaces and non-ASCII text that a mailto URL cannot carry
		// raw.
		string subject = PublicMethod.StringBuild ("android", " ", "1.0.0", " ", "ケモノの実", "：不具合報告");

		subject = PublicMethod.MyEscapeURL(subject);

		string url = PublicMethod.StringBuild ("mailto:", adress, "?subject=", subject);
		Application.OpenURL (url);
	}

	/// <summary>
	/// ステージ選択・メインに飛ぶ関数
	/// </summary>
	/// <returns>The go select.</returns>
	/// <param name="scenename">Scenename.</param>
	IEnumerator IOnButton(string scenename,IEnumerator ienumerator = null)
	{
		AudioController.StopMusic (0.5f);
		AudioObject audio = AudioController.Play ("btn");
		// Waits for the whole click clip so the sound is heard before the fade; the wait is zero
		// when Play returned null.
		yield return new WaitForSeconds (audio != null ? audio.clipLength : 0f);
		// The lock tells the next scene's Start to wait on this fade rather than begin its own.
		CameraFade.IsFadeLock = true;
		yield return CameraFade.Trans (0.5f, scenename);
	}
}
