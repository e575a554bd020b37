// The host example's scenes: built in code as loading a scene would, with only the objects, tags
// and fields that the game's scripts look up. Sounds are silent clips, pictures blank textures.
using System;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		// These scene names are the ones the game's scripts load by name. Level scenes are "Level
		// 1" to "Level 9".
		Engine.AddScene("Splash", Splash);
		Engine.AddScene("MainMenu", MainMenu);
		Engine.AddScene("LevelSelect", LevelSelect);
		Engine.AddScene("LoadingFromLevelSelectToLEVEL", () => Loading<LoadingBarToLevel>());
		Engine.AddScene("LoadingToLevelSelect", () => Loading<LoadingBarToSelectScreen>());
		for (int i = 1; i <= 9; i++) {
			// The copy gives each lambda its own number. Without it, every lambda would share the
			// loop variable and see 10 once the loop ends.
			int level = i;
			Engine.AddScene("Level " + level, () => Level(level));
		}
	}

	/// <summary>
	/// The parent is set before the position, so x and y are world coordinates; z is always 0.
	/// </summary>
	static GameObject Obj(string name, string tag = "Untagged", float x = 0, float y = 0, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// Gives a fresh untagged object at the origin, under parent if one is given, holding a new T.
	/// </summary>
	static T Add<T>(string name, GameObject parent = null) where T : Component, new()
	{
		return Obj(name, parent: parent).AddComponent<T>();
	}

	static AudioClip Clip(string name, float length = 1f) { return new AudioClip(name, length); }

	/// <summary>
	/// Adds a looping 60-second clip on a new AudioSource; nothing here starts it playing.
	/// </summary>
	static void Music(GameObject go, string clip)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = Clip(clip, 60);
		source.loop = true;
	}

	static UIButton Button(string name, Action tap, GameObject parent = null)
	{
		UIButton button = Add<UIButton>(name, parent);
		button.onClick.Add(tap);
		return button;
	}

	/// <summary>
	/// A panel starts inactive, with a TweenScale so it can be scaled in and out. Being a UIWidget,
	/// it appears as "panel NAME" in Program's show output.
	/// </summary>
	static UIWidget Panel(string name)
	{
		UIWidget panel = Add<UIWidget>(name);
		panel.gameObject.AddComponent<TweenScale>();
		panel.gameObject.SetActive(false);
		return panel;
	}

	/// <summary>
	/// Makes a trigger box 1 wide and, by default, 40 high at y 1, a tall column that a player at
	/// almost any height passes through on its way along x.
	/// </summary>
	static GameObject Trigger(string name, string tag, float x, float y = 1, float height = 40)
	{
		GameObject go = Obj(name, tag, x, y);
		Collider2D box = go.AddComponent<Collider2D>();
		box.isTrigger = true;
		box.size = new Vector2(1, height);
		return go;
	}

	static void Splash()
	{
		Add<SplashToMenu>("Splash").background = new Texture2D(1, 1);
		Add<GUITexture>("Logo").texture = new Texture2D(1536, 1024);
		GameObject.Find("Logo").AddComponent<ScaleGUITexture>();
	}

	static void MainMenu()
	{
		// The loader shares the "Music" object with the menu music, and the Start button calls
		// straight into it.
		LoadLoadingBarFromMainToLevelSelect loader = Obj("Music").AddComponent<LoadLoadingBarFromMainToLevelSelect>();
		Music(loader.gameObject, "MenuMusic");
		GameObject menu = Obj("Menu");
		NGUIExample m = menu.AddComponent<NGUIExample>();
		m.popSound = Clip("Pop", 0.2f);
		m.startPanel = Add<UIPanel>("StartPanel");
		m.StartButton = Button("Start", loader.StartButtonPressed);
		m.ExitButton = Button("Exit", m.ExitGame);
		m.GUIDEPanel = Add<UIPanel>("Guide");
		m.TotalTimeLabel = Add<UILabel>("TotalTime");
		m.TotalScoreLabel = Add<UILabel>("TotalScore");
		m.TotalDeathLabel = Add<UILabel>("TotalDeaths");
		m.StatusLabel = Add<UILabel>("Status");
		m.settingsWidget = Panel("SettingsPanel");
		m.settingsButton = Button("Settings", m.showSettingsWidget);
		// Close buttons are children of their panel. While the panel is inactive they are inactive
		// too, so UIButton.OnClick ignores taps on them.
		Button("SettingsClose", m.HideSettingsWidget, m.settingsWidget.gameObject);
		m.bar = Add<UISlider>("Volume", m.settingsWidget.gameObject);
		m.switchOnButton = Button("SoundOn", m.switchONOFFAudio, m.settingsWidget.gameObject);
		m.switchOffButton = Button("SoundOff", m.switchONOFFAudio, m.settingsWidget.gameObject);
		// Only one button of each on/off pair starts active.
		m.switchOffButton.gameObject.SetActive(false);
		m.switchOnButtonVibration = Button("VibrationOn", m.switchONOFFVibration, m.settingsWidget.gameObject);
		m.switchOffButtonVibration = Button("VibrationOff", m.switchONOFFVibration, m.settingsWidget.gameObject);
		m.switchOffButtonVibration.gameObject.SetActive(false);
		Button("PrivacyPolicy", m.PrivacyPolicy, m.settingsWidget.gameObject);
		m.PlayerWidget = Panel("PlayerPanel");
		m.PlayerButton = Button("Player", m.showPlayerWidget);
		Button("PlayerClose", m.HidePlayerWidget, m.PlayerWidget.gameObject);
		m.CreditsWidget = Panel("CreditsPanel");
		m.CreditsButton = Button("Credits", m.showCreditsWidget);
		Button("CreditsClose", m.hideCreditsWidget, m.CreditsWidget.gameObject);
		m.LeaderBoardWidget = Panel("LeaderBoardPanel");
		m.LeaderBoardButton = Button("LeaderBoard", m.showLeaderBoardWidget);
		Button("LeaderBoardClose", m.HideLeaderBoardWidget, m.LeaderBoardWidget.gameObject);
		Button("HighestScores", m.showHighestScoreLeaderBoardButtonPressed, m.LeaderBoardWidget.gameObject);
		Button("ShortestTimes", m.showShortestTimeLeaderBoardButtonPressed, m.LeaderBoardWidget.gameObject);
		Button("Achievements", m.ShowAchievementsButtonPressed, m.LeaderBoardWidget.gameObject);
	}

	static void LevelSelect()
	{
		LoadLoadingBarFromLevelSelectToLevel loader = Obj("Music").AddComponent<LoadLoadingBarFromLevelSelectToLevel>();
		Music(loader.gameObject, "LevelSelectMusic");
		for (int i = 1; i <= 9; i++) {
			int level = i;
			// Each button name matches its level's scene name, and a tap passes the captured
			// number to SelectLevel.
			Button("Level " + level, () => loader.SelectLevel(level));
		}
		Button("Start", loader.StartButtonPressed);
	}

	/// <summary>
	/// One builder serves both loading scenes, because both loader types take the same bar and two
	/// labels. It is called only with those two types, so any T other than LoadingBarToLevel takes
	/// the else branch.
	/// </summary>
	static void Loading<T>() where T : MonoBehaviour, new()
	{
		T loader = Obj("Loading").AddComponent<T>();
		UIProgressBar bar = Add<UIProgressBar>("Bar");
		UILabel percentage = Add<UILabel>("Percentage"), percentage2 = Add<UILabel>("Percentage2");
		if (loader is LoadingBarToLevel) {
			LoadingBarToLevel toLevel = loader as LoadingBarToLevel;
			toLevel.bar = bar; toLevel.LablePercentage = percentage; toLevel.LablePercentage2 = percentage2;
		} else {
			LoadingBarToSelectScreen toSelect = loader as LoadingBarToSelectScreen;
			toSelect.bar = bar; toSelect.LablePercentage = percentage; toSelect.LablePercentage2 = percentage2;
		}
	}

	static void Level(int level)
	{
		// Levels 5 and 9 use the flying player; the rest use the walking one.
		bool flying = level == 5 || level == 9;
		GameObject cam = Obj("Main Camera", "MainCamera");
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>();
		cam.AddComponent<GameCamera>();
		// The camera object also carries GameManager and Score, so those components live as long
		// as the camera does.
		GameManager gm = cam.AddComponent<GameManager>();
		Score score = cam.AddComponent<Score>();
		score.bar = Add<EnergyBar>("Lives");
		// EnergyBar.SetValueCurrent clamps into 0 to valueMax, so a level's lives can range from 0
		// to 5.
		score.bar.valueMax = 5;
		score.ScoreLabel = Add<UILabel>("Score");
		gm.TimeLabelOnMainScreen = Add<UILabel>("Time");
		gm.PauseMenu = Panel("PauseMenu");
		GameObject pause = gm.PauseMenu.gameObject;
		gm.PauseMenuScoreLabel = Add<UILabel>("PauseScore", pause);
		gm.PauseMenuTimeLabel = Add<UILabel>("PauseTime", pause);
		gm.PauseMenuDeathLabel = Add<UILabel>("PauseDeaths", pause);
		Button("Resume", gm.Resume, pause);
		Button("Exit", gm.Exit, pause);
		Button("Rate", gm.Rate, pause);
		Button("OtherGames", gm.ShowOtherGamesByDalnevel, pause);
		gm.GameOver = Panel("GameOver");
		Button("TryAgain", gm.TryAgain, gm.GameOver.gameObject);
		// Level 9 ends with the game-complete panel instead of the per-level score menu. Both end
		// screens get an Exit wired to gm.Exit.
		if (level != 9) {
			gm.ScoreMenu = Panel("ScoreMenu");
			gm.ScoreMenuScoreLabel = Add<UILabel>("LevelScore", gm.ScoreMenu.gameObject);
			gm.ScoreMenuTimeLabel = Add<UILabel>("LevelTime", gm.ScoreMenu.gameObject);
			gm.ScoreMenuDeathLabel = Add<UILabel>("LevelDeaths", gm.ScoreMenu.gameObject);
			Button("Exit", gm.Exit, gm.ScoreMenu.gameObject);
		} else {
			gm.GameCompletePanel = Panel("GameComplete");
			gm.GameCompleteMenuScoreLabel = Add<UILabel>("TotalScore", gm.GameCompletePanel.gameObject);
			gm.GameCompleteMenuTimeLabel = Add<UILabel>("TotalTime", gm.GameCompletePanel.gameObject);
			gm.GameCompleteMenuDeathLabel = Add<UILabel>("TotalDeaths", gm.GameCompletePanel.gameObject);
			Button("Exit", gm.Exit, gm.GameCompletePanel.gameObject);
		}
		// The background music is faded in and out by the FadeInOutAudio on this same object.
		GameObject ngui = Obj("NGUICam", "NGUICam");
		Music(ngui, "BackgroundMusic");
		ngui.AddComponent<FadeInOutAudio>();
		// These tags are how Program.Execute finds the stick and button for its commands.
		Obj("Joystick", "EASYJOYSTICK").AddComponent<EasyJoystick>();
		Obj("Button", "EASYBUTTON").AddComponent<EasyButton>();
		// The spawn point sits higher for the flying player.
		Obj("Spawn", "Spawn", 0, flying ? 5 : 1);
		Obj("CoinEffect", "CoinEffect").AddComponent<ParticleSystem>();
		Music(Obj("WaterPlane", "WATERPLANE"), "Water");

		// The course runs along x, so a player moving right meets, in order: checkpoint 10, coins
		// 14 and 16, candy 20, zoom out 30, zoom in 40, destroyer 50, lake 60, approach 80, finish
		// 90.
		Trigger("Checkpoint", "Checkpoint", 10);
		Trigger("Coin", "Coin", 14);
		Trigger("Coin", "Coin", 16);
		// The candy's blast effect is a child of its trigger.
		Add<ParticleSystem>("CandyBlast", Trigger("Candy", "Candy", 20));
		Trigger("ZoomOut", "CamZoomOut", 30);
		Trigger("ZoomIn", "CamZoomIn", 40);
		// The destroyer is 4 high at y -20, far below the ground, so only something that falls
		// reaches it.
		Trigger("Destroyer", "Destroyer", 50, -20, 4);
		GameObject lake = Obj("Lake", "Untagged", 60, 1);
		lake.AddComponent<Water2D>();
		lake.AddComponent<Renderer>();
		lake.AddComponent<LineRenderer>();
		lake.AddComponent<IsSeenByCamLakes>();
		Trigger("ApproachingLevelEnd", "ApproachingLevelEnd", 80);
		Trigger("Finish", "Finish", 90);
		// The level music plays on the source tagged "SoundObject" that its controller fades in from 0.
		GameObject musicArea = Trigger("Music", "SoundObject", 90);
		musicArea.AddComponent<AudioSource>().volume = 0;
		LoadersAndMusicController music = musicArea.AddComponent<LoadersAndMusicController>();
		// There is one clip for each of the nine levels.
		music.levelMusic1 = Clip("levelMusic1", 60); music.levelMusic2 = Clip("levelMusic2", 60); music.levelMusic3 = Clip("levelMusic3", 60);
		music.levelMusic4 = Clip("levelMusic4", 60); music.levelMusic5 = Clip("levelMusic5", 60); music.levelMusic6 = Clip("levelMusic6", 60);
		music.levelMusic7 = Clip("levelMusic7", 60); music.levelMusic8 = Clip("levelMusic8", 60); music.levelMusic9 = Clip("levelMusic9", 60);
		music.levelFinishMusic = Clip("levelFinishMusic", 8);

		// On flying levels both the name and the tag are "PlayerFly", which Program.PlayerObject
		// falls back to.
		GameObject player = Obj(flying ? "PlayerFly" : "Player", flying ? "PlayerFly" : "Player");
		player.AddComponent<Rigidbody2D>();
		// CharacterControllerEvsanor puts the feet at y minus half the box height. A walker
		// spawned at y 1 with height 2 therefore has its feet at 0, which is the top of the ground
		// below, centred at -0.5 and 1 high.
		player.AddComponent<Collider2D>().size = new Vector2(1, flying ? 1 : 2);
		player.AddComponent<Animator>();
		player.AddComponent<AudioSource>();
		Add<ParticleSystem>("Heal", player);
		if (flying) {
			PlayerFly fly = player.AddComponent<PlayerFly>();
			fly.LevelEndMusic = Clip("LevelEnd", 8);
			fly.CoughSound = Clip("Cough");
			fly.coinSound = Clip("Coin");
			fly.JetPack = Obj("JetPack", parent: player);
			Add<HTSpriteSheet>("TextEffect", player);
			// The smoke monster starts behind the spawn at x -5 and is widened to 6 across.
			GameObject smoke = Trigger("SmokeMonster", "SmokeMonster", -5, 2);
			smoke.GetComponent<Collider2D>().size = new Vector2(6, 40);
			// The saw is a short trigger at x 45, up at y 6 where the flying player moves, and it
			// carries the InstaKill component.
			Trigger("Saw", "Untagged", 45, 6, 2).AddComponent<InstaKill>().buzz = Clip("Buzz");
		} else {
			player.AddComponent<CharacterControllerEvsanor>();
			Player walker = player.AddComponent<Player>();
			walker.LevelEndMusic = Clip("LevelEnd", 8);
			walker.coinSound = Clip("Coin");
			walker.jumpSound = Clip("Jump");
			walker.run = Clip("Run", 0.3f);
			Add<ParticleSystem>("Sleep", player);
			Add<ParticleSystem>("SpawnAnim", player);
			Add<ParticleSystem>("JumpAnim", player);
			// The ground is 400 wide around x 150, so it spans x -50 to 350 and lies under every
			// trigger on the course.
			GameObject ground = Obj("Ground", "Untagged", 150, -0.5f);
			ground.AddComponent<Collider2D>().size = new Vector2(400, 1);
		}
		// GameManager gets a prefab made from the finished player object.
		gm.player = Engine.MakePrefab(player);
	}
}
