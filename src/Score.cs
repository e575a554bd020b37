/*
 * Keeps the current level's score, health bar and death count, and at level end saves them to
 * PlayerPrefs under the level's name, folds them into running totals and leaderboards, and awards
 * stars and achievements. PlayerFly calls Damage, ScorePoints and SaveScoreAtLevelEndAndSetStars;
 * Google Play submissions happen only while GooglePlayConnection reports connected.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Score : MonoBehaviour {

	/// <summary>
	/// Achievement ids for each level and for game completion, then two leaderboard ids, all passed
	/// to GooglePlayManager.
	/// </summary>
	private const string Level1 = "YOUR_ACHIEVEMENT_ID_LEVEL_1";
	private const string Level2 = "YOUR_ACHIEVEMENT_ID_LEVEL_2";
	private const string Level3 = "YOUR_ACHIEVEMENT_ID_LEVEL_3";
	private const string Level4 = "YOUR_ACHIEVEMENT_ID_LEVEL_4";
	private const string Level5 = "YOUR_ACHIEVEMENT_ID_LEVEL_5";
	private const string Level6 = "YOUR_ACHIEVEMENT_ID_LEVEL_6";
	private const string Level7 = "YOUR_ACHIEVEMENT_ID_LEVEL_7";
	private const string Level8 = "YOUR_ACHIEVEMENT_ID_LEVEL_8";
	private const string Level9 = "YOUR_ACHIEVEMENT_ID_LEVEL_9";
	private const string GameComplete = "YOUR_ACHIEVEMENT_ID_GAME_COMPLETE";
	private const string HighestScores = "YOUR_LEADERBOARD_ID_HIGHEST_SCORES";
	private const string ShortestTimes = "YOUR_LEADERBOARD_ID_SHORTEST_TIMES";
	
	
    public EnergyBar bar;
    public UILabel ScoreLabel;
    /// <summary>
    /// Points earned this level, starting at 0 in Awake and raised only through ScorePoints.
    /// </summary>
    int ScoreP;
	int DeathCount;
	
	TimeSpan timeSpan;
	TimeSpan timeSpanForLeaderboard;
	
	GameManager manager;

    void Awake() {
        ScoreP = 0;
		manager = GetComponent<GameManager>();
    }

	// Use this for initialization
	void Start () {
		// The handler is removed again in OnDestroy so the static event does not keep calling a
		// destroyed component.
		GooglePlayManager.ActionAchievementsLoaded += OnAchivmentsLoaded;
		GooglePlayManager.Instance.LoadAchievements();
		
		//giving starting score for score keeping
        PlayerPrefs.SetInt("Score", 0);
        ScoreLabel.text = "0";
	}
	
	void OnDestroy () {
		GooglePlayManager.ActionAchievementsLoaded -= OnAchivmentsLoaded;
	}
	
	void OnAchivmentsLoaded (GooglePlayResult result) {
		
	}

	//Taking damage 
	public void Damage() 
	{
		// The bar never drops below zero, but DeathCount rises on every call, including hits taken
		// at zero health.
		if (NGUIExample.VibrationEnabled) {	
			Handheld.Vibrate ();
		}
		if (bar.valueCurrent > 0) {
			bar.SetValueCurrent(bar.valueCurrent - 1);
		}
		DeathCount++;
	}
	
	//Healing player with a Candy
    public void AddLife() {
        bar.SetValueCurrent(bar.valueCurrent + 1);
    }

    public void ScorePoints(int point) {
        ScoreP += point;
        ScoreLabel.text = ScoreP.ToString();
    }
    
	/// <summary>
	/// Per-level keys are written first so the loop below reads this level's fresh values along
	/// with earlier ones.
	/// </summary>
	public void SaveScoreAtLevelEndAndSetStars() {

		//save time, score and deaths at the end of levels
		PlayerPrefs.SetFloat(MadLevelManager.MadLevel.currentLevelName + "Time", manager.TimeElapsed);
		PlayerPrefs.SetInt(MadLevelManager.MadLevel.currentLevelName + "Score", ScoreP);
		PlayerPrefs.SetInt(MadLevelManager.MadLevel.currentLevelName + "DeathCount", DeathCount);
		
		
		//do the math
		int deathCount = 0;
		int score = 0;
		float time = 0;
		
		for (int i = 1; i <= GameManager.levelCount; i++) {
			// For Level 9 only times are summed; otherwise only deaths and scores, so on Level 9
			// score stays 0 and the TotalScore check below does not raise it.
			if (MadLevelManager.MadLevel.currentLevelName == "Level 9") 
			{
				time += PlayerPrefs.GetFloat("Level " + i + "Time");
			}
			else 
			{
				deathCount += PlayerPrefs.GetInt("Level " + i + "DeathCount");
				score += PlayerPrefs.GetInt("Level " + i + "Score");
			}
		}
		
		if(MadLevelManager.MadLevel.currentLevelName == "Level 9") {
			// TotalTime keeps the shortest full run: a stored 0 counts as unset, and a new total
			// is saved and submitted only when lower.
			if(PlayerPrefs.GetFloat("TotalTime") == 0)
			{
				PlayerPrefs.SetFloat("TotalTime", time);
				if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
					timeSpanForLeaderboard = TimeSpan.FromSeconds(time);
					submitTimeToLeaderBoard(timeSpanForLeaderboard);
				}
			}
			else if (PlayerPrefs.GetFloat("TotalTime") > time) {
				PlayerPrefs.SetFloat("TotalTime", time);
				if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
					timeSpanForLeaderboard = TimeSpan.FromSeconds(time);
					submitTimeToLeaderBoard(timeSpanForLeaderboard);
				}
			}
		}
		timeSpan = TimeSpan.FromSeconds(time);		

		// TotalScore and TotalDeathCount keep the largest sums seen.
		if (PlayerPrefs.GetInt("TotalScore") < score) {
			PlayerPrefs.SetInt("TotalScore", score);
			if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
				submitScoreToLeaderBoard();
			}
		}
		
		if (PlayerPrefs.GetInt("TotalDeathCount") < deathCount) {
			PlayerPrefs.SetInt("TotalDeathCount", deathCount);
		}
		
		//setting stars
		MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_3", false);
		MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_2", false);
		MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_1", false);
		
		if(ScoreP >= 75 && ScoreP <= 120) {
			MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_3", true);
			MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_2", true);
			MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_1", true);
		}
		else if(ScoreP >= 50 && ScoreP <= 74) {
			MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_2", true);
			MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_1", true);
		}
		else if (ScoreP <= 49) {
			MadLevelManager.MadLevelProfile.SetLevelBoolean(MadLevelManager.MadLevel.currentLevelName, "star_1", true);
		}
		
		// Achievements are reported only while connected; Level 9 also unlocks the game-complete
		// achievement three seconds later.
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			
			switch (MadLevelManager.MadLevel.currentLevelName) {
				
			case "Level 1":
				reportAchievementLevelUnlock(Level1);
				break;
				
			case "Level 2":
				reportAchievementLevelUnlock(Level2);
				break;
				
			case "Level 3":
				reportAchievementLevelUnlock(Level3);
				break;
				
			case "Level 4":
				reportAchievementLevelUnlock(Level4);
				break;
				
			case "Level 5":
				reportAchievementLevelUnlock(Level5);
				break;
				
			case "Level 6":
				reportAchievementLevelUnlock(Level6);
				break;
				
			case "Level 7":
				reportAchievementLevelUnlock(Level7);
				break;
				
			case "Level 8":
				reportAchievementLevelUnlock(Level8);
				break;
				
			case "Level 9":
				reportAchievementLevelUnlock(Level9);
				break;
			}
			
			if (MadLevelManager.MadLevel.currentLevelName == "Level 9") {
				StartCoroutine(UnlockLastAchievement());
			}
		}    
	}
		

	private void submitScoreToLeaderBoard() {
		GooglePlayManager.Instance.SubmitScoreById(HighestScores, PlayerPrefs.GetInt("TotalScore"), string.Empty);
	}
	
	private void submitTimeToLeaderBoard(TimeSpan timeSpan) {
		// The leaderboard takes the time in milliseconds, so 754.5 seconds submits 754500.
		GooglePlayManager.Instance.SubmitScoreById(ShortestTimes, (long)timeSpan.TotalMilliseconds, string.Empty);
	}
	
	private void reportAchievementLevelUnlock(string achievemetID) {
		GPAchievement achievement = GooglePlayManager.Instance.GetAchievement(achievemetID);
		// Unlocks only achievements not already unlocked.
		if(achievement.State != GPAchievementState.STATE_UNLOCKED)
		{
			GooglePlayManager.Instance.UnlockAchievementById(achievemetID);
		}
	}
	
	IEnumerator UnlockLastAchievement() {
		yield return new WaitForSeconds(3);
		reportAchievementLevelUnlock(GameComplete);
	}
}
