/*
 * Drives the host through in-level play with text commands and checks the resulting scene state:
 * ads and music at load, movement, pickups, death and respawn, camera zoom, pause and the
 * level-end sequence. Each test loads a level, advances simulated time with waits, moves the
 * player with stick, press or goto commands, then reads components, labels, static flags and saved
 * preferences. Timings are checked as windows: a state is asserted one way just before a boundary
 * and the other way just after it, so the sum of the preceding waits pins when each change
 * happens.
 */
using MadLevelManager;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	[Fact]
	public void LevelStartsWithAdsMusicAndPlayerAtTheSpawn()
	{
		// The static level number is set before loading; the music clip name checked below ends in
		// this same number.
		GameManager.currentLevel = 4;
		// The load output is kept so the banner check at the end covers everything printed since
		// the scene started.
		string output = Do("load Level 4");
		Assert.True(Manager().IsInterstisialsAdReady);
		Assert.Equal(new Vector3(0, 1, 0).x, Player().transform.position.x);
		Assert.Equal(180f, Player().transform.eulerAngles.y);
		AudioSource music = Find("Music").GetComponent<AudioSource>();
		Assert.Equal("levelMusic4", music.clip.name);
		Assert.True(music.loop);
		Assert.False(music.isPlaying);
		// Music starts silent and fades in: near zero at load, playing and above 0.15 after half a
		// second.
		Assert.InRange(music.volume, 0f, 0.01f);
		Do("wait 0.5");
		Assert.True(music.isPlaying);
		Assert.True(music.volume > 0.15f);
		// Waits so far total 2.4 s, when movement is still locked and the water sound muted; at
		// 2.6 s movement is on, and the joystick only appears by 3.1 s.
		Do("wait 1.9");
		Assert.False(global::Player.enableMovement);
		Assert.True(Find("WaterPlane").GetComponent<AudioSource>().mute);
		Do("wait 0.2");
		Assert.True(global::Player.enableMovement);
		Assert.False(Get<EasyJoystick>().visible);
		Do("wait 0.5");
		Assert.True(Get<EasyJoystick>().visible);
		Assert.True(Get<EasyButton>().enabled);
		Assert.False(Find("WaterPlane").GetComponent<AudioSource>().mute);
		// After a second of running the camera follows the player along x.
		Do("stick 1 0", "wait 1");
		Assert.Equal(Player().transform.position.x, Camera.main.transform.position.x);
		// Waits total 4.1 s before this call, so there is no refresh by 29.9 s after the load and
		// one by 30.1 s.
		Assert.DoesNotContain("banner refreshed", output + Do("wait 25.8"));
		Assert.Contains("banner refreshed", Do("wait 0.2"));
	}

	[Fact]
	public void TimerShowsElapsedTimeUntilTheFinish()
	{
		Do("load Level 1");
		// 3725 s is 1 h 2 min 5 s; half a second later the label still shows whole seconds,
		// 01:02:05.
		Manager().TimeElapsed = 3725f;
		Do("wait 0.5");
		Assert.Equal("01:02:05", Label("Time"));
		Do("wait 3", "goto ApproachingLevelEnd", "wait 3");
		// The clock stops at the finish, so the label read here must not change two seconds later.
		string atFinish = Label("Time");
		Do("wait 2");
		Assert.Equal(atFinish, Label("Time"));
	}

	[Fact]
	public void PlayerRunsFlipsJumpsFromTheGroundAndSleepsWhenIdle()
	{
		Do("load Level 2", "wait 3", "stick -1 0", "wait 3");
		CharacterControllerEvsanor controller = Player().GetComponent<CharacterControllerEvsanor>();
		// Running left gives a speed of about 11 to 12 units per second and a negative x scale,
		// which mirrors the sprite; running right flips it back.
		Assert.InRange(controller.Velocity.x, -12f, -11f);
		Assert.True(Player().transform.localScale.x < 0);
		Assert.Equal("Run", Player().GetComponent<AudioSource>().clip.name);
		Do("stick 1 0", "wait 2");
		Assert.True(Player().transform.localScale.x > 0);
		// The press comes after a second of rest so the jump starts from the ground.
		Do("release", "wait 1", "press", "wait 0.1");
		Assert.True(controller.Velocity.y > 0);
		Assert.True(Find("JumpAnim").GetComponent<ParticleSystem>().isPlaying);
		float peak = 0;
		// Samples height every 0.02 s for 1.2 s to catch the top of the jump, which must lie
		// between 3 and 5.
		for (int i = 0; i < 60; i++) {
			Do("wait 0.02");
			peak = System.Math.Max(peak, Player().transform.position.y);
		}
		Assert.InRange(peak, 3f, 5f);
		Do("unpress", "wait 1");
		// After landing the player stands back at y = 1, compared to two decimal places.
		Assert.Equal(1f, Player().transform.position.y, 2);
		Animator anim = Player().GetComponent<Animator>();
		Do("wait 2");
		// The idle flag is still off three seconds after the button is released and on at five
		// seconds, together with the sleep particles.
		Assert.False(anim.GetBool("EnableIdlePause"));
		Do("wait 2");
		Assert.True(anim.GetBool("EnableIdlePause"));
		Assert.True(Find("Sleep").GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void FlyerMovesAndTiltsWithTheStickAndSpinsAfterASaw()
	{
		// Input starts after 2.6 s; pushing up and right moves the flyer past x 0.5 and y 5.5 and
		// tilts its body by more than 5 degrees.
		Do("load Level 5", "wait 2.6", "stick 1 1", "wait 1");
		Vector3 p = Player().transform.position;
		Assert.True(p.x > 0.5f && p.y > 5.5f);
		Assert.True(Player().GetComponent<Rigidbody2D>().rotation > 5f);
		Do("goto Saw", "wait 0.1");
		// A saw hit sets the static flag and costs one of three lives; the flag clears within 0.8
		// s.
		Assert.True(PlayerFly.buzzSawHit);
		Assert.Equal(2, Lives());
		Do("wait 0.7");
		Assert.False(PlayerFly.buzzSawHit);
	}

	[Fact]
	public void CoinScoresAndCandyGivesOneLife()
	{
		// The coin is worth 5, shown both on the score label and as a drawn popup.
		Do("load Level 3", "wait 3", "goto Coin", "wait 0.05");
		Assert.Equal("5", Label("Score"));
		Assert.Contains("+5", Engine.Drawn);
		// The first particle system found must be the coin effect, and it must already be playing.
		Assert.True(Get<ParticleSystem>() == Find("CoinEffect").GetComponent<ParticleSystem>() && Get<ParticleSystem>().isPlaying);
		Assert.Equal(14f, Find("CoinEffect").transform.position.x);
		Assert.Equal(16f, Find("Coin").transform.position.x);
		Do("goto Candy", "wait 0.5");
		// Candy raises lives from 3 to 4 and shrinks; by 1.1 s it is gone without adding another
		// life, and the heal effect is gone by 2.1 s.
		Assert.Equal(4, Lives());
		Assert.Contains("+Life", Engine.Drawn);
		Assert.True(Find("Heal").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(Find("Candy").transform.localScale.x < 0.1f);
		Do("wait 0.6");
		Assert.Null(Find("Candy"));
		Assert.Equal(4, Lives());
		Do("wait 1");
		Assert.Null(Find("Heal"));
	}

	[Fact]
	public void DeathRespawnsAtTheCheckpointUntilNoLivesAreLeft()
	{
		Do("load Level 3", "wait 3", "goto Checkpoint", "wait 0.1");
		// Reaching the checkpoint removes its marker.
		Assert.Null(Find("Checkpoint"));
		Do("goto Destroyer", "wait 0.1");
		Assert.Equal(2, Lives());
		// The destroyer kills at once: a life is lost and no object carries either player tag.
		Assert.Null(Player());
		float widest = 0;
		// Polls in 0.1 s steps until a player exists again, for at most 4 s, recording the widest
		// camera size seen during the wait.
		for (int i = 0; i < 40 && !Player(); i++) {
			Do("wait 0.1");
			widest = System.Math.Max(widest, Camera.main.orthographicSize);
		}
		Assert.True(widest > 10f);
		// The player reappears at the checkpoint's x of 10 with the camera centred there, and the
		// view returns to size 5 after 2.5 s.
		Assert.Equal(10f, Player().transform.position.x);
		Assert.Equal(10f, Camera.main.transform.position.x, 1);
		Do("wait 2.5");
		Assert.Equal(5f, Camera.main.orthographicSize);
		// With one life left the next death ends the game: game over panel, no respawn, disabled
		// joystick, no ad in the next 4 s and a stopped clock.
		Get<EnergyBar>().valueCurrent = 1;
		Do("wait 3", "goto Destroyer", "wait 4.1");
		Assert.Null(Player());
		Assert.NotNull(Find("GameOver"));
		Assert.False(Get<EasyJoystick>().enabled);
		string time = Label("Time");
		Assert.DoesNotContain("ad shown", Do("wait 4"));
		Assert.Null(Player());
		Assert.Equal(time, Label("Time"));
		// Try again leads to level select, not back into the level.
		Do("tap TryAgain", "wait 0.1");
		Assert.Equal("LevelSelect", Application.loadedLevelName);
	}

	[Fact]
	public void SmokeFollowsTheFlyerAndCostsALifeEachSecondInside()
	{
		Do("load Level 5", "wait 2.4");
		Transform smoke = Find("SmokeMonster").transform;
		// The smoke starts at x = -5 and 1.1 s later stands between -2 and -1.7; inside it, lives
		// fall from 3 to at most 2 within 3 s, and the player is dead 4 s after that.
		Assert.Equal(-5f, smoke.position.x);
		Do("wait 1.1");
		Assert.InRange(smoke.position.x, -2f, -1.7f);
		Assert.Equal(3, Lives());
		Do("wait 3");
		Assert.InRange(Lives(), 0, 2);
		Do("wait 4");
		Assert.Null(Player());
		// In level 9, after 3.5 s, the smoke has moved further, to between -0.8 and -0.5.
		Do("load Level 9", "wait 3.5");
		Assert.InRange(Find("SmokeMonster").transform.position.x, -0.8f, -0.5f);
	}

	[Fact]
	public void ZoomAreasWidenAndNarrowTheView()
	{
		// A zoom-out area widens the view to almost 25 in 2 s and settles at 12 by 4.6 s; a
		// zoom-in area restores 5.
		Do("load Level 1", "wait 3", "goto ZoomOut", "wait 2");
		Assert.InRange(Camera.main.orthographicSize, 24.9f, 25f);
		Do("wait 2.6");
		Assert.Equal(12f, Camera.main.orthographicSize);
		Do("goto ZoomIn", "wait 3.1");
		Assert.Equal(5f, Camera.main.orthographicSize);
		Do("load Level 5");
		// The smoke is turned off so the flyer survives long enough to test zoom in level 5, where
		// the view widens to 20 and falls back to 12.
		Find("SmokeMonster").SetActive(false);
		Do("wait 3", "goto ZoomOut", "wait 3.1");
		Assert.Equal(20f, Camera.main.orthographicSize);
		Do("wait 5.5");
		Assert.Equal(12f, Camera.main.orthographicSize);
	}

	[Fact]
	public void EscapePausesAndResumes()
	{
		// Saved deaths and score for level 6 are set before loading so the pause panel shows them.
		PlayerPrefs.SetInt("Level 6DeathCount", 2);
		PlayerPrefs.SetInt("Level 6Score", 40);
		Do("load Level 6", "wait 3.5", "key escape", "wait 0.5");
		Assert.NotNull(Find("PauseMenu"));
		// Pause freezes time and sound and disables the joystick; after 3.5 s of play the clock
		// label reads whole seconds, 00:00:03.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(Get<EasyJoystick>().enabled);
		Assert.Equal("2", Label("PauseDeaths"));
		Assert.Equal("40", Label("PauseScore"));
		Assert.Equal("00:00:03", Label("PauseTime"));
		// Escape a second time, or the Resume button, closes the pause menu; Exit goes to the main
		// menu.
		Do("key escape", "wait 0.5");
		Assert.Null(Find("PauseMenu"));
		Assert.Equal(1f, Time.timeScale);
		Do("key escape", "tap Resume", "wait 0.5");
		Assert.Null(Find("PauseMenu"));
		Assert.True(Get<EasyJoystick>().enabled);
		Do("key escape", "tap Exit", "wait 0.6");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void LevelEndShowsTheBonusSavesTheLevelAndShowsItsScore()
	{
		Do("load Level 3", "wait 3", "goto Coin", "wait 0.1", "goto ApproachingLevelEnd", "wait 0.1");
		// The level bonus of 10 is added to the coin's 5, giving 15.
		Assert.Contains("Level 3 COMPLETE! \n+10 BONUS", Engine.Drawn);
		Assert.Equal("15", Label("Score"));
		float x = Player().transform.position.x;
		Do("wait 0.5");
		// After the finish the player keeps moving right, by more than 3 units in half a second.
		Assert.True(Player().transform.position.x > x + 3);
		Do("wait 1.5");
		Assert.False(Find("NGUICam").GetComponent<FadeInOutAudio>().EnableMusic);
		Assert.Equal("FinishLevel", Player().GetComponent<Animator>().state);
		// Two seconds after the finish the level is marked completed and its score and total are
		// saved; only the first star is set, since 15 is under 50.
		Assert.True(MadLevelProfile.IsCompleted("Level 3"));
		Assert.Equal(15, PlayerPrefs.GetInt("Level 3Score"));
		Assert.Equal(15, PlayerPrefs.GetInt("TotalScore"));
		Assert.True(MadLevelProfile.GetLevelBoolean("Level 3", "star_1"));
		Assert.False(MadLevelProfile.GetLevelBoolean("Level 3", "star_2"));
		Do("wait 8.5");
		// The score menu appears 8.5 s later, showing the saved score, no deaths and the level
		// time.
		Assert.NotNull(Find("ScoreMenu"));
		Assert.Equal("15", Label("LevelScore"));
		Assert.Equal("0", Label("LevelDeaths"));
		Assert.Equal("00:00:04", Label("LevelTime"));
	}

	[Fact]
	public void FinishMusicReplacesTheLevelMusic()
	{
		Do("load Level 2", "wait 3", "goto Finish", "wait 0.1");
		AudioSource music = Find("Music").GetComponent<AudioSource>();
		// Touching the finish swaps the clip to the finish music and plays it at once.
		Assert.Equal("levelFinishMusic", music.clip.name);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void LakeIsOnOnlyWhileTheCameraSeesIt()
	{
		Do("load Level 1", "wait 3", "goto Lake", "wait 0.1");
		GameObject lake = Find("Lake");
		Do("goto Checkpoint", "wait 0.1");
		// Away from the lake its water simulation and surface line stop while its renderer stays
		// on; they restart when the player returns.
		Assert.False(lake.GetComponent<Water2D>().enabled);
		Assert.True(lake.GetComponent<Renderer>().enabled);
		Assert.False(lake.GetComponent<LineRenderer>().enabled);
		Do("goto Lake", "wait 0.1");
		Assert.True(lake.GetComponent<Water2D>().enabled);
		Assert.True(lake.GetComponent<LineRenderer>().enabled);
	}
}
