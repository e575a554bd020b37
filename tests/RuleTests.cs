/*
 * Checks scoring and saving rules by calling the level's Score component directly, along with
 * end-of-game totals, escape blocking, Google Play reports and interstitial reloads. A helper
 * writes saved results for earlier levels so that totals can be worked out by hand.
 */
using MadLevelManager;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
	/// <summary>
	/// Writes the same score, deaths and time for levels 1 through count; a count of zero writes
	/// nothing.
	/// </summary>
	static void SaveLevels(int count, int score, int deaths, float time)
	{
		for (int i = 1; i <= count; i++) {
			PlayerPrefs.SetInt("Level " + i + "Score", score);
			PlayerPrefs.SetInt("Level " + i + "DeathCount", deaths);
			PlayerPrefs.SetFloat("Level " + i + "Time", time);
		}
	}

	[Fact]
	public void StarsFollowTheScoreBandsAndTheirEdges()
	{
		Do("load Level 3");
		int[] points = { 49, 50, 74, 75, 120, 121 };
		int[] stars = { 1, 2, 2, 3, 3, 0 };
		int total = 0;
		// Raises the running score to each value in turn, adding only the difference, and saves
		// after each: 49 gives one star, 50 and 74 two, 75 and 120 three, and 121 none; star_1 is
		// set exactly when any star is.
		for (int i = 0; i < points.Length; i++) {
			Score().ScorePoints(points[i] - total);
			total = points[i];
			Score().SaveScoreAtLevelEndAndSetStars();
			int count = 0;
			for (int s = 1; s <= 3; s++)
				if (MadLevelProfile.GetLevelBoolean("Level 3", "star_" + s)) count++;
			Assert.Equal(stars[i], count);
			Assert.Equal(stars[i] > 0, MadLevelProfile.GetLevelBoolean("Level 3", "star_1"));
		}
	}

	[Fact]
	public void TotalScoreAndDeathsAreKeptOnlyWhenHigher()
	{
		SaveLevels(1, 30, 2, 10f);
		PlayerPrefs.SetInt("TotalScore", 100);
		PlayerPrefs.SetInt("TotalDeathCount", 1);
		Do("load Level 3");
		// Score total 30 + 20 = 50 is below 100, so 100 stays, while deaths 2 + 0 = 2 is above 1
		// and replaces it; after 60 more points, 30 + 80 = 110 replaces 100.
		Score().ScorePoints(20);
		Score().SaveScoreAtLevelEndAndSetStars();
		Assert.Equal(100, PlayerPrefs.GetInt("TotalScore"));
		Assert.Equal(2, PlayerPrefs.GetInt("TotalDeathCount"));
		Score().ScorePoints(60);
		Score().SaveScoreAtLevelEndAndSetStars();
		Assert.Equal(110, PlayerPrefs.GetInt("TotalScore"));
	}

	[Fact]
	public void TotalTimeIsSetFirstThenKeptOnlyWhenShorter()
	{
		SaveLevels(8, 10, 1, 100f);
		Do("load Level 9");
		Manager().TimeElapsed = 50f;
		// Eight levels at 100 s plus 50 s gives 850; a saved 500 is shorter and stays, while a
		// saved 1000 is replaced by 850.
		Score().SaveScoreAtLevelEndAndSetStars();
		Assert.Equal(850f, PlayerPrefs.GetFloat("TotalTime"));
		PlayerPrefs.SetFloat("TotalTime", 500f);
		Score().SaveScoreAtLevelEndAndSetStars();
		Assert.Equal(500f, PlayerPrefs.GetFloat("TotalTime"));
		PlayerPrefs.SetFloat("TotalTime", 1000f);
		Score().SaveScoreAtLevelEndAndSetStars();
		Assert.Equal(850f, PlayerPrefs.GetFloat("TotalTime"));
	}

	[Fact]
	public void HitNeverTakesLivesBelowZeroButIsAlwaysCounted()
	{
		Do("load Level 3");
		Get<EnergyBar>().valueCurrent = 0;
		// Damage at zero lives leaves zero, yet the death is still counted in the saved level
		// result.
		Score().Damage();
		Assert.Equal(0, Lives());
		Score().SaveScoreAtLevelEndAndSetStars();
		Assert.Equal(1, PlayerPrefs.GetInt("Level 3DeathCount"));
	}

	[Fact]
	public void LastLevelShowsTheTotalsOfAllNineAndBlocksEscape()
	{
		SaveLevels(8, 10, 1, 100f);
		// Totals over nine levels: score 8 × 10 + 15 = 95, deaths 8 × 1 + 0 = 8, time 800 + 3 s =
		// 00:13:23. Level 9 is not marked completed, and escape opens no pause menu.
		Do("load Level 9", "wait 3", "goto Coin", "wait 0.1", "goto ApproachingLevelEnd", "wait 0.1", "goto Finish", "wait 9.1");
		Assert.NotNull(Find("GameComplete"));
		Assert.Equal("95", Label("TotalScore"));
		Assert.Equal("8", Label("TotalDeaths"));
		Assert.Equal("00:13:23", Label("TotalTime"));
		Assert.False(MadLevelProfile.IsCompleted("Level 9"));
		Do("key escape", "wait 0.5");
		Assert.Null(Find("PauseMenu"));
	}

	[Fact]
	public void EscapeIsBlockedWhileAResultPanelIsOpen()
	{
		// Escape is ignored over the score menu after a finished level, and over the game over
		// panel after starting with zero lives.
		Do("load Level 3", "wait 3", "goto ApproachingLevelEnd", "wait 2", "wait 9", "key escape", "wait 0.5");
		Assert.NotNull(Find("ScoreMenu"));
		Assert.Null(Find("PauseMenu"));
		Do("load Level 3");
		Get<EnergyBar>().valueCurrent = 0;
		Do("wait 2.1", "key escape", "wait 0.5");
		Assert.NotNull(Find("GameOver"));
		Assert.Null(Find("PauseMenu"));
	}

	[Fact]
	public void GooglePlayGetsTheLevelsAchievementsAndBestResultsWhileConnected()
	{
		Do("signin Ann ann@example.org", "load MainMenu", "wait 2.1");
		// A first finish with 15 points unlocks the level achievement and submits the score; a
		// second run with only the 10-point bonus does neither.
		string output = Do("load Level 3", "wait 3", "goto Coin", "wait 0.1", "goto ApproachingLevelEnd", "wait 2");
		Assert.Contains("achievement YOUR_ACHIEVEMENT_ID_LEVEL_3 unlocked", output);
		Assert.Contains("score 15 submitted to YOUR_LEADERBOARD_ID_HIGHEST_SCORES", output);
		output = Do("load Level 3", "wait 3", "goto ApproachingLevelEnd", "wait 2");
		Assert.DoesNotContain("unlocked", output);
		Assert.DoesNotContain("submitted", output);
		SaveLevels(8, 0, 0, 100f);
		output = Do("load Level 9", "wait 3", "goto ApproachingLevelEnd", "wait 0.1", "goto Finish", "wait 0.1");
		Assert.Contains("achievement YOUR_ACHIEVEMENT_ID_LEVEL_9 unlocked", output);
		// The shortest time is submitted in milliseconds: eight levels at 100 s plus level 9's
		// saved time.
		long milliseconds = (long)System.TimeSpan.FromSeconds(800f + PlayerPrefs.GetFloat("Level 9Time")).TotalMilliseconds;
		Assert.Equal(milliseconds, GooglePlayManager.Instance.submittedScores["YOUR_LEADERBOARD_ID_SHORTEST_TIMES"]);
		// The game-complete achievement arrives between 2.9 and 3.2 s after the finish.
		Assert.DoesNotContain("GAME_COMPLETE", output + Do("wait 2.8"));
		Assert.Contains("achievement YOUR_ACHIEVEMENT_ID_GAME_COMPLETE unlocked", Do("wait 0.3"));
	}

	[Fact]
	public void InterstitialsShowOnPanelsAndLoadAgainAfterClosingOrFailing()
	{
		Do("load Level 4", "load Level 3", "wait 3");
		AndroidAdMobController ads = AndroidAdMobController.Instance;
		bool readyWhenOpened = true;
		// Records whether the ad still counted as ready at the moment it opened; it must not.
		ads.OnInterstitialOpened += () => readyWhenOpened = Manager().IsInterstisialsAdReady;
		// With one failing load set, showing the ad on escape uses up the failure and the ad is
		// ready again afterwards.
		ads.FailingLoads = 1;
		Assert.Contains("ad shown", Do("key escape"));
		Assert.False(readyWhenOpened);
		Assert.Equal(0, ads.FailingLoads);
		Assert.True(Manager().IsInterstisialsAdReady);
		int loads = 0;
		ads.OnInterstitialLoaded += () => loads++;
		Assert.Contains("ad shown", Do("tap Resume"));
		// Resume shows the ad again, and exactly one load follows.
		Assert.Equal(1, loads);
		ads.FailingLoads = 1;
		string output = Do("wait 27.5");
		// Splitting on the text yields one more piece than there are matches, so exactly two
		// banner refreshes must occur in 27.5 s even with a failing load set.
		Assert.Equal(2, output.Split("banner refreshed").Length - 1);
	}
}
