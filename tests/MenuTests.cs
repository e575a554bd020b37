/*
 * Checks the menu scenes through the same command host: splash timing and image fitting, saved
 * totals on the main menu, the settings and credits panels, the volume, sound and vibration
 * switches, Google Play sign-in and its services, outside links, and the path from level select
 * through the loading scene into a level. Unless a test loads another scene it starts at the
 * splash; each test types taps, slider moves and waits, then reads labels, scene names, audio
 * sources and host output.
 */
using MadLevelManager;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void SplashKeepsTheScreenAwakeAndFadesIntoTheMenuAfterThreeSeconds()
	{
		// The splash keeps the screen awake and starts fading by 3.1 s while still in its own
		// scene; the main menu is loaded by 3.5 s and the fade ends by 3.7 s.
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Do("wait 3.1");
		Assert.True(AutoFade.Fading);
		Assert.Equal("Splash", Application.loadedLevelName);
		Do("wait 0.4");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Do("wait 0.2");
		Assert.False(AutoFade.Fading);
	}

	[Fact]
	public void ImageFitsInsideTheScreenCentredOnTheBottomEdge()
	{
		// On a 1280-wide screen the 1080 by 720 image is centred: (1280 - 1080) / 2 = 100. On a
		// 600-wide screen it scales to 600 by 400, keeping the 3 : 2 ratio, at x 0.
		Assert.Equal(new Rect(100, 0, 1080, 720), Get<GUITexture>().pixelInset);
		Screen.width = 600;
		Do("load Splash");
		// The width is put back right after the load, so only the splash loaded during the change
		// sees 600.
		Screen.width = 1280;
		Assert.Equal(new Rect(0, 0, 600, 400), Get<GUITexture>().pixelInset);
	}

	[Fact]
	public void MenuShowsSavedTotalsOrAsksToBeatTheGame()
	{
		Do("load MainMenu");
		// Without a saved total time the menu asks the player to finish the game; with one, 3725 s
		// shows as 01:02:05 beside the saved score and deaths.
		Assert.Equal("Beat the game first :)", Label("TotalTime"));
		PlayerPrefs.SetInt("TotalScore", 120);
		PlayerPrefs.SetInt("TotalDeathCount", 4);
		PlayerPrefs.SetFloat("TotalTime", 3725f);
		Do("load MainMenu");
		Assert.Equal("01:02:05", Label("TotalTime"));
		Assert.Equal("120", Label("TotalScore"));
		Assert.Equal("4", Label("TotalDeaths"));
	}

	[Fact]
	public void PanelOpensOverTheMenuAndClosesBack()
	{
		Do("load MainMenu", "tap Settings", "wait 0.5");
		// The settings panel reaches full scale in 0.5 s and hides Start and Guide while the
		// Player button is disabled, so tapping it opens nothing.
		Assert.Equal(Vector3.one.x, Find("SettingsPanel").transform.localScale.x);
		Assert.Null(Find("Start"));
		Assert.Null(Find("Guide"));
		Assert.False(Find("Player").GetComponent<UIButton>().enabled);
		Do("tap Player");
		Assert.Null(Find("PlayerPanel"));
		// Closing takes between 0.2 and 0.4 s before the panel is removed and the menu buttons
		// return.
		Do("tap SettingsClose", "wait 0.2");
		Assert.NotNull(Find("SettingsPanel"));
		Do("wait 0.2");
		Assert.Null(Find("SettingsPanel"));
		Assert.NotNull(Find("Start"));
		Assert.True(Find("Player").GetComponent<UIButton>().enabled);
		Do("tap Credits");
		Assert.NotNull(Find("CreditsPanel"));
		// Opening the credits plays the pop sound from some audio source.
		Assert.Contains(Object.FindObjectsOfType(typeof(AudioSource)), s => ((AudioSource)s).clip != null && ((AudioSource)s).clip.name == "Pop");
	}

	[Fact]
	public void VolumeSliderAndSoundSwitch()
	{
		Do("load MainMenu", "tap Settings", "slider 0.4", "wait 0.1");
		// The slider sets both the listener volume and the stored maximum; switching sound off
		// mutes, switching it on restores 0.4, and each switch is replaced by its opposite button.
		Assert.Equal(0.4f, AudioListener.volume);
		Assert.Equal(0.4f, NGUIExample.MaxVolume);
		Do("tap SoundOn", "wait 0.1");
		Assert.Equal(0f, AudioListener.volume);
		Assert.NotNull(Find("SoundOff"));
		Do("tap SoundOff", "wait 0.1");
		Assert.Equal(0.4f, AudioListener.volume);
		Assert.NotNull(Find("SoundOn"));
	}

	[Fact]
	public void HitVibratesOnlyWhileVibrationIsOn()
	{
		Do("load MainMenu", "tap Settings", "tap VibrationOn");
		Assert.NotNull(Find("VibrationOff"));
		// With vibration off a hit prints no vibrate; after the main menu is loaded again the same
		// hit vibrates.
		Assert.DoesNotContain("vibrate", Do("load Level 3", "wait 3", "goto Destroyer", "wait 0.1"));
		Do("load MainMenu", "wait 0.1");
		Assert.Contains("vibrate", Do("load Level 3", "wait 3", "goto Destroyer", "wait 0.1"));
	}

	[Fact]
	public void GooglePlaySignInShowsTheConnectionAndThePlayer()
	{
		// After sign-in the status reads Connected! at 1.05 s, then the player's name and email
		// one second later, and Disconnected after signing out.
		Do("signin Ann ann@example.org", "load MainMenu", "wait 1.05");
		Assert.Equal("Connected!", Label("Status"));
		Do("wait 1");
		Assert.Equal("Ann\n\nann@example.org", Label("Status"));
		Do("signout");
		Assert.Equal("Disconnected", Label("Status"));
	}

	[Fact]
	public void ConnectionFailsWithoutAnAccountAndGooglePlayIsRefused()
	{
		Do("load MainMenu", "wait 1.1");
		// Without an account the connection fails by 1.1 s, and leaderboards and achievements
		// answer with messages instead of opening.
		Assert.Equal("Connection failed: [Error] SIGN_IN_REQUIRED", Label("Status"));
		Assert.Contains("message Google Play: Log-in required", Do("tap LeaderBoard", "tap HighestScores"));
		Assert.Contains("message Google Play: Make sure you are connected to the Internet", Do("tap Achievements"));
	}

	[Fact]
	public void LeaderboardsAndAchievementsShowWhileConnected()
	{
		Do("signin Ann ann@example.org", "load MainMenu", "wait 2.1", "tap LeaderBoard");
		// While connected, each leaderboard and the achievements open and set the status text.
		Assert.Contains("leaderboard YOUR_HIGHEST_SCORE_LEADERBOARD_ID shown", Do("tap HighestScores"));
		Assert.Equal("Highest Scores Leaderboard", Label("Status"));
		Assert.Contains("leaderboard YOUR_SHORTEST_TIME_LEADERBOARD_ID shown", Do("tap ShortestTimes"));
		Assert.Contains("achievements shown", Do("tap Achievements"));
		Assert.Equal("Achievements", Label("Status"));
	}

	[Fact]
	public void ExitQuitsAndLinksOpenTheirAddresses()
	{
		Do("load MainMenu", "tap Settings");
		Assert.Contains("open https://privacy-policy.example/", Do("tap PrivacyPolicy"));
		Do("tap SettingsClose", "wait 0.5");
		// Exit from the menu prints quit and sets the flag, which is cleared before moving on;
		// Rate and Other Games are tapped from a level's pause menu.
		Assert.Contains("quit", Do("tap Exit"));
		Assert.True(Engine.Quit);
		Engine.Quit = false;
		Do("load Level 1", "wait 3", "key escape");
		Assert.Contains("open market://details?id=com.dalnevel.CountryGirl", Do("tap Rate"));
		Assert.Contains("open market://search?q=dalnevel", Do("tap OtherGames"));
	}

	[Fact]
	public void StartFadesTheMenuMusicAndGoesToLevelSelect()
	{
		Do("load MainMenu");
		AudioSource music = Find("Music").GetComponent<AudioSource>();
		// Menu music fades in from silence to above 0.15 within a second; Start fades it down, the
		// menu is still loaded at 0.5 s, and level select is loaded by 1.5 s.
		Assert.InRange(music.volume, 0f, 0.01f);
		Do("wait 1");
		Assert.True(music.isPlaying);
		float volume = music.volume;
		Assert.True(volume > 0.15f);
		Do("tap Start", "wait 0.5");
		Assert.True(music.volume < volume);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Do("wait 1");
		Assert.Equal("LevelSelect", Application.loadedLevelName);
	}

	[Fact]
	public void PickedLevelIsLoadedWithItsMusic()
	{
		// The stored maximum caps the level-select music near 0.3.
		NGUIExample.MaxVolume = 0.3f;
		Do("load LevelSelect", "wait 3");
		AudioSource music = Find("Music").GetComponent<AudioSource>();
		Assert.InRange(music.volume, 0.29f, 0.31f);
		Do("tap Level 3");
		// Picking a level stores its name and sets the static level number before Start is tapped.
		Assert.Equal("Level 3", PlayerPrefs.GetString("LevelSelected"));
		Assert.Equal(3, GameManager.currentLevel);
		Do("tap Start", "wait 0.5");
		Assert.True(music.volume < 0.29f);
		Do("wait 0.9");
		// Start fades the music, reaches the loading scene by 1.4 s, and reaches level 3 with its
		// own music by 1.6 s.
		Assert.Equal("LoadingFromLevelSelectToLEVEL", Application.loadedLevelName);
		Do("wait 0.2");
		Assert.Equal("Level 3", Application.loadedLevelName);
		Assert.Equal("levelMusic3", Find("Music").GetComponent<AudioSource>().clip.name);
	}

	[Fact]
	public void LoadingBarsShowTheProgressAndLoadTheirScene()
	{
		PlayerPrefs.SetString("LevelSelected", "Level 2");
		Do("load LoadingFromLevelSelectToLEVEL", "wait 0.03");
		// With level 2 selected the bar shows 2 / 7 = 0.2857 and both labels read 28%, so the
		// percentage is cut down, not rounded to 29.
		Assert.Equal(2 / 7f, Get<UIProgressBar>().value);
		Assert.Equal("28%", Label("Percentage"));
		Assert.Equal("28%", Label("Percentage2"));
		Do("wait 0.1");
		// The selected level is being loaded by 0.13 s; the other loading scene reaches level
		// select by 0.15 s.
		Assert.Equal("Level 2", MadLevel.currentLevelName);
		Do("load LoadingToLevelSelect", "wait 0.15");
		Assert.Equal("LevelSelect", Application.loadedLevelName);
	}
}
