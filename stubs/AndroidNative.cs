// Plain stand-ins of the Android ads and Google Play plug-in and services (not the plug-in):
// nothing leaves this machine. Ads load at once unless a test asks for failing loads; Google Play
// connects only to the player a host or test signed in with SignIn.
using System;
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

namespace SA.Common.Pattern
{
	/// <summary>Instance makes one kept object holding T on first use.</summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (!instance) {
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
				}
				return instance;
			}
		}
	}
}

namespace SA.Android.Socials
{
	public static class AndroidMessage
	{
		public static void Create(string title, string message) { Engine.Report("message " + title + ": " + message); }
	}
}

public class ImmersiveMode : Singleton<ImmersiveMode>
{
	public void EnableImmersiveMode() { }
}

public enum GADBannerSize { BANNER }

public class GoogleMobileAdBanner
{
	internal AndroidAdMobController controller;
	public event Action OnFailedLoadingAction = delegate { };

	/// <summary>Loads a new ad into the banner; a failed load raises OnFailedLoadingAction.</summary>
	public void Refresh()
	{
		Engine.Report("banner refreshed");
		if (controller.Fails()) OnFailedLoadingAction();
	}
}

public class AndroidAdMobController : Singleton<AndroidAdMobController>
{
	public int FailingLoads;
	bool loaded;
	public event Action OnInterstitialLoaded = delegate { };
	public event Action OnInterstitialOpened = delegate { };
	public event Action OnInterstitialClosed = delegate { };
	public event Action<int> OnInterstitialFailedLoading = delegate { };

	internal bool Fails()
	{
		if (FailingLoads <= 0) return false;
		FailingLoads--;
		return true;
	}

	public void Init(string adUnitId) { }
	public void SetInterstisialsUnitID(string adUnitId) { }

	public void LoadInterstitialAd()
	{
		if (Fails()) {
			OnInterstitialFailedLoading(2);
			return;
		}
		loaded = true;
		OnInterstitialLoaded();
	}

	/// <summary>A loaded ad is opened and, when the player closes it, closed; with none loaded nothing happens.</summary>
	public void ShowInterstitialAd()
	{
		if (!loaded) return;
		loaded = false;
		Engine.Report("ad shown");
		OnInterstitialOpened();
		OnInterstitialClosed();
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		return new GoogleMobileAdBanner { controller = this };
	}
}

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }
public enum GP_ConnectionResultCode { SUCCESS = 0, SIGN_IN_REQUIRED = 4 }

public class GooglePlayConnectionResult
{
	public GP_ConnectionResultCode code;
	public bool IsSuccess { get { return code == GP_ConnectionResultCode.SUCCESS; } }
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
	public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };
	public static Action ActionPlayerConnected = delegate { };
	public static Action ActionPlayerDisconnected = delegate { };
	static string signedInName, signedInAccount;
	GPConnectionState connection = GPConnectionState.STATE_DISCONNECTED;

	public static GPConnectionState State { get { return Instance.connection; } }
	public static GPConnectionState state { get { return State; } }

	/// <summary>The account the phone is signed in with, as a host or test sets it.</summary>
	public static void SignIn(string name, string account)
	{
		signedInName = name;
		signedInAccount = account;
	}

	/// <summary>Answers after a second: fails unless a player is signed in, else connects and a second later reports the player.</summary>
	public void Connect()
	{
		connection = GPConnectionState.STATE_CONNECTING;
		StartCoroutine(Connecting());
	}

	IEnumerator Connecting()
	{
		yield return new WaitForSeconds(1f);
		bool success = signedInName != null;
		connection = success ? GPConnectionState.STATE_CONNECTED : GPConnectionState.STATE_DISCONNECTED;
		ActionConnectionResultReceived(new GooglePlayConnectionResult { code = success ? GP_ConnectionResultCode.SUCCESS : GP_ConnectionResultCode.SIGN_IN_REQUIRED });
		if (!success) yield break;
		GooglePlayManager.Instance.player = new GooglePlayerTemplate { name = signedInName };
		GooglePlayManager.Instance.currentAccount = signedInAccount;
		yield return new WaitForSeconds(1f);
		ActionPlayerConnected();
	}

	public void Disconnect()
	{
		connection = GPConnectionState.STATE_DISCONNECTED;
		ActionPlayerDisconnected();
	}
}

public class GooglePlayResult
{
	public bool IsSucceeded;
}

public class GooglePlayerTemplate
{
	public string name;
}

public enum GPAchievementState { STATE_UNLOCKED, STATE_REVEALED, STATE_HIDDEN }

public class GPAchievement
{
	public GPAchievementState State = GPAchievementState.STATE_REVEALED;
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
	public static Action<GooglePlayResult> ActionAchievementsLoaded = delegate { };
	public GooglePlayerTemplate player;
	public string currentAccount;
	public readonly Dictionary<string, long> submittedScores = new Dictionary<string, long>();
	readonly Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();

	public void LoadAchievements() { ActionAchievementsLoaded(new GooglePlayResult { IsSucceeded = GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED }); }
	public void LoadLeaderBoards() { }
	public void ShowLeaderBoardById(string leaderboardId) { Engine.Report("leaderboard " + leaderboardId + " shown"); }
	public void ShowAchievementsUI() { Engine.Report("achievements shown"); }

	public void SubmitScoreById(string leaderboardId, long score, string tag)
	{
		submittedScores[leaderboardId] = score;
		Engine.Report("score " + score + " submitted to " + leaderboardId);
	}

	public GPAchievement GetAchievement(string achievementId)
	{
		if (!achievements.ContainsKey(achievementId)) achievements[achievementId] = new GPAchievement();
		return achievements[achievementId];
	}

	public void UnlockAchievementById(string achievementId)
	{
		GetAchievement(achievementId).State = GPAchievementState.STATE_UNLOCKED;
		Engine.Report("achievement " + achievementId + " unlocked");
	}
}
