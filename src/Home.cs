/*
 * Runs the home screen. Awake marks the home transition on the BlackBord, and Start brings the
 * camera in and sets up ads. The BlackBord flag transit_severcheck separates the first visit,
 * which fades in on its own and then sets the flag, from later visits, which arrive under a locked
 * fade and may first load and show an ActPackage. Guarded buttons check istap, and all scene
 * changes go through IOnButton, which locks the fade before CameraFade.Trans.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class Home : MonoBehaviour {

	[SerializeField]
	private ActPackage actpackage;

	[SerializeField]
	private AdEscapeBanner escape;

	[SerializeField]
	private GameObject dialog;

	[SerializeField]
	private Animator title;


	[SerializeField]
	private Animator bloom_anima;

	[SerializeField]
	private BloomOptimized bloom;

	/// <summary>
	/// Not cleared in this class. OnGameStart, OnStageSelect, OnContinue, OnMail and OpenPolicy
	/// return early while it is true.
	/// </summary>
	bool istap;
	bool isotherescape = false;

	
	private void Awake()
	{
		BlackBord.SetBool ("transit_home", true);
	}

	// Use this for initialization
	IEnumerator Start(){
		if(!BlackBord.GetBool("transit_severcheck")){
			CameraFade.SetCameraActive (true);
		}

		GameInit ();

		escape.Init ();

		if (AdInterstitial.Instance != null) {
			AdInterstitial.Instance.Init ();
		}

		if (BlackBord.GetBool ("transit_severcheck")){
			if (AdUtility.IsAd) {

				bool ispackage = false;
				actpackage.OnHide += OnActPackageClose;
				// The flag is set on any load result, success or not, so the wait below ends as
				// soon as OnLoaded is raised.
				actpackage.OnLoaded += ((success,message) => ispackage = true);
				if (actpackage.EnableDisplay ())
				{
					actpackage.Load ();
					yield return new WaitWhile (() => !ispackage);
				}
				// The fade left locked by the previous scene is released only after the package is
				// loaded, so the screen stays covered while loading.
				CameraFade.IsFadeLock = false;
				yield return new WaitWhile (() => CameraFade.IsActive);
				actpackage.Show ();
			} else {
				
				CameraFade.IsFadeLock = false;
				yield return new WaitWhile (() => CameraFade.IsActive);

				AdShow ();
			}
		}else{
			yield return CameraFade.Start (CameraFade.Mode.Out, 0.5f);
			// Set after the first fade so later returns to Home take the other branch.
			BlackBord.SetBool ("transit_severcheck", true);

			AdShow ();
		}


	}

	void AdShow()
	{
		// At both call sites the flag is already true, so only AdUtility.IsAd decides whether the
		// banner appears.
		if (AdUtility.IsAd && BlackBord.GetBool ("transit_severcheck"))
			escape.Show ();
		bloom_anima.enabled = true;
	}

	/// <summary>
	/// Attached to OnHide, so on the package path the banner and bloom animation start only after
	/// the package closes, taking the place of AdShow.
	/// </summary>
	void OnActPackageClose() {
		AudioController.Play ("btn_close");
		escape.Show ();
		bloom_anima.enabled = true;
	}


	/// <summary>
	/// ゲーム開始ボタン
	/// </summary>
	public void OnGameStart()
	{
		if (CameraFade.IsActive || istap)
			return;

		istap = true;
		StartCoroutine (IOnButton ("OP",true));
	}


	public void OnDialogYes()
	{
		if (dialog != null)
			dialog.SetActive (false);
		istap = true;
		StartCoroutine (IOnButton ("Stage01",true));
	}

	public void OnDialogNo()
	{
		if (dialog != null)
			dialog.SetActive (false);
		istap = true;
		// The same transition as OnDialogYes, preceded by UI.CharaSwitch.Change.
		UI.CharaSwitch.Change ();
		StartCoroutine (IOnButton ("Stage01",true));
	}



	/// <summary>
	/// ステージ選択ボタン
	/// </summary>
	public void OnStageSelect()
	{
		if (CameraFade.IsActive || istap)
			return;

		istap = true;
		StartCoroutine (IOnButton ("Select", false));
	}
	
	public void OnOtherEscape()
	{
		isotherescape = true;
		string url = "https://goo.gl/rHvuzf";
		Application.OpenURL (url);
	}

	/// <summary>
	/// ボタン遷移
	/// </summary>
	/// <param name="scenename">Scenename.</param>
	/// <param name="isstart">If set to <c>true</c> isstart.</param>
	IEnumerator IOnButton(string scenename,bool isstart = false)
	{
		// The banner is hidden only when an AdManager exists and ads are on. The click sound is
		// not awaited before the 0.5-second transition.
		if (AdManager.Instance != null && AdUtility.IsAd) {
			escape.Hide ();
		}
		AudioController.Play ("btn");
		CameraFade.IsFadeLock = true;
		yield return CameraFade.Trans (0.5f, scenename);
	}



	/// <summary>
	/// 不具合報告ボタン
	/// </summary>
	public void OnMail()
	{
		if (CameraFade.IsActive || istap)
			return;

		AudioController.Play ("btn");

		string adress = "support@studio.example";
		string subject = PublicMethod.StringBuild ("android", " ", "1.0.0", " ", "ケモノの実", "：不具合報告");

		subject = PublicMethod.MyEscapeURL(subject);

		string url = PublicMethod.StringBuild ("mailto:", adress, "?subject=", subject);
		Application.OpenURL (url);
	}

	/// <summary>
	/// コンティニューボタン
	/// </summary>
	public void OnContinue()
	{
		if (CameraFade.IsActive || istap)
			return;

		istap = true;
		StartCoroutine (IOnButton ("Stage01"));
	}

	/// <summary>
	/// Opens the policy.
	/// </summary>
	public void OpenPolicy()
	{
		if (CameraFade.IsActive || istap)
			return;
	
		AudioController.Play("btn");
		Application.OpenURL("https://studio.example/api/template/escape/privacypolicy.html");
	}

	/// <summary>
	/// ホームのゲーム初期化
	/// </summary>
	void GameInit()
	{
	}

	public void BloomAnimaFinish()
	{
		bloom_anima.enabled = false;

		// The animator is disabled first so these fixed values are no longer overwritten by the
		// animation and stay as the resting bloom.
		bloom.threshold = 0.1f;
		bloom.intensity = 0.6f;

		title.Play ("show");
	}
}
