/*
 * Runs one level: it spawns the player at the Spawn-tagged position, points the camera at it, and
 * starts two coroutines that each reschedule themselves. One redraws the clock from TimeElapsed
 * every 0.5 s; the other checks health every 2 s to respawn the player or open game over. Escape
 * pauses by setting Time.timeScale and the listener volume to zero and filling the pause panel
 * from PlayerPrefs, and Resume undoes this. Panels open by playing their TweenScale forward and
 * close by playing it in reverse, then are deactivated 0.3 s later. An ad controller singleton is
 * set up in Awake, and its interstitial events start a new load after each close or failed load.
 */
using UnityEngine;
using System.Collections;
using System;
using SA.Common.Pattern;

public class GameManager : MonoBehaviour
{		
	public static int levelCount = 9;
	/// <summary>
	/// Static, so it survives scene loads: the level select screen writes it and
	/// LoadersAndMusicController reads it to pick the level's music.
	/// </summary>
	public static int currentLevel= 1;
	const string MY_INTERSTISIALS_AD_UNIT_ID = "ca-app-pub-0000000000000000/0000000000";
	/// <summary>
	/// True from the interstitial loaded event until the opened event.
	/// </summary>
	public bool IsInterstisialsAdReady;
	
	public GameObject player;
    /// <summary>
    /// The live player instance; once Unity destroys that object, `!currentPlayer` becomes true,
    /// which is what StartCheckingDie treats as a death.
    /// </summary>
    GameObject currentPlayer;

	GameCamera cam;
	/// <summary>
	/// Respawn position, first taken from the Spawn-tagged object and then moved by SetCheckpoint.
	/// </summary>
	Vector3 checkpoint;
	/// <summary>
	/// Only StartTimer writes this, so the pause menu shows the time as of the last 0.5 s tick.
	/// </summary>
	private TimeSpan timeSpan;
	
	public UILabel TimeLabelOnMainScreen;
	
	public UIWidget PauseMenu;
	public UIWidget ScoreMenu;
	public UIWidget GameOver;
	public UIWidget GameCompletePanel;
	
	private Vector3 PauseMenuOriginalSize;
	private Vector3 ScoreMenuOriginalSize;
	private Vector3 GameOverOriginalSize;
	private Vector3 GameCompletePanelOriginalSize;
	
	public UILabel PauseMenuScoreLabel;
	public UILabel PauseMenuTimeLabel;
	public UILabel PauseMenuDeathLabel;
	
	public UILabel ScoreMenuScoreLabel;
	public UILabel ScoreMenuTimeLabel;
	public UILabel ScoreMenuDeathLabel;
	
	public UILabel GameCompleteMenuScoreLabel;
	public UILabel GameCompleteMenuTimeLabel;
	public UILabel GameCompleteMenuDeathLabel;
	
	public bool PlayerActive;
	/// <summary>
	/// Grows by scaled deltaTime, so it stops while the game is paused at timeScale 0.
	/// </summary>
	public float TimeElapsed;
	
	private Score scoreScript;
	private Player playerScript;
	
	private AudioSource NGUICamAudioSource;
	
	private EasyJoystick JOYSTICK;
    private EasyButton BUTTON;
	
	public GameObject SmokeMonster;
	
	void Awake()
	{
		// Set the unit id you want to use and create singleton
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.Init(MY_BANNERS_AD_UNIT_ID);
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.Init(MY_INTERSTISIALS_AD_UNIT_ID);
		
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);
		
		// Subscribe for actions
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnInterstitialLoaded += OnInterstisialsLoaded;
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnInterstitialOpened += OnInterstisialsOpen;
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnInterstitialClosed += OnInterstitialClosed;
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnInterstitialFailedLoading += OnInterstitialFailedLoading;
		
		// Starts the first load so an ad can be ready by the first ShowInterstitialAd call.
		LoadInterstitialAd();
		
