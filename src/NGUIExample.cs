/*
 * Runs a main menu scene built with NGUI. On load it connects to Google Play Games and shows saved
 * totals read from PlayerPrefs. The menu opens and closes four overlay widgets: settings, player,
 * credits and leaderboards. Each show method plays a scale tween forward, activates its widget,
 * and disables the other menu buttons along with the start, exit and guide objects; each hide
 * method reverses the tween, deactivates the widget after a short delay and restores everything.
 * The audio and vibration toggles write static fields, and FixedUpdate keeps the listener volume
 * tied to the slider while unmuted.
 */
using UnityEngine;
using System.Collections;
using SA.Android.Socials;
using SA.Common.Pattern;
using System;

public class NGUIExample : MonoBehaviour
{
	public UIPanel startPanel;
	public AudioClip popSound;
	public UIButton StartButton;
	public UIButton ExitButton;
	/// <summary>
	/// Static so other scripts can read the setting without a reference to this menu; Start sets it
	/// back to true each time this scene loads.
	/// </summary>
	public static bool VibrationEnabled;
	/// <summary>
	/// Mirrors AudioListener.volume: 0 while muted, otherwise the slider value.
	/// </summary>
	public static float MaxVolume;
	System.TimeSpan timeSpan;
	public UILabel TotalTimeLabel,TotalScoreLabel,TotalDeathLabel;
	public UIWidget settingsWidget;
	public UIButton settingsButton;
	public UIWidget PlayerWidget;
	public UIButton PlayerButton;
	public UIWidget CreditsWidget;
	public UIButton CreditsButton;
	public UIWidget LeaderBoardWidget;
	public UIButton LeaderBoardButton;
	public UIPanel GUIDEPanel;
	public UILabel StatusLabel;
	public UISlider bar = new UISlider();
	public UIButton switchOnButton;
	public UIButton switchOffButton;
	public UIButton switchOnButtonVibration;
	public UIButton switchOffButtonVibration;
	/// <summary>
	/// While true, FixedUpdate stops copying the slider into the listener volume, so dragging the
	/// slider does not unmute.
	/// </summary>
	bool muted;
	public static GPConnectionState state;
	/// <summary>
	/// Leaderboard IDs passed to GooglePlayManager; showLeaderBoard compares against the
	/// shortest-time ID to choose its status text.
	/// </summary>
	const string LEADERBOARDHighestScore = "YOUR_HIGHEST_SCORE_LEADERBOARD_ID",LEADERBOARDShortestTime = "YOUR_SHORTEST_TIME_LEADERBOARD_ID";

