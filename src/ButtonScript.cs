/*
 * Drives the menus and screen changes of a tile-grid game. Each frame, Update casts a ray from the
 * UI camera through the pointer. On a mouse press it dispatches on the static
 * GameEngine.CurrentLayer string and the hit object's name to coroutines that play sounds, fade a
 * white patch and call ChangeScreenFunc, which switches the active screen objects, background box
 * targets and colour. CurrentLayer is both the current screen and an input lock, because values
 * such as "Wait", "VideoAd" or "GamePlayScreenIn" match no tap branch. Coins, unlocked levels,
 * best score, sound settings and play mode live in PlayerPrefs, which Awake seeds before Start
 * reads them. Level advancing and the Timed pool run through ResetValuFunc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IxlaVel.Gaming.Engine;

/// <summary>
/// Needs a StoreScript on the same GameObject, since the purchase coroutines fetch it with
/// GetComponent; other StoreScript members are reached statically.
/// </summary>
public class ButtonScript : MonoBehaviour
{
	/// <summary>
	/// Spaces are stripped from this name to build the hashtags in gameShareText.
	/// </summary>
	public const string ApplicationName = "Super Match";
	public const string ApplicationImageLink = "";
	public const string ApplicationLink = "https://store.example/app";
	public const string ApplicatonID = "";
	/// <summary>
	/// Passed with every score submission from scoreUpdate and from the Timed countdown in Update.
	/// </summary>
	public const string GameCenterID = "YOUR_LEADERBOARD_ID";
	public const string GameCenterIDMode1 = "";
	public const string GameCenterIDMode2 = "";

	/// <summary>
	/// CallFullScreenAdsFunc picks one of these three units by the codes "GS", "MM" and "GO".
	/// </summary>
	public const string AdFullScreenGS = "YOUR_ADMOB_INTERSTITIAL_ID_GS";
	public const string AdFullScreenMM = "YOUR_ADMOB_INTERSTITIAL_ID_MM";
	public const string AdFullScreenGO = "YOUR_ADMOB_INTERSTITIAL_ID_GO";
	public const string AdmobContinueVideoAdFreeCoins = "";
	public const string AdFullScreenModeChange = "";
	public const string AdmobContinueVideoAdID = "";
	/// <summary>
	/// Passed to StoreScript.AdMobFullScreenAdCall when ChangeScreenFunc enters the main menu or
	/// game over screen.
	/// </summary>
	public const string AdmobBannerID = "YOUR_ADMOB_BANNER_ID";

	public const string ChartboostAppID = "YOUR_CHARTBOOST_APP_ID";
	public const string ChartboostAppSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";
	public const int LeaderBoardID = 0;

	public SoundController SoundControllerIn;
	/// <summary>
	/// Set only by the first instance to run Awake; later instances leave it pointing at the first.
	/// </summary>
	public static ButtonScript instance;
	/// <summary>
	/// Target y positions for the inScreen, outScreen and inoutScreen tweens; setDefaults sets 0
	/// for a shown screen and 16 for a hidden one.
	/// </summary>
	public static int inMenu, outMenu;
	/// <summary>
	/// Base tween duration; each screen move adds 0.5 or 0.6 seconds to it.
	/// </summary>
	public static float iTweenTimer;
	public static float iTweenDelay;
	public static string lastScreen, lastLayer;

	public static string currentMode;

	/// <summary>
	/// Negative, so PunchScale first shrinks the button by 0.2 on each axis and springs back;
	/// buttonEffectTime is also the delay before the button's action runs.
	/// </summary>
	private float buttonScale = -0.2f;
	private float buttonEffectTime = 0.3f;

	private bool videoWatched;

	/// <summary>
	/// Set when ChangeScreenFunc enters gameplay in the matching mode, and cleared by Gp_Home and
	/// TU_Home. SelectLevelsFunc and the store's home button read them to tell an open session from
	/// a fresh start.
	/// </summary>
	public bool GamePlayTimerFlag;
	public bool GamePlayLevelsFlag;

	[Space(20)]
	public GameObject changeScene;

	[Space(20)]
	public Sprite musicOn, musicOff, sfxOn, sfxOff;

	public Sprite soundOn, soundOff;
	public bool isHighScore;

	[Space(20)]
	public GameObject soundButton, soundButtonGP;
	public GameObject sfxButton, musicButton;
	public TextMesh[] scoreText, bestScoreText, coinsDispText;

	[Space(20)]
	public GameObject settingButton, settingButtonBg, settingButtonAd, settingButtonRestore, settingButtonSound;
	public int score = 0;
	/// <summary>
	/// Width of the settings bar captured just before it opens, so settingButtonEffectOut can tween
	/// back to it.
	/// </summary>
	private float startVal;
	/// <summary>
	/// True while the settings bar is expanded; SettingButton flips it on every press.
	/// </summary>
	private bool isOpen = false;
	/// <summary>
	/// Full set of share messages; gameShareTextIn is refilled from it.
	/// </summary>
	private List<string> gameShareText = new List<string>{
		"Download #"+ApplicationName.Replace(" ", string.Empty)+", it's really #amazing #mobile #game",
		"you played ever #"+ApplicationName.Replace(" ", string.Empty)+"? you will #love this #mobile #game",
		"I loves #"+ApplicationName.Replace(" ", string.Empty)+" #mobile #game, Try it now",};
	/// <summary>
	/// Working pool that ShareButton draws from without replacement.
	/// </summary>
	private List<string> gameShareTextIn = new List<string>();

	public GameObject MainScreen;
	public GameObject LevelSelectionScreen;
	public GameObject GamePlayScreen;
	public GameObject StoreScreen;
	public GameObject SettingScreen;
	public GameObject TimeUpScreen;
	public GameObject CongratulationScreen;

	public TextMesh Gp_LevelNoText;
	public TextMesh Gp_TimedText;
	public TextMesh Gp_ScoreText;
	public TextMesh TU_ScoreText;
	public TextMesh TU_BestScoreText;
	public TextMesh CS_LevelsText;
	public TextMesh LS_PointsText, Gp_PointsText, TU_PointsText, OP_PointsText, SS_PointsText;
	public TextMesh SL_Text, SL_Text02;

	public Renderer WhitePatch, AlphaImage;

	/// <summary>
	/// Maximum ray distance, in world units, for the tap raycast in Update.
	/// </summary>
	float length = 100f;
	RaycastHit hit;
	Vector3 rayDirection;
	Vector3 rayStart;

	public GameObject BGBoxes;
	public GameObject GP_MidObjs;
	public GameObject SkipLevelPopUp;
	public Camera UICamera;
	/// <summary>
	/// Indexed 0 to 5 by ChangeScreenFunc: main menu, level selection, gameplay, store, settings,
	/// game over. It needs at least six entries.
	/// </summary>
	public List<Color> BgColors = new List<Color>();

	/// <summary>
	/// Each background box is matched by index to a target in one of the per-screen lists below, so
	/// every list needs at least as many entries as BGBoxesTrans.
	/// </summary>
	public List<Transform> BGBoxesTrans = new List<Transform>();
	public List<Transform> MainMBoxesTrans = new List<Transform>();
	public List<Transform> LevelSBoxesTrans = new List<Transform>();
	public List<Transform> GamePBoxesTrans = new List<Transform>();
	public List<Transform> SettingSBoxesTrans = new List<Transform>();
	public List<Transform> StoreSBoxesTrans = new List<Transform>();
	public List<Transform> TimeUpTrans = new List<Transform>();

	/// <summary>
	/// Entry i - 1 of each list belongs to level i; the two lists are shown opposite to each other
	/// on the level selection screen.
	/// </summary>
	public List<GameObject> LevelLockIcons = new List<GameObject>();
	public List<GameObject> levelTextes = new List<GameObject>();
	/// <summary>
	/// LevelsNo is the 1-based level being played and TimedNo the 1-based grid drawn for Timed
	/// mode; both are reduced by one before being passed to CreateGridFunc.
	/// </summary>
	public int LevelsNo = 1, TimedNo;
	/// <summary>
	/// Seconds left in Timed mode; ResetValuFunc resets it to 200 and Update counts it down.
	/// </summary>
	public int TimerValue = 200;
	/// <summary>
	/// Frame time accumulated toward the next one-second tick of TimerValue.
	/// </summary>
	public float TimerCounter;
	public int TimesNo;

	public Texture SFXOnTexture, SFXOffTexture, MusicOnTexture, MusicOffTexture;
	public GameObject OP_SfxIcon, OP_MusicIcon;

	/// <summary>
	/// Seeds missing PlayerPrefs keys before Start or any other script reads them, then requests
	/// the main-menu interstitial.
	/// </summary>
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		playerPrefsInit();
		CallFullScreenAdsFunc("MM");
	}

	void Start()
	{
		// Runs first because it blanks CurrentLayer and the static screen state; the layer is then
		// set to the main menu.
		setDefaults();
		GameEngine.CurrentLayer = "MainMenuScreen";

		ButtonObserver();

		startVal = 0;
		isOpen = false;
		// After one second this sets up the main menu screen; HitObj is null, so no button scale
		// is restored.
		StartCoroutine(ChangeScreenFunc("MainMenuScreen", null, 1));

		StoreScript.BannerAdCall(AdMobAdPlacement.TopRight);

		// Resumes from the highest unlocked level, which playerPrefsInit defaults to 1.
		LevelsNo = PlayerPrefs.GetInt("LevelNumbers");

		// "Yes" applies the saved sound settings and icons without flipping them.
		OP_SFXCheckFunc("Yes");
		OP_MusicCheckFunc("Yes");
	}

	/// <summary>
	/// Does nothing when offline or when Val is none of the three codes; each code requests its
	/// interstitial unit.
	/// </summary>
	public void CallFullScreenAdsFunc(string Val)
	{
		if (StoreScript.CheckInternetConnection())
		{
			if (Val == "GS")
			{
				StoreScript.AdMobRequestInterstitial(AdFullScreenGS);
			}
			else if (Val == "MM")
			{
				StoreScript.AdMobRequestInterstitial(AdFullScreenMM);
			}
			if (Val == "GO")
			{
				StoreScript.AdMobRequestInterstitial(AdFullScreenGO);
			}
		}
	}

	/// <summary>
	/// Resets the static screen state and the score, then refreshes the coin and score texts from
	/// PlayerPrefs.
	/// </summary>
	void setDefaults()
	{
		GameEngine.CurrentLayer = string.Empty;
		lastScreen = string.Empty;
		lastLayer = string.Empty;

		startVal = 0;

		inMenu = 0;
		outMenu = 16;

		iTweenTimer = 0.3f;
		iTweenDelay = 0;

		isHighScore = false;

		videoWatched = false;

		coinsUpdate();

		currentMode = string.Empty;
		score = 0;
		// With a fresh Best of 0, this call writes and submits a score of 0 because 0 >= 0;
		// otherwise it only refreshes the texts.
		scoreUpdate(score, GameCenterID);
	}

	void StopItweenFunc(GameObject obj)
	{
		iTween.Stop(obj.gameObject);
	}

	/// <summary>
	/// Writes the stored coin total into every coin display.
	/// </summary>
	public void coinsUpdate()
	{
		for (int i = 0; i < coinsDispText.Length; i++)
		{
			coinsDispText[i].text = PlayerPrefs.GetInt("Coins").ToString();
		}
	}

	/// <summary>
	/// Uses &gt;=, so tying the best also rewrites Best and submits the score. bestScoreText must
	/// be at least as long as scoreText because both are indexed by the same loop.
	/// </summary>
	public void scoreUpdate(int score, string gameCenterID)
	{

		if (score >= PlayerPrefs.GetInt("Best"))
		{
			PlayerPrefs.SetInt("Best", score);
			for (int i = 0; i < scoreText.Length; i++)
			{
				scoreText[i].text = score.ToString();
				bestScoreText[i].text = "Best " + PlayerPrefs.GetInt("Best").ToString();
			}
			// A score of 0 can still take the best branch, for example at start-up, but it never
			// raises isHighScore.
			if (score != 0)
			{
				isHighScore = true;
			}
			StoreScript.subtmitScore(score, gameCenterID);
		}
		else
		{
			for (int i = 0; i < scoreText.Length; i++)
			{
				scoreText[i].text = score.ToString();
				bestScoreText[i].text = "Best " + PlayerPrefs.GetInt("Best").ToString();
			}
		}
	}

	#region Social Functions

	/// <summary>
	/// Reached through NotificationCentre under the name registered in ButtonObserver.
	/// </summary>
	IEnumerator GameCenterButton(ButtonEventArgs args)
	{
		Debug.Log("Game Center Button Clicked");
		iTween.PunchScale(args.Container, iTween.Hash("amount", new Vector3(buttonScale, buttonScale, buttonScale), "time", buttonEffectTime, "ignoretimescale", true));
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		// Waits just past the punch effect so the button settles before the leaderboard UI opens.
		yield return new WaitForSeconds(buttonEffectTime + 0.01f);
		StoreScript.ShowGameCenter();
	}
    
	IEnumerator ShareButton()
	{
		// Each share text is used once before the list refills.
		if (gameShareTextIn.Count <= 0)
		{
			gameShareTextIn.Clear();
			gameShareTextIn.AddRange(gameShareText);
		}
		yield return new WaitForSeconds(0);
		int shareIndex = UnityEngine.Random.Range(0, gameShareTextIn.Count);
		StoreScript.SocialSharing(gameShareTextIn[shareIndex]);
		gameShareTextIn.RemoveAt(shareIndex);
	}
    
	#endregion

	#region AppMonetization

	/// <summary>
	/// Starts the coroutine by name, so it can also be stopped by that name.
	/// </summary>
	public void watchVideoStartGame()
	{
		videoWatched = true;
		StartCoroutine("watchVideoContinue");
	}
    
	/// <summary>
	/// When offline, it shows a dialog after the press effect and stops. Otherwise it saves the
	/// current layer in StoreScript.storelayer and sets "VideoAd", which matches no tap branch in
	/// Update while the ad is requested.
	/// </summary>
	IEnumerator WatchVideoButton(ButtonEventArgs args)
	{
		Debug.Log("Watch Video Center Button Clicked");
		iTween.PunchScale(args.Container, iTween.Hash("amount", new Vector3(buttonScale, buttonScale, buttonScale), "time", buttonEffectTime, "ignoretimescale", true));
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		if (!StoreScript.CheckInternetConnection())
		{
			yield return new WaitForSeconds(0.3f);
			StoreScript.showEtceteraDialog("Please connect to Internet");
			yield break;
		}

		StoreScript.storelayer = GameEngine.CurrentLayer;
		GameEngine.CurrentLayer = "VideoAd";
		yield return new WaitForSeconds(0.3f);
		StoreScript.adMobVideoCall();
	}

	/// <summary>
	/// Only waits; it adds no state of its own.
	/// </summary>
	IEnumerator watchVideoContinue()
	{
		yield return new WaitForSeconds(0.01f);
		yield return new WaitForSeconds(buttonEffectTime + 0.1f);
	}

	/// <summary>
	/// readytopurchase is static and checked again after the wait because it can change meanwhile.
	/// Clearing it before CoinPurchase keeps repeated taps from starting a second purchase.
	/// </summary>
	IEnumerator PurchaseButton(int args)
	{
		if (!StoreScript.readytopurchase)
		{
			yield break;
		}
		yield return new WaitForSeconds(buttonEffectTime + 0.1f);

		if (StoreScript.readytopurchase)
		{
			StoreScript.storelayer = GameEngine.CurrentLayer;
			StoreScript.readytopurchase = false;
			gameObject.GetComponent<StoreScript>().CoinPurchase(args);
		}
	}

	/// <summary>
	/// Follows the same double check and clearing of readytopurchase as PurchaseButton; args is not
	/// read.
	/// </summary>
	IEnumerator RemoveAdButton(int args)
	{
		if (!StoreScript.readytopurchase)
		{
			yield break;
		}
		Debug.Log("Remove Ad Button Clicked");
		yield return new WaitForSeconds(buttonEffectTime + 0.1f);
		if (StoreScript.readytopurchase)
		{
			StoreScript.storelayer = GameEngine.CurrentLayer;
			StoreScript.readytopurchase = false;
			gameObject.GetComponent<StoreScript>().RemoveAdsInApp();
		}
	}

	/// <summary>
	/// Follows the same double check and clearing of readytopurchase as PurchaseButton; args is not
	/// read.
	/// </summary>
	IEnumerator RestoreButton(int args)
	{
		if (!StoreScript.readytopurchase)
		{
			yield break;
		}
		Debug.Log("Restore Button Clicked");
		yield return new WaitForSeconds(buttonEffectTime + 0.1f);
		if (StoreScript.readytopurchase)
		{
			StoreScript.storelayer = GameEngine.CurrentLayer;
			StoreScript.readytopurchase = false;
			gameObject.GetComponent<StoreScript>().RestoreInApp();
		}
	}
    
	#endregion

	/// <summary>
	/// Toggles the settings bar. A press during a running effect starts the opposite effect while
	/// the first is still tweening.
	/// </summary>
	void SettingButton(ButtonEventArgs args)
	{
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		if (!isOpen)
		{
			isOpen = true;
			StartCoroutine("settingButtonEffectIn");
		}
		else
		{
			isOpen = false;
			StartCoroutine("settingButtonEffectOut");
		}
	}

	/// <summary>
	/// Rotates the cog to -90 degrees and tweens the bar width to 420, then reveals the sound, ad
	/// and restore buttons 0.2 seconds apart.
	/// </summary>
	IEnumerator settingButtonEffectIn()
	{
		iTween.RotateTo(settingButton, iTween.Hash("z", -90, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true, "ignoretimescale", true));
		startVal = settingButtonBg.GetComponent<exSpriteBorder>().width;
		// ValueTo calls setVal on this object each update with the interpolated width, from the
		// captured startVal up to 420.
		iTween.ValueTo(gameObject, iTween.Hash("from", startVal, "to", 420, "time", 0.5f, "onupdate", "setVal"));
		yield return new WaitForSeconds(0.2f);
		settingButtonSound.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		settingButtonAd.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		settingButtonRestore.SetActive(true);
	}

	/// <summary>
	/// Reverses the opening: rotates back to 0, tweens the width to the saved startVal and hides
	/// the three buttons in the opposite order.
	/// </summary>
	IEnumerator settingButtonEffectOut()
	{
		iTween.RotateTo(settingButton, iTween.Hash("z", 0, "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true, "ignoretimescale", true));
		iTween.ValueTo(gameObject, iTween.Hash("from", settingButtonBg.GetComponent<exSpriteBorder>().width, "to", startVal, "time", 0.5f, "onupdate", "setVal", "ignoretimescale", true));
		settingButtonRestore.SetActive(false);
		yield return new WaitForSeconds(0.2f);
		settingButtonAd.SetActive(false);
		yield return new WaitForSeconds(0.2f);
		settingButtonSound.SetActive(false);
	}

	/// <summary>
	/// Per-frame target of the width tweens; it writes straight to the bar's border sprite.
	/// </summary>
	void setVal(float value)
	{
		settingButtonBg.GetComponent<exSpriteBorder>().width = value;
	}
    
	/// <summary>
	/// Sets the layer at once, before the slide finishes, so taps route to the new layer during the
	/// move.
	/// </summary>
	public void inScreen(GameObject screenName, string layer)
	{
		GameEngine.CurrentLayer = layer;
		iTween.MoveTo(screenName, iTween.Hash("y", inMenu, "time", iTweenTimer + 0.5f, "easetype", iTween.EaseType.easeOutQuad));
	}

	/// <summary>
	/// The named method is invoked on this object when the tween completes, independent of time
	/// scale.
	/// </summary>
	public void inScreen(GameObject screenName, string layer, string oncompleteMethod)
	{
		GameEngine.CurrentLayer = layer;
		iTween.MoveTo(screenName, iTween.Hash("y", inMenu, "time", iTweenTimer + 0.6f, "easetype", iTween.EaseType.easeOutQuad, "onComplete", oncompleteMethod, "onCompletetarget", gameObject, "ignoretimescale", true));
	}

	/// <summary>
	/// Slides the screen to outMenu; the layer change is immediate, as in inScreen.
	/// </summary>
	public void outScreen(GameObject screenName, string layer)
	{
		GameEngine.CurrentLayer = layer;
		iTween.MoveTo(screenName, iTween.Hash("y", outMenu, "time", iTweenTimer + 0.5f, "easetype", iTween.EaseType.easeOutQuad));
	}

	public void outScreen(GameObject screenName, string layer, string oncompleteMethod)
	{
		GameEngine.CurrentLayer = layer;
		iTween.MoveTo(screenName, iTween.Hash("y", outMenu, "time", iTweenTimer + 0.5f, "easetype", iTween.EaseType.easeOutQuad, "onComplete", oncompleteMethod, "onCompletetarget", gameObject, "ignoretimescale", true));
	}

	/// <summary>
	/// Slides one screen in and the other out over the same duration, so they cross at the same
	/// speed.
	/// </summary>
	public void inoutScreen(GameObject inScreenName, GameObject outScreenName, string layer)
	{
		GameEngine.CurrentLayer = layer;
		iTween.MoveTo(inScreenName, iTween.Hash("y", inMenu, "time", iTweenTimer + 0.5f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.MoveTo(outScreenName, iTween.Hash("y", outMenu, "time", iTweenTimer + 0.5f, "easetype", iTween.EaseType.easeOutQuad));
	}

	/// <summary>
	/// Both tweens carry the callback, so oncompleteMethod runs once per tween, twice in all.
	/// </summary>
	public void inoutScreen(GameObject inScreenName, GameObject outScreenName, string layer, string oncompleteMethod)
	{
		GameEngine.CurrentLayer = layer;
		iTween.MoveTo(inScreenName, iTween.Hash("y", inMenu, "time", iTweenTimer + 0.5f, "easetype", iTween.EaseType.easeOutQuad, "onComplete", oncompleteMethod, "onCompletetarget", gameObject, "ignoretimescale", true));
		iTween.MoveTo(outScreenName, iTween.Hash("y", outMenu, "time", iTweenTimer + 0.5f, "easetype", iTween.EaseType.easeOutQuad, "onComplete", oncompleteMethod, "onCompletetarget", gameObject, "ignoretimescale", true));
	}

	/// <summary>
	/// Shrinks the button to 90% for 0.03 seconds; the scale is saved first, so the exact original
	/// is restored.
	/// </summary>
	IEnumerator buttonEffect(GameObject button)
	{
		Vector3 oriScale = button.transform.localScale;
		button.transform.localScale = button.transform.localScale * 0.9f;
		yield return new WaitForSeconds(0.03f);
		button.transform.localScale = oriScale;
	}

	//Splash Screen Script
	IEnumerator splashScreen(float seconds, GameObject close, GameObject open, string layer)
	{
		// "Wait" matches no tap branch, which blocks input until the final line sets the target
		// layer.
		GameEngine.CurrentLayer = "Wait";
		iTween.FadeTo(changeScene, iTween.Hash("alpha", 1, "time", seconds));
		
		// Waits 0.04 seconds past the fade so it is opaque before the objects are swapped behind
		// it.
		yield return StartCoroutine(GameEngine.Wait(seconds + 0.04f));
		
		close.SetActive(false);
		open.SetActive(true);
		
		iTween.FadeTo(changeScene, iTween.Hash("alpha", 0, "time", seconds));
		
		yield return StartCoroutine(GameEngine.Wait(seconds + 0.04f));
		GameEngine.CurrentLayer = layer;
	}

	/// <summary>
	/// Same sequence, but one object fades in to cover and a different one fades out afterwards.
	/// </summary>
	IEnumerator splashScreen(float seconds, GameObject close, GameObject open, string layer, GameObject fadeOut, GameObject fadeIn)
	{
		GameEngine.CurrentLayer = "Wait";
		iTween.FadeTo(fadeIn, iTween.Hash("alpha", 1, "time", seconds));
		
		yield return StartCoroutine(GameEngine.Wait(seconds + 0.04f));
		
		close.SetActive(false);
		open.SetActive(true);
		
		iTween.FadeTo(fadeOut, iTween.Hash("alpha", 0, "time", seconds));
		
		yield return StartCoroutine(GameEngine.Wait(seconds + 0.04f));
		GameEngine.CurrentLayer = layer;
	}

	/// <summary>
	/// Registers this object with NotificationCentre under three method names; SettingButton,
	/// GameCenterButton and WatchVideoButton take ButtonEventArgs.
	/// </summary>
	void ButtonObserver()
	{
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "SettingButton");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "GameCenterButton");
		SingletonAuto<NotificationCentre>.Me.AddObserver(this, "WatchVideoButton");
	}
    
	/// <summary>
	/// Waits TimeIn, undoes the press scaling on HitObj, and waits 0.25 seconds more, which is
	/// roughly when the 0.25-second white fade started by callers turns opaque. It then sets up the
	/// screen named by PrevLayer and fades the white patch out over 1.5 seconds.
	/// </summary>
	public IEnumerator ChangeScreenFunc(string PrevLayer, GameObject HitObj, float TimeIn)
	{

		yield return new WaitForSeconds(TimeIn);

		if (HitObj != null)
		{
			// HitObjScaleDownFunc grew z by half, so taking away a third restores it. For example,
			// z = 1 becomes 1.5 and then 1 again.
			float zScale = Mathf.Abs(HitObj.transform.localScale.z / 3);
			HitObj.transform.localScale = new Vector3(HitObj.transform.localScale.x, HitObj.transform.localScale.y, HitObj.transform.localScale.z - zScale);
		}

		yield return new WaitForSeconds(0.25f);

		// An empty PrevLayer only restores the button scale, for buttons that act without leaving
		// the screen.
		if (PrevLayer != string.Empty)
		{
			GameEngine.CurrentLayer = PrevLayer;

			// Each branch retargets the background boxes, sets the background colour, enables only
			// its own screen and parks the congratulation screen at y = 50, inactive.
			if (GameEngine.CurrentLayer == "MainMenuScreen")
			{
				for (int i = 0; i < BGBoxesTrans.Count; i++)
				{
					BGBoxesTrans[i].GetComponent<BoxesMoveScripts>().ChangeValue(MainMBoxesTrans[i]);
				}
				AlphaImage.material.color = BgColors[0];

				MainScreen.SetActive(true);
				GamePlayScreen.SetActive(false);
				LevelSelectionScreen.SetActive(false);
				StoreScreen.SetActive(false);
				SettingScreen.SetActive(false);
				TimeUpScreen.SetActive(false);
				CongratulationScreen.transform.position = new Vector3(CongratulationScreen.transform.position.x, 50, CongratulationScreen.transform.position.z);
				CongratulationScreen.SetActive(false);

				yield return new WaitForSeconds(0.5f);
				StoreScript.AdMobFullScreenAdCall(AdmobBannerID);
			}
			else if (GameEngine.CurrentLayer == "LevelSelectionScreen")
			{
				for (int i = 0; i < BGBoxesTrans.Count; i++)
				{
					BGBoxesTrans[i].GetComponent<BoxesMoveScripts>().ChangeValue(LevelSBoxesTrans[i]);
				}
				AlphaImage.material.color = BgColors[1];

				MainScreen.SetActive(false);
				GamePlayScreen.SetActive(false);
				LevelSelectionScreen.SetActive(true);
				StoreScreen.SetActive(false);
				SettingScreen.SetActive(false);
				TimeUpScreen.SetActive(false);
				CongratulationScreen.transform.position = new Vector3(CongratulationScreen.transform.position.x, 50, CongratulationScreen.transform.position.z);
				CongratulationScreen.SetActive(false);

				LS_PointsText.text = PlayerPrefs.GetInt("Coins").ToString();

				// Loops over levels 1..Count; with LevelNumbers = 3 and five icons, levels 1 to 3
				// show their text and levels 4 and 5 show a lock.
				for (int i = 1; i <= LevelLockIcons.Count; i++)
				{
					if (i <= PlayerPrefs.GetInt("LevelNumbers"))
					{
						LevelLockIcons[i - 1].SetActive(false);
						levelTextes[i - 1].SetActive(true);
					}
					else
					{
						LevelLockIcons[i - 1].SetActive(true);
						levelTextes[i - 1].SetActive(false);
					}
				}
			}
			else if (GameEngine.CurrentLayer == "GamePlayScreen" || GameEngine.CurrentLayer == "GamePlayScreenIn")
			{
				// While HelpLevels is 2 or less, play starts on the help layer, which matches no
				// tap branch in Update, so the gameplay buttons stay inert.
				if(PlayerPrefs.GetInt("HelpLevels") <= 2)
				{
					GameEngine.CurrentLayer = "Help_CheckStepScreen";
				}

				// Touch is enabled here, before the screen fade, so GamePlayScripts can take input
				// once the board is shown.
				GamePlayScripts.Instance.TouchFlag = true;
				for (int i = 0; i < BGBoxesTrans.Count; i++)
				{
					BGBoxesTrans[i].GetComponent<BoxesMoveScripts>().ChangeValue(GamePBoxesTrans[i]);
				}
				AlphaImage.material.color = BgColors[2];

				MainScreen.SetActive(false);
				GamePlayScreen.SetActive(true);
				LevelSelectionScreen.SetActive(false);
				StoreScreen.SetActive(false);
				SettingScreen.SetActive(false);
				TimeUpScreen.SetActive(false);
				CongratulationScreen.transform.position = new Vector3(CongratulationScreen.transform.position.x, 50, CongratulationScreen.transform.position.z);
				CongratulationScreen.SetActive(false);

				Gp_PointsText.text = PlayerPrefs.GetInt("Coins").ToString();

				// Collapses the skip pop-up to zero width and height so it starts hidden; the
				// Gp_SkipLevel tap scales it back to 1.
				SkipLevelPopUp.transform.localScale = new Vector3(0, 0, 1);


				// Only the Levels branch turns GP_MidObjs on; the Timed branch leaves it as it
				// was.
				if (PlayerPrefs.GetString("Mode") == "Levels")
				{
					if (!GamePlayLevelsFlag)
					{
						GamePlayLevelsFlag = true;
					}
					Gp_LevelNoText.gameObject.SetActive(true);
					GP_MidObjs.gameObject.SetActive(true);

					Gp_TimedText.gameObject.SetActive(false);
					Gp_ScoreText.gameObject.SetActive(false);
				}
				else if (PlayerPrefs.GetString("Mode") == "Timed")
				{
					if (!GamePlayTimerFlag)
					{
						GamePlayTimerFlag = true;
					}
					Gp_LevelNoText.gameObject.SetActive(false);
					Gp_TimedText.gameObject.SetActive(true);
					Gp_ScoreText.gameObject.SetActive(true);
				}
			}
			else if (GameEngine.CurrentLayer == "StoreScreen")
			{
				for (int i = 0; i < BGBoxesTrans.Count; i++)
				{
					BGBoxesTrans[i].GetComponent<BoxesMoveScripts>().ChangeValue(StoreSBoxesTrans[i]);
				}
				AlphaImage.material.color = BgColors[3];

				MainScreen.SetActive(false);
				GamePlayScreen.SetActive(false);
				LevelSelectionScreen.SetActive(false);
				StoreScreen.SetActive(true);
				SettingScreen.SetActive(false);
				TimeUpScreen.SetActive(false);

				SkipLevelPopUp.transform.localScale = new Vector3(0, 0, 1);

				CongratulationScreen.transform.position = new Vector3(CongratulationScreen.transform.position.x, 50, CongratulationScreen.transform.position.z);
				CongratulationScreen.SetActive(false);

				SS_PointsText.text = PlayerPrefs.GetInt("Coins").ToString();
			}
			else if (GameEngine.CurrentLayer == "SettingScreen")
			{
				for (int i = 0; i < BGBoxesTrans.Count; i++)
				{
					BGBoxesTrans[i].GetComponent<BoxesMoveScripts>().ChangeValue(SettingSBoxesTrans[i]);
				}
				AlphaImage.material.color = BgColors[4];

				MainScreen.SetActive(false);
				GamePlayScreen.SetActive(false);
				LevelSelectionScreen.SetActive(false);
				StoreScreen.SetActive(false);
				SettingScreen.SetActive(true);
				TimeUpScreen.SetActive(false);
				CongratulationScreen.transform.position = new Vector3(CongratulationScreen.transform.position.x, 50, CongratulationScreen.transform.position.z);
				CongratulationScreen.SetActive(false);

				OP_PointsText.text = PlayerPrefs.GetInt("Coins").ToString();
			}
			else if (GameEngine.CurrentLayer == "GameOverScreen")
			{
				StoreScript.AdMobFullScreenAdCall(AdmobBannerID);

				for (int i = 0; i < BGBoxesTrans.Count; i++)
				{
					BGBoxesTrans[i].GetComponent<BoxesMoveScripts>().ChangeValue(TimeUpTrans[i]);
				}
				AlphaImage.material.color = BgColors[5];

				MainScreen.SetActive(false);
				GamePlayScreen.SetActive(false);
				LevelSelectionScreen.SetActive(false);
				StoreScreen.SetActive(false);
				SettingScreen.SetActive(false);
				TimeUpScreen.SetActive(true);
				CongratulationScreen.transform.position = new Vector3(CongratulationScreen.transform.position.x, 50, CongratulationScreen.transform.position.z);
				CongratulationScreen.SetActive(false);

				TU_PointsText.text = PlayerPrefs.GetInt("Coins").ToString();
			}

			// Reveals the new screen; the layer stays usable during this fade except for
			// "GamePlayScreenIn".
			iTween.FadeTo(WhitePatch.gameObject, iTween.Hash("a", 0f, "time", 1.5f, "easetype", iTween.EaseType.easeOutExpo));
			yield return new WaitForSeconds(1.5f);

			// "GamePlayScreenIn" matches no tap branch, and Update's countdown only runs on
			// "GamePlayScreen", so input and timer wait out the 1.5-second reveal after a Next.
			if (GameEngine.CurrentLayer == "GamePlayScreenIn")
			{
				GameEngine.CurrentLayer = "GamePlayScreen";
			}
		}
	}

	/// <summary>
	/// The menu buttons share one pattern: click and swoop sounds, a 0.25-second fade to white, and
	/// ChangeScreenFunc swapping screens while the patch covers them.
	/// </summary>
	public IEnumerator MM_SettingFunc(GameObject HitObj)
	{
		yield return new WaitForSeconds(0);
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		SoundControllerIn.PlaySound(SoundControllerIn.Swoop);
		iTween.FadeTo(WhitePatch.gameObject, iTween.Hash("a", 1f, "time", 0.25f, "easetype", iTween.EaseType.easeInExpo, "ignoretimescale", true));
		StartCoroutine(ChangeScreenFunc("SettingScreen", HitObj.gameObject, 0.1f));
	}

	public IEnumerator MM_LevelsFunc(GameObject HitObj)
	{
		yield return new WaitForSeconds(0);
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		SoundControllerIn.PlaySound(SoundControllerIn.Swoop);
		iTween.FadeTo(WhitePatch.gameObject, iTween.Hash("a", 1f, "time", 0.25f, "easetype", iTween.EaseType.easeInExpo, "ignoretimescale", true));
		StartCoroutine(ChangeScreenFunc("LevelSelectionScreen", HitObj.gameObject, 0.1f));
		// In Levels mode "Replay" changes no counter; it only rewrites the level label from
		// LevelsNo.
		ResetValuFunc("Replay");
	}

	/// <summary>
	/// Starts a new level only when no session flag is set; otherwise it returns to the gameplay
	/// already in progress without rebuilding the grid.
	/// </summary>
	public IEnumerator SelectLevelsFunc(string args, GameObject HitObj)
	{
		yield return new WaitForSeconds(0);
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		SoundControllerIn.PlaySound(SoundControllerIn.Swoop);

		if (!GamePlayTimerFlag && !GamePlayLevelsFlag)
		{
			// The level number is the part after the first underscore of the tile's name, so a
			// name such as X_7 gives LevelsNo 7 and grid 6. A failed parse leaves LevelsNo at 0.
			string[] nameParts = args.Split('_');
			int.TryParse(nameParts[1], out LevelsNo);
			Gp_LevelNoText.text = "Level " + LevelsNo;

			StartCoroutine(GamePlayScripts.Instance.CreateGridFunc(LevelsNo - 1));
			StartCoroutine(ChangeScreenFunc("GamePlayScreen", HitObj.gameObject, 0.1f));
		}
		else
		{
			// This path ignores args and HitObj, which is why the store's home button can pass an
			// empty string and null.
			StartCoroutine(ChangeScreenFunc("GamePlayScreen", null, 0.1f));
		}
		iTween.FadeTo(WhitePatch.gameObject, iTween.Hash("a", 1f, "time", 0.25f, "easetype", iTween.EaseType.easeInExpo, "ignoretimescale", true));
	}

	public IEnumerator MM_TimedFunc(string args, GameObject HitObj)
	{
		yield return new WaitForSeconds(0);
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		SoundControllerIn.PlaySound(SoundControllerIn.Swoop);
		iTween.FadeTo(WhitePatch.gameObject, iTween.Hash("a", 1f, "time", 0.25f, "easetype", iTween.EaseType.easeInExpo, "ignoretimescale", true));
		StartCoroutine(ChangeScreenFunc("GamePlayScreen", HitObj.gameObject, 0.1f));
	}

	/// <summary>
	/// The empty layer means the share only runs alongside the menu and the button scale is
	/// restored.
	/// </summary>
	public IEnumerator MM_ShareBtnFunc(GameObject HitObj)
	{
		yield return new WaitForSeconds(0);
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		StartCoroutine(ShareButton());
		StartCoroutine(ChangeScreenFunc(string.Empty, HitObj.gameObject, 0.1f));
	}

	public IEnumerator MM_StoreBtnFunc(GameObject HitObj)
	{
		yield return new WaitForSeconds(0);
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		SoundControllerIn.PlaySound(SoundControllerIn.Swoop);
		iTween.FadeTo(WhitePatch.gameObject, iTween.Hash("a", 1f, "time", 0.25f, "easetype", iTween.EaseType.easeInExpo, "ignoretimescale", true));
		StartCoroutine(ChangeScreenFunc("StoreScreen", HitObj, 0.1f));
	}

	public IEnumerator MM_GameCenterFunc(GameObject HitObj)
	{
		yield return new WaitForSeconds(0);
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		StartCoroutine(ChangeScreenFunc(string.Empty, HitObj.gameObject, 0.1f));
	}

	/// <summary>
	/// Gives store price buttons the click sound and scale restore; the purchase itself runs in
	/// PurchaseButton.
	/// </summary>
	public IEnumerator SS_StoreBtnFunc(GameObject HitObj)
	{
		yield return new WaitForSeconds(0);
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		StartCoroutine(ChangeScreenFunc(string.Empty, HitObj.gameObject, 0.1f));

	}

	/// <summary>
	/// SFX 0 means on and 1 means off. "No" flips the stored value and applies it, "Yes" only
	/// applies it, and any other argument does nothing.
	/// </summary>
	public void OP_SFXCheckFunc(string FirstTimeCheck)
	{
		if (FirstTimeCheck == "No")
		{
			if (PlayerPrefs.GetInt("SFX") == 0)
			{
				PlayerPrefs.SetInt("SFX", 1);
				SoundControllerIn.MuteSound();
				OP_SfxIcon.GetComponent<Renderer>().material.mainTexture = SFXOffTexture;
			}
			else
			{
				PlayerPrefs.SetInt("SFX", 0);
				SoundControllerIn.ResumeSound();
				OP_SfxIcon.GetComponent<Renderer>().material.mainTexture = SFXOnTexture;
			}
		}
		else if (FirstTimeCheck == "Yes")
		{
			if (PlayerPrefs.GetInt("SFX") == 0)
			{
				OP_SfxIcon.GetComponent<Renderer>().material.mainTexture = SFXOnTexture;
				SoundControllerIn.ResumeSound();
			}
			else
			{
				OP_SfxIcon.GetComponent<Renderer>().material.mainTexture = SFXOffTexture;
				SoundControllerIn.MuteSound();
			}
		}

	}

	/// <summary>
	/// Music uses the same 0 on / 1 off encoding. In the "Yes" branch values other than 0 and 1
	/// leave the music and icon untouched.
	/// </summary>
	public void OP_MusicCheckFunc(string FirstTimeCheck)
	{
		if (FirstTimeCheck == "No")
		{
			if (PlayerPrefs.GetInt("Music") == 0)
			{
				PlayerPrefs.SetInt("Music", 1);
				SoundControllerIn.BGSound.mute = true;
				OP_MusicIcon.GetComponent<Renderer>().material.mainTexture = MusicOffTexture;
			}
			else
			{
				PlayerPrefs.SetInt("Music", 0);
				SoundControllerIn.BGSound.mute = false;
				OP_MusicIcon.GetComponent<Renderer>().material.mainTexture = MusicOnTexture;
			}
		}
		else if (FirstTimeCheck == "Yes")
		{
			if (PlayerPrefs.GetInt("Music") == 0)
			{
				SoundControllerIn.BGSound.mute = false;
				OP_MusicIcon.GetComponent<Renderer>().material.mainTexture = MusicOnTexture;
			}
			else if (PlayerPrefs.GetInt("Music") == 1)
			{
				SoundControllerIn.BGSound.mute = true;
				OP_MusicIcon.GetComponent<Renderer>().material.mainTexture = MusicOffTexture;
			}
		}

	}
	/// <summary>
	/// Flips the stored setting before playing the click, so turning effects on makes this click
	/// audible and turning them off mutes it.
	/// </summary>
	public IEnumerator OP_SFXFunc(GameObject HitObj)
	{
		yield return new WaitForSeconds(0);
		OP_SFXCheckFunc("No");
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);

		StartCoroutine(ChangeScreenFunc(string.Empty, HitObj.gameObject, 0.1f));
	}

	public IEnumerator OP_MusicsFunc(GameObject HitObj)
	{
		yield return new WaitForSeconds(0);
		OP_MusicCheckFunc("No");
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);

		StartCoroutine(ChangeScreenFunc(string.Empty, HitObj.gameObject, 0.1f));
	}

	/// <summary>
	/// Only gives feedback; the Settings tap handler starts RemoveAdButton alongside it.
	/// </summary>
	public IEnumerator OP_NoAdsFunc(GameObject HitObj)
	{
		yield return new WaitForSeconds(0);
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		StartCoroutine(ChangeScreenFunc(string.Empty, HitObj.gameObject, 0.1f));
	}

	public IEnumerator OP_RestoreFunc(GameObject HitObj)
	{
		yield return new WaitForSeconds(0);
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		StartCoroutine(ChangeScreenFunc(string.Empty, HitObj.gameObject, 0.1f));
	}

	/// <summary>
	/// Clears the board and shows gameplay again, then after 0.25 seconds rebuilds the same grid,
	/// either LevelsNo or TimedNo.
	/// </summary>
	public IEnumerator ReplayGameFunc(GameObject HitObj)
	{
		yield return new WaitForSeconds(0);
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		SoundControllerIn.PlaySound(SoundControllerIn.Swoop);
		StartCoroutine(GamePlayScripts.Instance.RemoveGeneratedObjsFunc(.25f));
		iTween.FadeTo(WhitePatch.gameObject, iTween.Hash("a", 1f, "time", 0.25f, "easetype", iTween.EaseType.easeInExpo, "ignoretimescale", true));
		StartCoroutine(ChangeScreenFunc("GamePlayScreen", null, 0.1f));
		yield return new WaitForSeconds(0.25f);
		if (PlayerPrefs.GetString("Mode") == "Levels")
		{
			Gp_LevelNoText.text = "Level " + LevelsNo;
			StartCoroutine(GamePlayScripts.Instance.CreateGridFunc(LevelsNo - 1));
		}
		else if (PlayerPrefs.GetString("Mode") == "Timed")
		{
			StartCoroutine(GamePlayScripts.Instance.CreateGridFunc(TimedNo - 1));
		}

		// In Timed mode this resets the timer to 200 but keeps the current score.
		ResetValuFunc("Replay");
	}

	/// <summary>
	/// Awards or charges coins, then advances the level in Levels mode or draws the next grid in
	/// Timed mode. The coin change runs before the mode check, so it applies in either mode.
	/// </summary>
	public void ResetValuFunc(string TimedSkipFlag)
	{
		if (TimedSkipFlag == "Skip")
		{
			// Skipping costs 200 coins only at the highest unlocked level; for example, LevelsNo 5
			// with LevelNumbers 5 charges, while replaying level 3 skips for free.
			if (LevelsNo >= PlayerPrefs.GetInt("LevelNumbers"))
			{
				PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") - 200);
			}
		}
		else if (TimedSkipFlag == "Next")
		{
			// A completed level earns 10 coins.
			PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 10);
		}

		// Level 60 is the cap; at 60 neither the level nor the label changes.
		if (LevelsNo < 60 && PlayerPrefs.GetString("Mode") == "Levels")
		{
			if (TimedSkipFlag == "Skip")
			{
				LevelsNo++;
				// Unlocks one more level only when play moves past the highest unlocked one;
				// LevelsNo 5 to 6 with LevelNumbers 5 sets it to 6.
				if (LevelsNo > PlayerPrefs.GetInt("LevelNumbers"))
				{
					PlayerPrefs.SetInt("LevelNumbers", PlayerPrefs.GetInt("LevelNumbers") + 1);
				}
			}
			else if (TimedSkipFlag == "Next")
			{
				LevelsNo++;
				if (LevelsNo > PlayerPrefs.GetInt("LevelNumbers"))
				{
					PlayerPrefs.SetInt("LevelNumbers", PlayerPrefs.GetInt("LevelNumbers") + 1);
				}
			}
			Gp_LevelNoText.text = "Level " + LevelsNo;
		}
		else if (PlayerPrefs.GetString("Mode") == "Timed")
		{
			// The pool is drawn without replacement; when the drawn entry is the last one left,
			// the pool is refilled from the full TimeModeLevelNo list instead.
			int poolIndex = 0;
			if (TimedSkipFlag == "Next")
			{
				// Seconds left are added before the timer resets; finishing with 37 seconds left
				// adds 37 to the score.
				score += TimerValue;
				poolIndex = UnityEngine.Random.Range(0, GamePlayScripts.Instance.TimeModeLevelNoIn.Count);
				TimedNo = GamePlayScripts.Instance.TimeModeLevelNoIn[poolIndex];
				if (GamePlayScripts.Instance.TimeModeLevelNoIn.Count - 1 <= 0)
				{
					GamePlayScripts.Instance.TimeModeLevelNoIn.Clear();
					GamePlayScripts.Instance.TimeModeLevelNoIn.AddRange(GamePlayScripts.Instance.TimeModeLevelNo);
				}
				else
				{
					GamePlayScripts.Instance.TimeModeLevelNoIn.RemoveAt(poolIndex);
				}
			}
			else if (TimedSkipFlag == "Skip" || TimedSkipFlag == "Replay")
			{
				if (TimedSkipFlag == "Skip")
				{
					poolIndex = UnityEngine.Random.Range(0, GamePlayScripts.Instance.TimeModeLevelNoIn.Count);
					TimedNo = GamePlayScripts.Instance.TimeModeLevelNoIn[poolIndex];
					if (GamePlayScripts.Instance.TimeModeLevelNoIn.Count - 1 <= 0)
					{
						GamePlayScripts.Instance.TimeModeLevelNoIn.Clear();
						GamePlayScripts.Instance.TimeModeLevelNoIn.AddRange(GamePlayScripts.Instance.TimeModeLevelNo);
					}
					else
					{
						GamePlayScripts.Instance.TimeModeLevelNoIn.RemoveAt(poolIndex);
					}

				}
			}
			else if (TimedSkipFlag == "TimedMode")
			{
				// Entering Timed mode from the menu starts the score at zero and draws the first
				// grid.
				score = 0;
				poolIndex = UnityEngine.Random.Range(0, GamePlayScripts.Instance.TimeModeLevelNoIn.Count);
				TimedNo = GamePlayScripts.Instance.TimeModeLevelNoIn[poolIndex];
				if (GamePlayScripts.Instance.TimeModeLevelNoIn.Count - 1 <= 0)
				{
					GamePlayScripts.Instance.TimeModeLevelNoIn.Clear();
					GamePlayScripts.Instance.TimeModeLevelNoIn.AddRange(GamePlayScripts.Instance.TimeModeLevelNo);
				}
				else
				{
					GamePlayScripts.Instance.TimeModeLevelNoIn.RemoveAt(poolIndex);
				}
			}
			// Every Timed path here restarts the countdown from 200 and refreshes both labels.
			TimerValue = 200;
			Gp_TimedText.text = TimerValue.ToString();
			Gp_ScoreText.text = score.ToString();

		}
	}

	/// <summary>
	/// Levels mode is gated on LevelsNo &lt; 60 before ResetValuFunc increments it, so at level 60
	/// the coroutine does nothing in that mode.
	/// </summary>
	public IEnumerator GP_SkiplevelFunc(GameObject HitObj, float TimeIn, string TimedSkipFlag)
	{
		yield return new WaitForSeconds(TimeIn);
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		SoundControllerIn.PlaySound(SoundControllerIn.Swoop);

		if (LevelsNo < 60 && PlayerPrefs.GetString("Mode") == "Levels")
		{
			if (TimedSkipFlag == "Next")
			{
				// "GamePlayScreenIn" keeps taps and the timer off until ChangeScreenFunc's reveal
				// finishes.
				StartCoroutine(ChangeScreenFunc("GamePlayScreenIn", HitObj, 0.1f));
			}
			else
			{
				StartCoroutine(ChangeScreenFunc("GamePlayScreen", HitObj, 0.1f));
			}
			StartCoroutine(GamePlayScripts.Instance.RemoveGeneratedObjsFunc(.25f));
			iTween.FadeTo(WhitePatch.gameObject, iTween.Hash("a", 1f, "time", 0.25f, "easetype", iTween.EaseType.easeInExpo, "ignoretimescale", true));

			// Waits for the fade and the board removal before updating the counters, so
			// CreateGridFunc receives the new LevelsNo.
			yield return new WaitForSeconds(0.25f);

			ResetValuFunc(TimedSkipFlag);

			StartCoroutine(GamePlayScripts.Instance.CreateGridFunc(LevelsNo - 1));
		}
		else if (PlayerPrefs.GetString("Mode") == "Timed")
		{
			if (TimedSkipFlag == "Next")
			{
				StartCoroutine(ChangeScreenFunc("GamePlayScreenIn", HitObj, 0.1f));
			}
			else
			{
				StartCoroutine(ChangeScreenFunc("GamePlayScreen", HitObj, 0.1f));
			}
			StartCoroutine(GamePlayScripts.Instance.RemoveGeneratedObjsFunc(.25f));
			iTween.FadeTo(WhitePatch.gameObject, iTween.Hash("a", 1f, "time", 0.25f, "easetype", iTween.EaseType.easeInExpo, "ignoretimescale", true));
			// The same 0.25-second wait ensures TimedNo is redrawn before the grid is built.
			yield return new WaitForSeconds(0.25f);
			ResetValuFunc(TimedSkipFlag);
			StartCoroutine(GamePlayScripts.Instance.CreateGridFunc(TimedNo - 1));
		}
	}

	/// <summary>
	/// Raises Best if needed, switches to game over and copies the on-screen score; the game over
	/// sound plays one second later.
	/// </summary>
	public IEnumerator TU_TimeUpFunc(GameObject HitObj, float TimeIn)
	{
		yield return new WaitForSeconds(TimeIn);
		SoundControllerIn.PlaySound(SoundControllerIn.Swoop);

		if (score > PlayerPrefs.GetInt("Best"))
		{
			PlayerPrefs.SetInt("Best", score);
		}

		StartCoroutine(ChangeScreenFunc("GameOverScreen", null, 0.1f));
		iTween.FadeTo(WhitePatch.gameObject, iTween.Hash("a", 1f, "time", 0.25f, "easetype", iTween.EaseType.easeInExpo, "ignoretimescale", true));

		// Copies the gameplay label rather than the score field; both hold the same value after
		// ResetValuFunc and Update.
		TU_ScoreText.text = "Score " + Gp_ScoreText.text;
		TU_BestScoreText.text = "Best " + PlayerPrefs.GetInt("Best").ToString();
		yield return new WaitForSeconds(1);
		SoundControllerIn.PlaySound(SoundControllerIn.GameOver);
	}

	public IEnumerator MainMenuFunc(GameObject HitObj)
	{
		yield return new WaitForSeconds(0);
		// Leaving while HelpLevels is 2 or less sets it back to 0.
		if(PlayerPrefs.GetInt("HelpLevels") <= 2)
		{
			PlayerPrefs.SetInt("HelpLevels", 0);
		}
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		SoundControllerIn.PlaySound(SoundControllerIn.Swoop);
		StartCoroutine(GamePlayScripts.Instance.RemoveGeneratedObjsFunc(.25f));
		iTween.FadeTo(WhitePatch.gameObject, iTween.Hash("a", 1f, "time", 0.25f, "easetype", iTween.EaseType.easeInExpo, "ignoretimescale", true));
		StartCoroutine(ChangeScreenFunc("MainMenuScreen", null, 0.1f));
	}

	public IEnumerator GP_LevelCongraFunc()
	{
		yield return new WaitForSeconds(0);
		SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
		SoundControllerIn.PlaySound(SoundControllerIn.Swoop);
		iTween.FadeTo(WhitePatch.gameObject, iTween.Hash("a", 1f, "time", 0.25f, "easetype", iTween.EaseType.easeInExpo, "ignoretimescale", true));
		// "LevelCongraScreen" matches no screen branch in ChangeScreenFunc, so it sets the layer
		// and fades the white patch out without changing screens.
		StartCoroutine(ChangeScreenFunc("LevelCongraScreen", null, 0.1f));
	}

	#region Touch Handling

	/// <summary>
	/// Grows z by half its magnitude. The matching ChangeScreenFunc call with the same object takes
	/// away a third, so each call must be paired with a ChangeScreenFunc that receives this object.
	/// </summary>
	void HitObjScaleDownFunc(Transform hitTransform)
	{
		float zScale = Mathf.Abs(hitTransform.transform.localScale.z / 2);
		hitTransform.transform.localScale = new Vector3(hitTransform.transform.localScale.x, hitTransform.transform.localScale.y, hitTransform.transform.localScale.z + zScale);
	}

	void Update()
	{

		// The ray starts at the pointer's world position on the camera plane and points along the
		// camera's forward axis.
		rayDirection = UICamera.transform.TransformDirection(Vector3.forward);
		rayStart = UICamera.ScreenToWorldPoint(Input.mousePosition);


		if (GameEngine.CurrentLayer == "GamePlayScreen" && PlayerPrefs.GetString("Mode") == "Timed")
		{
			// A tick fires on the frame after the accumulator passes 1, and that frame's time is
			// dropped, so each tick is slightly longer than a second.
			if (TimerCounter > 1)
			{
				TimerCounter = 0;
				TimerValue--;
				Gp_TimedText.text = TimerValue.ToString();
			}
			else
			{
				TimerCounter += Time.deltaTime;
			}
			// Setting "GameOverScreen" stops this branch on the next frame, so the time-up
			// coroutine and score submission run once.
			if (TimerValue <= 0)
			{
				TimerValue = 0;
				GameEngine.CurrentLayer = "GameOverScreen";
				StoreScript.subtmitScore(score, GameCenterID);
				StartCoroutine(TU_TimeUpFunc(null, 0.01f));
			}
		}

		// Buttons react only if the ray hits a collider within length, and only on the frame the
		// primary button goes down.
		if (Physics.Raycast(rayStart, rayDirection, out hit, length))
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (GameEngine.CurrentLayer == "MainMenuScreen")
				{
					if (hit.transform.gameObject.name == "MM_SettingBtn")
					{
						StartCoroutine(MM_SettingFunc(hit.transform.gameObject));
						HitObjScaleDownFunc(hit.transform);
					}
					else if (hit.transform.gameObject.name == "MM_LevelsBtn")
					{
						PlayerPrefs.SetString("Mode", "Levels");
						StartCoroutine(MM_LevelsFunc(hit.transform.gameObject));
						HitObjScaleDownFunc(hit.transform);
					}
					else if (hit.transform.gameObject.name == "MM_TimedBtn")
					{
						CallFullScreenAdsFunc("GO");
						// Timed mode opens only after HelpLevels passes 2; before that the tap
						// just plays feedback and asks GamePlayScripts to reset its timer help.
						if(PlayerPrefs.GetInt("HelpLevels") > 2)
						{
							PlayerPrefs.SetString("Mode", "Timed");
							StartCoroutine(GP_SkiplevelFunc(hit.transform.gameObject, 0, "TimedMode"));
							HitObjScaleDownFunc(hit.transform);
						}
						else
						{
							SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
							SoundControllerIn.PlaySound(SoundControllerIn.Swoop);
							HitObjScaleDownFunc(hit.transform);
							// Passing an empty layer only restores the button scale changed by the
							// line above.
							StartCoroutine(ChangeScreenFunc(string.Empty, hit.transform.gameObject, 0.1f));
							GamePlayScripts.Instance.ResetHelp_ForTimerObjShowFunc();
						}
					}
					else if (hit.transform.gameObject.name == "MM_ShareBtn")
					{
						StartCoroutine(MM_ShareBtnFunc(hit.transform.gameObject));
						HitObjScaleDownFunc(hit.transform);
					}
					else if (hit.transform.gameObject.name == "MM_StoreBtn")
					{
						StartCoroutine(MM_StoreBtnFunc(hit.transform.gameObject));
						HitObjScaleDownFunc(hit.transform);
					}
					else if (hit.transform.gameObject.name == "MM_GameCenterBtn")
					{
						StartCoroutine(MM_GameCenterFunc(hit.transform.gameObject));
						HitObjScaleDownFunc(hit.transform);
						StoreScript.ShowGameCenter();
					}
				}
				else if (GameEngine.CurrentLayer == "LevelSelectionScreen")
				{
					if (hit.transform.gameObject.tag == "LevelSelection")
					{
						// The tile is ignored while its second child is active; the index 1
						// depends on the tile's child order.
						if (!hit.transform.GetChild(1).gameObject.activeSelf)
						{
							CallFullScreenAdsFunc("GO");
							StartCoroutine(SelectLevelsFunc(hit.transform.gameObject.name, hit.transform.gameObject));
							HitObjScaleDownFunc(hit.transform);
						}
					}
					else if (hit.transform.gameObject.name == "LS_Home")
					{
						CallFullScreenAdsFunc("MM");
						StartCoroutine(MainMenuFunc(null));
						// Clearing Mode after starting MainMenuFunc is safe because the coroutine
						// reads no Mode value.
						PlayerPrefs.SetString("Mode", string.Empty);
					}
				}
				else if (GameEngine.CurrentLayer == "GamePlayScreen")
				{
					if (hit.transform.gameObject.name == "Gp_Home")
					{
						GamePlayLevelsFlag = false;
						GamePlayTimerFlag = false;
						CallFullScreenAdsFunc("MM");
						StartCoroutine(MainMenuFunc(null));
						PlayerPrefs.SetString("Mode", string.Empty);
					}
					else if (hit.transform.gameObject.name == "Gp_Refresh")
					{
						StartCoroutine(ReplayGameFunc(null));
					}
					else if (hit.transform.gameObject.name == "Gp_SkipLevel" && PlayerPrefs.GetInt("HelpLevels") > 2)
					{
						// From here taps route to the pop-up's buttons until SL_YesBtn or SL_NoBtn
						// sets another layer.
						GameEngine.CurrentLayer = "SkipLevelPopUp";
						// Only the highest unlocked level charges for skipping, so only that case
						// opens the pop-up. SL_Text shows when 200 coins are available and
						// SL_Text02 when they are not.
						if (PlayerPrefs.GetInt("LevelNumbers") == LevelsNo)
						{
							if (PlayerPrefs.GetInt("Coins") >= 200)
							{
								SL_Text.gameObject.SetActive(true);
								SL_Text02.gameObject.SetActive(false);
								SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
								iTween.ScaleTo(SkipLevelPopUp.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo));
							}
							else
							{
								SL_Text.gameObject.SetActive(false);
								SL_Text02.gameObject.SetActive(true);
								SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
								iTween.ScaleTo(SkipLevelPopUp.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo));
							}
						}
						else
						{
							// Below the highest unlocked level the skip is free, so it runs at
							// once.
							StartCoroutine(GP_SkiplevelFunc(null, 0, "Skip"));
						}
					}
				}
				else if (GameEngine.CurrentLayer == "SkipLevelPopUp")
				{
					if (hit.transform.gameObject.name == "SL_YesBtn")
					{
						// The visible text records which case opened the pop-up: enough coins
						// skips the level, otherwise the store opens.
						if (SL_Text.gameObject.activeSelf)
						{
							GameEngine.CurrentLayer = "GamePlayScreen";
							StartCoroutine(GP_SkiplevelFunc(null, 0, "Skip"));
						}
						else
						{
							GameEngine.CurrentLayer = "StoreScreen";
							StartCoroutine(MM_StoreBtnFunc(null));
						}
					}
					else if (hit.transform.gameObject.name == "SL_NoBtn")
					{
						GameEngine.CurrentLayer = "GamePlayScreen";
						SoundControllerIn.PlaySound(SoundControllerIn.ButtonClick);
						iTween.ScaleTo(SkipLevelPopUp.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeOutExpo));
					}
				}

				else if (GameEngine.CurrentLayer == "StoreScreen")
				{
					if (hit.transform.gameObject.name == "SS_HomeBtn")
					{
						// Without an active session it returns to the menu. In a session it skips
						// the level once 200 coins are available, otherwise it goes back to the
						// ongoing gameplay.
						if (!GamePlayTimerFlag && !GamePlayLevelsFlag)
						{
							PlayerPrefs.SetString("Mode", string.Empty);
							StartCoroutine(MainMenuFunc(null));
						}
						else if (PlayerPrefs.GetInt("Coins") >= 200)
						{
							StartCoroutine(GP_SkiplevelFunc(null, 0.05f, "Skip"));
						}
						else
						{
							StartCoroutine(SelectLevelsFunc(string.Empty, null));
						}
					}
					else if (hit.transform.gameObject.name == "SS_0.99Btn" || hit.transform.gameObject.name == "SS_1.99Btn" || hit.transform.gameObject.name == "SS_2.99Btn" || hit.transform.gameObject.name == "SS_4.99Btn" || hit.transform.gameObject.name == "SS_9.99Btn")
					{
						StartCoroutine(SS_StoreBtnFunc(hit.transform.gameObject));
						HitObjScaleDownFunc(hit.transform);
						// Maps each price button to product index 1 to 5 for
						// StoreScript.CoinPurchase.
						if (hit.transform.gameObject.name == "SS_0.99Btn")
						{
							StartCoroutine(PurchaseButton(1));
						}
						else if (hit.transform.gameObject.name == "SS_1.99Btn")
						{
							StartCoroutine(PurchaseButton(2));
						}
						else if (hit.transform.gameObject.name == "SS_2.99Btn")
						{
							StartCoroutine(PurchaseButton(3));
						}
						else if (hit.transform.gameObject.name == "SS_4.99Btn")
						{
							StartCoroutine(PurchaseButton(4));
						}
						else if (hit.transform.gameObject.name == "SS_9.99Btn")
						{
							StartCoroutine(PurchaseButton(5));
						}
					}
				}
				else if (GameEngine.CurrentLayer == "SettingScreen")
				{
					if (hit.transform.gameObject.name == "OP_HomeBtn")
					{
						StartCoroutine(MainMenuFunc(null));
						PlayerPrefs.SetString("Mode", string.Empty);
					}
					else if (hit.transform.gameObject.name == "OP_SFXBtn")
					{
						StartCoroutine(OP_SFXFunc(hit.transform.gameObject));
						HitObjScaleDownFunc(hit.transform);
					}
					else if (hit.transform.gameObject.name == "OP_MusicsBtn")
					{
						StartCoroutine(OP_MusicsFunc(hit.transform.gameObject));
						HitObjScaleDownFunc(hit.transform);
					}
					else if (hit.transform.gameObject.name == "OP_NoAdsBtn")
					{
						StartCoroutine(OP_NoAdsFunc(hit.transform.gameObject));
						HitObjScaleDownFunc(hit.transform);
						StartCoroutine(RemoveAdButton(0));
					}
					else if (hit.transform.gameObject.name == "OP_RestoreBtn")
					{
						StartCoroutine(OP_RestoreFunc(hit.transform.gameObject));
						HitObjScaleDownFunc(hit.transform);
						StartCoroutine(RestoreButton(0));
					}
				}
				else if (GameEngine.CurrentLayer == "GameOverScreen")
				{
					if (hit.transform.gameObject.name == "TU_Home")
					{
						GamePlayLevelsFlag = false;
						GamePlayTimerFlag = false;
						StartCoroutine(MainMenuFunc(null));
						PlayerPrefs.SetString("Mode", string.Empty);
					}
				}
			}
		}
	}
	#endregion

	
	/// <summary>
	/// Writes defaults only for missing keys, so saved progress survives, except Mode, which is
	/// blanked on every launch.
	/// </summary>
	void playerPrefsInit()
	{
		if(!PlayerPrefs.HasKey("HelpLevels"))
		{
			PlayerPrefs.SetInt("HelpLevels",0);
		}

		if(!PlayerPrefs.HasKey("TutorialBonus"))
		{
			PlayerPrefs.SetInt("TutorialBonus",0);
		}

		if(!PlayerPrefs.HasKey("Coins"))
		{
			PlayerPrefs.SetInt("Coins",0);
		}
		
		if(!PlayerPrefs.HasKey("GameCount"))
		{
			PlayerPrefs.SetInt("GameCount",0);
		}
		
		if(!PlayerPrefs.HasKey("removead"))
		{
			PlayerPrefs.SetInt("removead",0);
		}
		
		if(!PlayerPrefs.HasKey("Music"))
		{
			PlayerPrefs.SetInt("Music",0);
		}

		if(!PlayerPrefs.HasKey("SFX"))
		{
			PlayerPrefs.SetInt("SFX",0);
		}
		
		if(!PlayerPrefs.HasKey("Best"))
		{
			PlayerPrefs.SetInt("Best",0);
		}
		
		if(!PlayerPrefs.HasKey("Mode"))
		{
			PlayerPrefs.SetString("Mode",string.Empty);
		}
		else
		{
			PlayerPrefs.SetString("Mode",string.Empty);
		}

		// Starts at 1 so the first level is unlocked on a fresh install.
		if(!PlayerPrefs.HasKey("LevelNumbers"))
		{
			PlayerPrefs.SetInt("LevelNumbers",1);
		}
	}
}