		CreateBannerBottomCenter();
		banner.OnFailedLoadingAction += OnFailedLoading;
		// Runs for the manager's lifetime, but the StopAllCoroutines call in game over ends it as
		// well.
		StartCoroutine(refreshBanner());
		
		
	}
	
	// The ad controller outlives the level, so its handlers go with this manager.
	void OnDestroy()
	{
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnInterstitialLoaded -= OnInterstisialsLoaded;
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnInterstitialOpened -= OnInterstisialsOpen;
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnInterstitialClosed -= OnInterstitialClosed;
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnInterstitialFailedLoading -= OnInterstitialFailedLoading;
	}
	
	/// <summary>
	/// Waits 30 s, refreshes the banner, then starts a fresh copy of itself, giving one refresh
	/// every 30 s.
	/// </summary>
	IEnumerator refreshBanner() {
		
		yield return new WaitForSeconds(30f);
		
		banner.Refresh();
		
		StartCoroutine(refreshBanner());
	}
	
	/// <summary>
	/// Requests a new interstitial immediately; the error code is not read.
	/// </summary>
	void OnInterstitialFailedLoading(int x) {
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
	}
	
	/// <summary>
	/// Field initialisers run before Awake, so this is already set when Awake reads it.
	/// </summary>
	string MY_BANNERS_AD_UNIT_ID = "ca-app-pub-0000000000000000/0000000000";
	GoogleMobileAdBanner banner;
   
	public void CreateBannerBottomCenter() {
    	banner = SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
	}
	
	/// <summary>
	/// A failed banner load is retried at once by refreshing it.
	/// </summary>
	void OnFailedLoading() {
		banner.Refresh();
	}
	
	void Start ()
	{	
		PauseMenuOriginalSize = this.PauseMenu.transform.localScale;
		
		// Level 9 records the completion panel's scale, and every other level records the score
		// menu's.
		if(MadLevelManager.MadLevel.currentLevelName != "Level 9")
			ScoreMenuOriginalSize = this.ScoreMenu.transform.localScale;
		else
			GameCompletePanelOriginalSize = this.GameCompletePanel.transform.localScale;
		
		GameOverOriginalSize = this.GameOver.transform.localScale;
		
		PlayerActive = true;
		
		StartCoroutine(StartTimer());
		StartCoroutine(StartCheckingDie());
					
		playerScript = FindObjectOfType(typeof(Player)) as Player;
		scoreScript = FindObjectOfType(typeof(Score)) as Score;
		
		NGUICamAudioSource = GameObject.FindGameObjectWithTag("NGUICam").GetComponent<AudioSource>();
		
		JOYSTICK = GameObject.FindGameObjectWithTag("EASYJOYSTICK").GetComponent<EasyJoystick>();
		BUTTON = GameObject.FindGameObjectWithTag("EASYBUTTON").GetComponent<EasyButton>();
		
		SmokeMonster = GameObject.FindGameObjectWithTag("SmokeMonster");
		
		cam = GetComponent<GameCamera> ();
										
		// With no Spawn-tagged object, checkpoint keeps its default of Vector3.zero.
		if(GameObject.FindGameObjectWithTag("Spawn"))
			checkpoint = GameObject.FindGameObjectWithTag("Spawn").transform.position;
		
        currentPlayer = (GameObject)Instantiate (player, checkpoint, Quaternion.identity);
        // The 180° turn about Y is repeated on every respawn in DelayedSpawn.
        currentPlayer.transform.eulerAngles = Vector3.up * 180;
		
		// Only levels 5 and 9 add a SmokeMonster component at runtime to the tagged object.
		if(MadLevelManager.MadLevel.currentLevelName == "Level 5" || MadLevelManager.MadLevel.currentLevelName == "Level 9") {
			SmokeMonster.AddComponent<SmokeMonster>();
		}
		
		// The button starts off; in this file only Resume turns it back on.
		BUTTON.enabled = false;
		
		cam.SetTarget (currentPlayer.transform);
	}
	
	public void SpawnPlayer(Vector3 spawnPos) {
		StartCoroutine(DelayedSpawn(spawnPos));
	}
	
	void Update() {
				
		TimeElapsed += Time.deltaTime;
		
		if(Input.GetKeyDown("escape")) {
			
			// With a ScoreMenu, escape toggles pause only while no score, game-over or completion
			// panel is open. Without one, game over and the completion panel block it, and the
			// joystick and button stay enabled while paused.
			if(ScoreMenu != null) {
				if(!NGUITools.GetActive(ScoreMenu.gameObject) && !NGUITools.GetActive(GameOver.gameObject) && !NGUITools.GetActive(GameCompletePanel)) {
					if(!NGUITools.GetActive(PauseMenu.gameObject)) {				
						ResetTweener(PauseMenu);					
						EnableWidget(PauseMenu);
						
						// Zero timeScale also freezes every WaitForSeconds, so the clock and death
						// checks stall until Resume.
						AudioListener.volume = 0;
						Time.timeScale = 0f;
						
						NGUICamAudioSource.GetComponent<AudioSource>().Pause();
		
						// Keys are the level name plus a suffix, e.g. "Level 3DeathCount"; a
						// missing key reads as 0.
						PauseMenuDeathLabel.text = PlayerPrefs.GetInt(MadLevelManager.MadLevel.currentLevelName+"DeathCount").ToString();
						PauseMenuScoreLabel.text = PlayerPrefs.GetInt(MadLevelManager.MadLevel.currentLevelName+"Score").ToString();
						// For example, TimeElapsed 3725 s gives 1 h 2 min 5 s and shows
						// "01:02:05".
						PauseMenuTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
						
						JOYSTICK.enabled = false;
						BUTTON.enabled = false;
					} else
						Resume();
				}
			} else {
				if(!NGUITools.GetActive(GameOver.gameObject) && !NGUITools.GetActive(GameCompletePanel)) {
					if(!NGUITools.GetActive(PauseMenu.gameObject)) {				
						ResetTweener(PauseMenu);					
						EnableWidget(PauseMenu);
						
						AudioListener.volume = 0;
						Time.timeScale = 0f;
						
						NGUICamAudioSource.GetComponent<AudioSource>().Pause();
		
						PauseMenuDeathLabel.text = PlayerPrefs.GetInt(MadLevelManager.MadLevel.currentLevelName+"DeathCount").ToString();
						PauseMenuScoreLabel.text = PlayerPrefs.GetInt(MadLevelManager.MadLevel.currentLevelName+"Score").ToString();
						PauseMenuTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
					} else
						Resume();
				}
			}
		}
	}
	
	/// <summary>
	/// Restores time and sound, hides the pause panel, requests an interstitial and restarts the
	/// camera's music source.
	/// </summary>
	public void Resume() {
		JOYSTICK.enabled = true;
		BUTTON.enabled = true;
		
		Time.timeScale = 1f;
		AudioListener.volume = 1;
		
		ReverseTweener(PauseMenu);
		
		// Time is restored before this starts; if the game were still paused, its 0.3 s wait would
		// never finish.
		StartCoroutine(DisableWidget(PauseMenu));
		
		ShowInterstitialAd();
		
		NGUICamAudioSource.GetComponent<AudioSource>().Play();
	}
	
	public void SetCheckpoint(Vector3 cp) {
		checkpoint = cp;
	}
	
	/// <summary>
	/// Every 0.5 s it converts TimeElapsed into timeSpan and the on-screen label, and it
	/// reschedules itself while PlayerActive is true.
	/// </summary>
	IEnumerator StartTimer() {
		yield return new WaitForSeconds(0.5f);
	
		 timeSpan = TimeSpan.FromSeconds(TimeElapsed);
		
		TimeLabelOnMainScreen.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
				
		if(PlayerActive)
			StartCoroutine(StartTimer());		
	}
				
	/// <summary>
	/// Every 2 s, a missing player with health left is respawned at the last checkpoint, and zero
	/// health opens game over once and ends the checks.
	/// </summary>
	IEnumerator StartCheckingDie ()
	{
		yield return new WaitForSeconds(2f);
		
		// Respawns only if the player object is gone and health remains.
		if (!currentPlayer && scoreScript.bar.valueCurrent > 0) {
			SpawnPlayer(checkpoint);
		} else if(scoreScript.bar.valueCurrent == 0) {	
			ResetTweener(GameOver);
			EnableWidget(GameOver);
			
			BUTTON.enabled = false;
			JOYSTICK.enabled = false;
			
			// Stops the timer, the banner refresh and any pending DelayedSpawn on this component;
			// yield break then skips the reschedule below.
			StopAllCoroutines();
			
			if(currentPlayer)
				currentPlayer.gameObject.SetActive(false);
			
			ShowInterstitialAd();
			yield break;
		}
		
		StartCoroutine(StartCheckingDie ());
	}
	
	public void TryAgain() {
		MadLevelManager.MadLevel.LoadLevelByName("LevelSelect");
		ShowInterstitialAd();
	}
	
	/// <summary>
	/// Restores timeScale because this can be called from the pause panel, where time is frozen.
	/// </summary>
	public void Exit() {
		Time.timeScale = 1f;
		
		ShowInterstitialAd();
		
		// The Fading check keeps a second press from starting another fade.
		if (!AutoFade.Fading) { 
			AutoFade.LoadLevel("MainMenu", 0.4F, 0.1F, Color.black); 
		}
	}
	
	public void Rate() {
		Application.OpenURL("market://details?id=com.dalnevel.CountryGirl");
	}
	
	public void ShowOtherGamesByDalnevel() {
		Application.OpenURL("market://search?q=dalnevel");
	}
	
	/// <summary>
	/// Opens the completion panel and turns off both controls so the player can't move behind it.
	/// </summary>
	public void showHideGameCompletePanel() {
		ResetTweener(GameCompletePanel);
		EnableWidget(GameCompletePanel);
			
		BUTTON.enabled = false;
		JOYSTICK.enabled = false;
	}
	
	/// <summary>
	/// Both tween helpers need a TweenScale on the widget's object: forward opens the panel and
	/// reverse closes it.
	/// </summary>
	public void ResetTweener(UIWidget widget) {			
		widget.gameObject.GetComponent<TweenScale>().PlayForward();
	}
	
	public void ReverseTweener(UIWidget widget) {			
		widget.gameObject.GetComponent<TweenScale>().PlayReverse();
	}
	
	public IEnumerator DisableWidget(UIWidget widget) {
		yield return new WaitForSeconds(0.3f);
		
		NGUITools.SetActive(widget.gameObject, false);
	}
	
	/// <summary>
	/// Opening any panel this way also requests an interstitial, so pause, game over and completion
	/// each show one.
	/// </summary>
	public void EnableWidget(UIWidget widget) {
		NGUITools.SetActive(widget.gameObject, true);
		
		ShowInterstitialAd();
	}
	
	/// <summary>
	/// Zooms the camera out at once, waits 2 s, then creates the player, re-targets the camera and
	/// zooms back in.
	/// </summary>
	IEnumerator DelayedSpawn(Vector3 spawnPos) {
						
		StartCoroutine(ZoomOutCam());
		
		yield return new WaitForSeconds (2f);
		
        currentPlayer = (GameObject)Instantiate (player, spawnPos, Quaternion.identity);
        currentPlayer.transform.eulerAngles = Vector3.up * 180;
		
		cam.SetTarget (currentPlayer.transform);
		
		// Looked up again because the previous Player object is gone; flying levels have none, and
		// their PlayerFly turns its own movement back on.
		playerScript = FindObjectOfType(typeof(Player)) as Player;
		if (playerScript)
			playerScript.ControlMovement(true);
		

		StartCoroutine(ZoomInCam());
	}
	
	/// <summary>
	/// For 1 s, each frame moves the camera 5% of the remaining way to the checkpoint at z -10 and
	/// the size 10% toward 15, e.g. size 5 becomes 6 after one frame.
	/// </summary>
	IEnumerator ZoomOutCam() {
		float startTime = Time.time;
		
		while (Time.time < startTime + 1f) {
			// This is an exponential approach, so the position never quite reaches the target
			// within the loop.
			cam.transform.position = Vector3.Lerp (cam.transform.position, new Vector3(checkpoint.x, checkpoint.y, -10f), 0.05f);
			cam.GetComponent<Camera>().orthographicSize = Mathf.Lerp (cam.GetComponent<Camera>().orthographicSize, 15f, 0.1f);
			yield return null;
		}
		yield return null;
	}
	
	/// <summary>
	/// For 2 s, each frame moves the orthographic size 10% of the way toward 5.
	/// </summary>
	IEnumerator ZoomInCam() {
		float startTime = Time.time;
		
		
		while (Time.time < startTime + 2f) {
			cam.GetComponent<Camera>().orthographicSize = Mathf.Lerp (cam.GetComponent<Camera>().orthographicSize, 5f, 0.1f);
			yield return null;
		}
		
		// Truncation removes the leftover fraction, e.g. 5.0004 becomes 5.
		cam.GetComponent<Camera>().orthographicSize = (int)cam.GetComponent<Camera>().orthographicSize;
		
		yield return null;
	}
	
	//ADMOD
	
	public void LoadInterstitialAd ()
	{
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();	
	}
	
	public void ShowInterstitialAd ()
	{
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.ShowInterstitialAd();	
	}
	
	void OnInterstisialsLoaded () { 
		IsInterstisialsAdReady = true;
	}
	
	void OnInterstisialsOpen () {	
		IsInterstisialsAdReady = false;
	}
	
	void OnInterstitialClosed () {	
		LoadInterstitialAd();
	}
	
	/// <summary>
	/// The loaded scene name and this object's name joined by "_", e.g. "Level 3_Manager".
	/// </summary>
	public string sceneBannerId {
        get {
            return Application.loadedLevelName+"_"+this.gameObject.name;
        }
    }
}