	/// <summary>
	/// Handlers are subscribed before Connect is called, so they are in place for whatever
	/// connection result follows.
	/// </summary>
	void Awake()
	{
		muted = false;
		// Sets timeScale to 1 so the menu runs at normal speed even if time was paused on entry.
		Time.timeScale = 1;
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
		GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
		// Connects only when no session is open, for example when returning to the menu with the
		// player still signed in.
		if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
		{
			Singleton<GooglePlayConnection>.Instance.Connect();
		}
		loadLeaderBoards();
	}
	/// <summary>
	/// The events are static, so without unsubscribing they would keep calling handlers on this
	/// destroyed object and its labels.
	/// </summary>
	void OnDestroy()
	{
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
		GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
	}
	void Start ()
	{
		Singleton<ImmersiveMode>.Instance.EnableImmersiveMode();
		VibrationEnabled = true;
		// TotalTime is stored in seconds; for example, 3725 becomes 01:02:05. Hours excludes whole
		// days, so 90000 seconds shows as 01:00:00.
		timeSpan = System.TimeSpan.FromSeconds(PlayerPrefs.GetFloat ("TotalTime"));
		TotalDeathLabel.text = PlayerPrefs.GetInt ("TotalDeathCount").ToString();
		TotalScoreLabel.text = PlayerPrefs.GetInt ("TotalScore").ToString();
		// A missing key reads as 0, so a player with no finished run sees this message instead of
		// 00:00:00.
		if (PlayerPrefs.GetFloat ("TotalTime") <= 0)
			TotalTimeLabel.text = "Beat the game first :)";
		else
			TotalTimeLabel.text = string.Format ("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
	}
	private void loadLeaderBoards()
	{
		Singleton<GooglePlayManager>.Instance.LoadLeaderBoards();
	}

	private void OnAchievementsLoaded()
	{

	}
	
	/// <summary>
	/// Opens the native leaderboard only while connected; otherwise an Android dialog asks for
	/// log-in and the status label is left unchanged.
	/// </summary>
	public void showLeaderBoard(string leaderboardID)
	{
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{
			Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(leaderboardID);
			// Any ID other than the shortest-time one is labelled as the highest-score board.
			StatusLabel.text = leaderboardID == LEADERBOARDShortestTime ? "Shortest Times Leaderboard" : "Highest Scores Leaderboard";
		}
		else
		{
			AndroidMessage.Create("Google Play", "Log-in required");
		}
	}
	
	
	
	/// <summary>
	/// Same connection check as showLeaderBoard, but the dialog asks the user to check the Internet
	/// connection.
	/// </summary>
	private void showAchievementsUI()
	{
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
		{

			Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
			StatusLabel.text = "Achievements";
			
		}
		else
		{
			AndroidMessage.Create("Google Play", "Make sure you are connected to the Internet");
		}
	}
	public void ShowAchievementsButtonPressed()
	{
		showAchievementsUI();
	}
	public void showHighestScoreLeaderBoardButtonPressed()
	{
		showLeaderBoard(LEADERBOARDHighestScore);
	}
	public void showShortestTimeLeaderBoardButtonPressed()
	{
		showLeaderBoard(LEADERBOARDShortestTime);
	}
	
	
	/// <summary>
	/// The final text shows either success or the failure code carried by the result.
	/// </summary>
	private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
		
		StatusLabel.text = "Connecting ... please wait";
		if (result.IsSuccess)
		{
			StatusLabel.text = "Connected!";
		}
		else
		{
			StatusLabel.text = "Connection failed: [Error] " + result.code;
		}
	}
	
	
	/// <summary>
	/// Shows the player's name and the current account, separated by a blank line.
	/// </summary>
	private void OnPlayerConnected()
	{
		StatusLabel.text = Singleton<GooglePlayManager>.Instance.player.name +  
			"\n\n" + Singleton<GooglePlayManager>.Instance.currentAccount + string.Empty;
	}
	
	
	private void OnPlayerDisconnected()
	{
		StatusLabel.text = "Disconnected";
		
	}
	/// <summary>
	/// Runs every physics step, so slider changes reach the listener volume without a slider
	/// callback.
	/// </summary>
	void FixedUpdate () 
	{//Music Volume
		if(!muted)
			AudioListener.volume = MaxVolume = bar.value;
	
	}
	public void ExitGame ()
	{
		Application.Quit ();
	}
	void disableStartExitButtons()
	{
		NGUITools.SetActive(StartButton.gameObject, false);
		NGUITools.SetActive(ExitButton.gameObject, false);
		NGUITools.SetActive(startPanel.gameObject, false);
	}
	void enableStartExitButtons()
	{
		NGUITools.SetActive(StartButton.gameObject, true);
		NGUITools.SetActive(ExitButton.gameObject, true);
		NGUITools.SetActive(startPanel.gameObject, true);
		StartButton.enabled = true;
		ExitButton.enabled = true;
	}
	/// <summary>
	/// Disabling the other menu buttons and hiding start, exit and guide keeps a single overlay
	/// open at a time; HideSettingsWidget undoes each step.
	/// </summary>
	public void showSettingsWidget()
	{
		ResetTweener (settingsWidget);
		EnableWidget (settingsWidget);
		settingsButton.enabled = false;
		PlayerButton.enabled = false;
		CreditsButton.enabled = false;
		LeaderBoardButton.enabled = false;
		NGUITools.SetActive(StartButton.gameObject, false);
		NGUITools.SetActive(ExitButton.gameObject, false);
		NGUITools.SetActive(GUIDEPanel.gameObject, false);
	}
	/// <summary>
	/// The widget stays active for 0.3 s while DisableWidget waits, so the reversed tween is
	/// visible; the menu buttons come back immediately.
	/// </summary>
	public void HideSettingsWidget()
	{
		ReverseTweener (settingsWidget);
		StartCoroutine(DisableWidget(settingsWidget));
		settingsButton.enabled = true;
		PlayerButton.enabled =true;
		CreditsButton.enabled =true;
		LeaderBoardButton.enabled = true;
		NGUITools.SetActive(StartButton.gameObject, true);
		NGUITools.SetActive(ExitButton.gameObject, true);
		NGUITools.SetActive(GUIDEPanel.gameObject, true);
	}
	/// <summary>
	/// Same open sequence as showSettingsWidget, applied to the player panel.
	/// </summary>
	public void showPlayerWidget()
	{
		ResetTweener (PlayerWidget);
		EnableWidget (PlayerWidget);
		settingsButton.enabled = false;
		PlayerButton.enabled = false;
		CreditsButton.enabled = false;
		LeaderBoardButton.enabled = false;
		NGUITools.SetActive(StartButton.gameObject, false);
		NGUITools.SetActive(ExitButton.gameObject, false);
		NGUITools.SetActive(GUIDEPanel.gameObject, false);
	}
	public void HidePlayerWidget()
	{
		ReverseTweener (PlayerWidget);
		StartCoroutine(DisableWidget(PlayerWidget));
		settingsButton.enabled = true;
		PlayerButton.enabled =true;
		CreditsButton.enabled =true;
		LeaderBoardButton.enabled = true;
		NGUITools.SetActive(StartButton.gameObject, true);
		NGUITools.SetActive(ExitButton.gameObject, true);
		NGUITools.SetActive(GUIDEPanel.gameObject, true);
	}
	/// <summary>
	/// Same open sequence as showSettingsWidget, applied to the credits panel.
	/// </summary>
	public void showCreditsWidget()
	{
		ResetTweener (CreditsWidget);
		EnableWidget (CreditsWidget);
		settingsButton.enabled = false;
		PlayerButton.enabled = false;
		CreditsButton.enabled = false;
		LeaderBoardButton.enabled = false;
		NGUITools.SetActive(StartButton.gameObject, false);
		NGUITools.SetActive(ExitButton.gameObject, false);
		NGUITools.SetActive(GUIDEPanel.gameObject, false);
	}
	public void hideCreditsWidget()
	{
		ReverseTweener (CreditsWidget);
		StartCoroutine(DisableWidget(CreditsWidget));
		settingsButton.enabled = true;
		PlayerButton.enabled =true;
		CreditsButton.enabled =true;
		LeaderBoardButton.enabled = true;
		NGUITools.SetActive(StartButton.gameObject, true);
		NGUITools.SetActive(ExitButton.gameObject, true);
		NGUITools.SetActive(GUIDEPanel.gameObject, true);
	}
	/// <summary>
	/// Same open sequence as showSettingsWidget, applied to the leaderboard panel.
	/// </summary>
	public void showLeaderBoardWidget()
	{
		ResetTweener (LeaderBoardWidget);
		EnableWidget (LeaderBoardWidget);
		settingsButton.enabled = false;
		PlayerButton.enabled = false;
		CreditsButton.enabled = false;
		LeaderBoardButton.enabled = false;
		NGUITools.SetActive(StartButton.gameObject, false);
		NGUITools.SetActive(ExitButton.gameObject, false);
		NGUITools.SetActive(GUIDEPanel.gameObject, false);
	}
	public void HideLeaderBoardWidget()
	{
		ReverseTweener (LeaderBoardWidget);
		StartCoroutine(DisableWidget(LeaderBoardWidget));
		settingsButton.enabled = true;
		PlayerButton.enabled =true;
		CreditsButton.enabled =true;
		LeaderBoardButton.enabled = true;
		NGUITools.SetActive(StartButton.gameObject, true);
		NGUITools.SetActive(ExitButton.gameObject, true);
		NGUITools.SetActive(GUIDEPanel.gameObject, true);
	}
	/// <summary>
	/// Treats the on button's active state as the current setting. If it is inactive, audio comes
	/// back at the slider level; otherwise volume drops to 0 and muted stops FixedUpdate from
	/// restoring it.
	/// </summary>
	public void switchONOFFAudio()
	{
		AudioSource.PlayClipAtPoint (popSound, Vector3.zero);
		if(!NGUITools.GetActive(switchOnButton))
		{
			NGUITools.SetActive(switchOnButton.gameObject, true);
			NGUITools.SetActive(switchOffButton.gameObject, false);
			AudioListener.volume = MaxVolume = bar.value;
			muted = false;
		
		}
		else
		{
			NGUITools.SetActive(switchOnButton.gameObject, false);
			NGUITools.SetActive(switchOffButton.gameObject, true);
			AudioListener.volume = MaxVolume = 0f;
			muted = true;
		}
	}
	/// <summary>
	/// Same on/off logic as the audio toggle, but it only flips VibrationEnabled and leaves audio
	/// alone.
	/// </summary>
	public void switchONOFFVibration()
	{
		AudioSource.PlayClipAtPoint (popSound, Vector3.zero);
		if(!NGUITools.GetActive(switchOnButtonVibration))
		{
			NGUITools.SetActive(switchOnButtonVibration.gameObject, true);
			NGUITools.SetActive(switchOffButtonVibration.gameObject, false);
			VibrationEnabled = true;
		}
		else
		{
			NGUITools.SetActive(switchOnButtonVibration.gameObject, false);
			NGUITools.SetActive(switchOffButtonVibration.gameObject, true);
			VibrationEnabled = false;
		}
	}
	/// <summary>
	/// Needs a TweenScale on the widget's object; if there is none, GetComponent returns null and
	/// this call throws.
	/// </summary>
	public void ResetTweener(UIWidget widget)
	{
		widget.gameObject.GetComponent<TweenScale>().PlayForward();
	}
	public void ReverseTweener(UIWidget widget)
	{
		widget.gameObject.GetComponent<TweenScale> ().PlayReverse ();
	}
	/// <summary>
	/// Coroutine that plays the pop sound at once and deactivates the widget 0.3 s later; it has no
	/// effect unless started with StartCoroutine.
	/// </summary>
	public IEnumerator DisableWidget(UIWidget widget)
	{
		AudioSource.PlayClipAtPoint (popSound, Vector3.zero);
		yield return new WaitForSeconds (0.3f);
		NGUITools.SetActive (widget.gameObject, false);
	}
	/// <summary>
	/// Activates the widget immediately so the forward tween started by ResetTweener is visible.
	/// </summary>
	public void EnableWidget(UIWidget widget)
	{
		AudioSource.PlayClipAtPoint (popSound, Vector3.zero);
		NGUITools.SetActive (widget.gameObject, true);
	}
	/// <summary>
	/// Opens the privacy policy page in the system browser.
	/// </summary>
	public void PrivacyPolicy()
	{
		Application.OpenURL ("https://privacy-policy.example/");
	}
}
