/*
 * Plays the opening cutscene as a chain of coroutines joined by public handlers that are not
 * called inside this class. Start fades in, shows op2 to op4_2 and hooks callbacks onto given text
 * entries, so tweens and hand objects start partway through the text. It ends by playing the white
 * fade-out tween. WhiteFadeInFinish swaps the hands, WhiteFadeOutFinish runs op4_3 to op5 and
 * plays bg2, and Bg2TweenFinish shows op6 and op7 before IOPFinish moves to Stage01.
 */
using System.Collections;
using EscapeSystem.TextDataAsset;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class Opening : MonoBehaviour {

	[SerializeField]
	private UI.UIToolBar toolbar;

	[SerializeField]
	private UI.UITextWindow textwindow;

	[SerializeField]
	private SpriteGroupTweenAlpha bg2;

	[SerializeField]
	private Animator blur;

	[SerializeField]
	private SpriteGroupTweenAlpha beastfruit_in;

	[SerializeField]
	private SpriteGroupTweenAlpha beastfruit_out;

	[SerializeField]
	private GameObject humanhand;

	[SerializeField]
	private GameObject beasthand;

	[SerializeField]
	private SpriteGroupTweenAlpha whitefade_in;

	[SerializeField]
	private SpriteGroupTweenAlpha whitefade_out;



	#region MonoBehaviour
	void Awake()
	{
		toolbar.Init ();
		textwindow.Init ();
	}
		
	IEnumerator Start () {

		if (CameraFade.IsFadeLock) {
			CameraFade.IsFadeLock = false;
			yield return new WaitWhile (() => CameraFade.IsActive);
		} else {
			CameraFade.SetCameraActive (true);
			yield return CameraFade.Start (CameraFade.Mode.Out, 2f);
		}
		AudioController.PlayMusic ("OP_ED");
		yield return CoroutineCommon.Wait (1f);
		// Entry 4's start action plays the fruit tween when that point of op2 is reached, so op2
		// needs at least five entries. The callback is added before the text is shown.
		TextData textdata = textwindow.GetData.GetTextData ("op","op2");
		textdata.dataobjs [4].start.action += () => { 
			beastfruit_in.Play ();
		};
		yield return textwindow.OnGameOutShow ("op","op2");
		// The tween started inside the text may still be running when the text ends, so this waits
		// for it before swapping to the out tween.
		yield return new WaitWhile (() => beastfruit_in.IsPlaying);
		beastfruit_out.IsRender = true;
		beastfruit_in.IsRender = false;
		beastfruit_out.Play ();
		yield return new WaitWhile (() => beastfruit_out.IsPlaying);
		yield return textwindow.OnGameOutShow ("op","op3");
		yield return CoroutineCommon.Wait (3f);
		yield return textwindow.OnGameOutShow ("op","op4");
		yield return CoroutineCommon.Wait (1f);
		AudioController.Play("st07_eat");
		textdata = textwindow.GetData.GetTextData ("op","op4_2");
		// Entries 1 and 4 of op4_2 show the human hand and start the white fade-in, so op4_2 needs
		// at least five entries.
		textdata.dataobjs [1].start.action += () => { 
			humanhand.SetActive (true);
		};
		textdata.dataobjs [4].start.action += () => { 
			whitefade_in.Play ();
		};
		yield return CoroutineCommon.Wait (3f);
		yield return textwindow.OnGameOutShow ("op","op4_2");
		yield return new WaitWhile (() => whitefade_in.IsPlaying);
		// The out group is rendered for one frame next to the in group before the in group is
		// hidden and the out tween is played.
		whitefade_out.IsRender = true;
		yield return null;
		whitefade_in.IsRender = false;
		whitefade_out.Play ();
	}



	IEnumerator IOPFinish()
	{
		CameraFade.IsFadeLock = true;
		AudioController.StopMusic (1f);
		// The lock is set before the black 1-second transition to Stage01. It is the same flag
		// that Start here and in the other scene classes checks and clears.
		yield return CameraFade.Trans (1f, "Stage01", 1f, Color.black);
	}

	#endregion

	#region White
	public void WhiteFadeInFinish()
	{
		// Replaces the human hand, which the op4_2 callback enabled, with the beast hand.
		humanhand.SetActive (false);
		beasthand.SetActive (true);
	}

	public void WhiteFadeOutFinish()
	{
		StartCoroutine (IWhiteFadeOutFinish ());
	}

	IEnumerator IWhiteFadeOutFinish()
	{
		yield return CoroutineCommon.Wait (2f);
		TextData textdata = textwindow.GetData.GetTextData ("op","op4_3");
		textdata.dataobjs [4].start.action += () => { 
			blur.enabled = true;
		};
		yield return textwindow.OnGameOutShow ("op","op4_3");
		// Uses the overload without a scene name; its callback hides the beast hand.
		yield return CameraFade.Trans (1f,0.5f,Color.black,()=>{
			beasthand.SetActive(false);
		});
		yield return CoroutineCommon.Wait (1f);
		yield return textwindow.OnGameOutShow ("op","op4_4");
		// The blur was started through the animator by the op4_3 callback. The blur effect and the
		// animator are both turned off after op4_4.
		blur.GetComponent<BlurOptimized> ().enabled = false;
		blur.enabled = false;
		yield return CoroutineCommon.Wait (2f);
		yield return textwindow.OnGameOutShow ("op","op5");
		yield return CoroutineCommon.Wait (1f);

		// Ends this step; the sequence goes on when Bg2TweenFinish is invoked.
		bg2.Play ();
	}

	public void BlurAnimaFinish()
	{
	}

	IEnumerator IOPNext2()
	{
		yield return CoroutineCommon.Wait (1f);
		yield return textwindow.OnGameOutShow ("op","op6");
		yield return CoroutineCommon.Wait (2f);
		yield return textwindow.OnGameOutShow ("op","op7");
		yield return CoroutineCommon.Wait (0.5f);
		yield return IOPFinish();
	}

	public void Bg2TweenFinish()
	{
		StartCoroutine (IOPNext2 ());
	}

	#endregion
}
