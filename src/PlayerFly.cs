/*
 * Drives the flying player: each physics step turns the joystick axis into a small position offset
 * and a tilt, and trigger contacts dispatch on the other collider's tag to scoring, damage,
 * checkpoints, camera zoom and the level-finish sequence. Score and health go through the Score
 * component on the main camera, and checkpoints, menus and ads through the GameManager there. The
 * static enableMovement flag is shared with other scripts such as SmokeMonster, which only chases
 * while it is true; Start clears it and a coroutine sets it again after 2.5 seconds. Once the
 * finish sequence starts, isPlayingLevelEndAnimation stops joystick movement.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class PlayerFly : MonoBehaviour {
	private EasyJoystick JOYSTICK;
	/// <summary>
	/// Last nonzero direction of each joystick axis as +1 or -1; they keep their value while the
	/// stick is centred.
	/// </summary>
	float _normalizedHorizontalSpeedX;
	float _normalizedHorizontalSpeedY;
	
	float x;
	float y;
	Animator anim;
	
	GameManager manager;
	Score scoreScript;

	public AudioClip LevelEndMusic;
    public AudioClip CoughSound;
	public static bool enableMovement;

	ParticleSystem CoinEffect;
	public AudioClip coinSound;
	ParticleSystem HealParticle;
	GameObject Explosion;
	HTSpriteSheet TextEffect;

	AudioSource audioSRC;

	bool scale = false;

    ParticleSystem[] ParticleList;

    TimeSpan timeSpan;
    TimeSpan timeSpanLevels;

	Vector3 localScale;

	public GameObject JetPack;

    bool isPlayingLevelEndAnimation;
    public static bool buzzSawHit;

    void Awake() {
        FloatingText.Show(string.Format("{0}", ""), "PointStarText", new FromWorldPointTextPositioner(Camera.main, new Vector3(this.transform.position.x, this.transform.position.y, 0), 1.5f, 50));
    }

	// Use this for initialization
	void Start () {
        buzzSawHit = false;
        isPlayingLevelEndAnimation = false;
		JOYSTICK = GameObject.FindGameObjectWithTag("EASYJOYSTICK").GetComponent<EasyJoystick>();
		anim = GetComponent<Animator>();
		x = y = 0;
		manager = Camera.main.GetComponent<GameManager>();
		scoreScript = Camera.main.GetComponent<Score>();
		CoinEffect = GameObject.FindGameObjectWithTag("CoinEffect").GetComponent<ParticleSystem>();
		scale = false;

		anim.Play("Flying");

		TextEffect = GetComponentInChildren<HTSpriteSheet>();
		TextEffect.waittingTime = 3f;

		audioSRC = GetComponent<AudioSource>();

		StartCoroutine(EnableMovementAfter2Secs());
		JOYSTICK.visible = false;

        ParticleList = GetComponentsInChildren<ParticleSystem>();
        
        // HealParticle is the child particle system named exactly Heal; without one it stays null
        // and the SetActive call below throws.
        foreach (ParticleSystem p in ParticleList)
        {
            if (p.name == "Heal")
            {
                HealParticle = p;
            }
        }
		HealParticle.gameObject.SetActive(false);
	}
	
	void FixedUpdate () 
	{
        if (!isPlayingLevelEndAnimation)
        {
            if (JOYSTICK.JoystickAxis.y > 0) {
                _normalizedHorizontalSpeedY = 1;
            }
            if (JOYSTICK.JoystickAxis.y < 0) {
                _normalizedHorizontalSpeedY = -1;
            }
            if (JOYSTICK.JoystickAxis.x > 0) {
                _normalizedHorizontalSpeedX = 1;
            }
            if (JOYSTICK.JoystickAxis.x < 0) {
                _normalizedHorizontalSpeedX = -1;
            }

            // Lerp nudges the raw axis slightly toward the stored direction: with axis.y 0.5,
            // direction 1 and a 0.02 step, y = 0.5 + 0.5 * 0.02 = 0.51, and the division by 10
            // below moves the body 0.051 units that step.
            y = Mathf.Lerp(JOYSTICK.JoystickAxis.y, _normalizedHorizontalSpeedY, Time.fixedDeltaTime);
            x = Mathf.Lerp(JOYSTICK.JoystickAxis.x, _normalizedHorizontalSpeedX, Time.deltaTime);

            Vector3 pos = new Vector3(x / 10, y / 10, 0);
            GetComponent<Rigidbody2D>().MovePosition(transform.position + pos);

            if (!buzzSawHit)
            {
                // Tilts toward 28 degrees per unit of vertical input, so full up stick leans
                // toward 28 and full down toward -28; a centred stick then eases the angle back
                // toward zero.
                GetComponent<Rigidbody2D>().MoveRotation(Mathf.LerpAngle(GetComponent<Rigidbody2D>().rotation, y * 28, Time.deltaTime * 5));
                if (JOYSTICK.JoystickAxis == Vector2.zero)
                {
                    float lerp = GetComponent<Rigidbody2D>().rotation;
                    lerp = Mathf.LerpAngle(lerp, 0f, Time.deltaTime);
                    GetComponent<Rigidbody2D>().MoveRotation(lerp);
                }
            }
            else
            {
                // After a buzz-saw hit the joystick tilt is ignored, and the rotation is
                // recomputed from the negated current angle lerped toward 90 and scaled by 1.2.
                float lerp = GetComponent<Rigidbody2D>().rotation;
                lerp = Mathf.LerpAngle(-lerp, 90, Time.deltaTime);
                GetComponent<Rigidbody2D>().MoveRotation(lerp * 1.2f);
            }
        }
	}

	/// <summary>
	/// Dispatches on the tag of the trigger entered; most pickups and one-shot triggers are
	/// deactivated or have their collider disabled so the same object cannot fire again.
	/// </summary>
	void OnTriggerEnter2D(Collider2D c)
	{
		switch(c.tag)
		{
		case "Checkpoint":
			manager.SetCheckpoint(transform.position);
			c.gameObject.SetActive(false);
			break;
		
		case "Finish":
			Play2DClipAtPoint(LevelEndMusic);
			GameObject.FindGameObjectWithTag("NGUICam").GetComponent<FadeInOutAudio>().EnableMusic = false;

			JOYSTICK.visible = false;

			PlayLevelFinishAnimation();
			Player.enableMovement = false;

			// Completion is recorded only when another level follows.
			if (MadLevelManager.MadLevel.HasNext(MadLevelManager.MadLevel.Type.Level)) {
				MadLevelManager.MadLevelProfile.SetCompleted(MadLevelManager.MadLevel.currentLevelName, true);
			}
			
			NGUITools.SetActive(c.gameObject, false);
			
			manager.PlayerActive = false;
			
			StartCoroutine(delayAndShowScoreMenu());
			// Writes the per-level Time, Score and DeathCount keys that delayAndShowScoreMenu
			// reads after its nine-second wait.
			scoreScript.SaveScoreAtLevelEndAndSetStars();
			break;

		case "Destroyer":
			scoreScript.Damage();
			ControlMovement(false);
			Destroy(gameObject);
			break;
			
		//level end
		case "ApproachingLevelEnd":
			Camera.main.GetComponent<GameCamera>().SetEndApproaching();
			enableMovement = false;
			FloatingText.Show(MadLevelManager.MadLevel.currentLevelName + " COMPLETE! \n+10 BONUS", "CheckPointText", new CenteredTextPositioner(.05f));
			scoreScript.ScorePoints(10);
			break;
		
		case "Coin":
			scoreScript.ScorePoints(5);
			FloatingText.Show(string.Format("+{0}", 5), "PointStarText", new FromWorldPointTextPositioner(Camera.main, new Vector3(c.transform.position.x, c.transform.position.y, 0), 1.5f, 50));
			CoinEffect.transform.position = c.transform.position;
			CoinEffect.Play();
			c.gameObject.SetActive(false);
			Play2DClipAtPoint(coinSound);
			break;

		//Candy

		case "Candy":
			// + Life
			FloatingText.Show(string.Format("+{0}", "Life"), "PointStarText", new FromWorldPointTextPositioner(Camera.main, new Vector3(c.transform.position.x, c.transform.position.y, 0), 1.5f, 50));

			//turn of collider
			c.GetComponent<Collider2D>().enabled = false;

			StartCoroutine(FadeOutCandy(c)); 
			// Adds one unit of health to the energy bar, the same step Score.AddLife takes.
			scoreScript.bar.SetValueCurrent(scoreScript.bar.valueCurrent + 1);
			
			//start Candy blast
			c.GetComponentInChildren<ParticleSystem>().Play();

			//heal player and play Sound
			Play2DClipAtPoint(coinSound);

			// The healing particles play for two seconds before StopHealingParticle stops them.
			StartCoroutine(StopHealingParticle());
			HealParticle.Play();
            break;
		
		case "CamZoomOut":
			StartCoroutine(ZoomOut(c));
			c.GetComponent<Collider2D>().enabled = false;
			break;
		
		case "CamZoomIn":
			StartCoroutine(ZoomIn(c));
			c.GetComponent<Collider2D>().enabled = false;
			break;
		
		case "SmokeMonster":
			// Restarts the smoke timer so the first damage comes just after a full second inside.
			triggerEnterTime = 0;
			break;
        }
    }

    /// <summary>
    /// Seconds accumulated inside a smoke trigger since entry or the last damage tick.
    /// </summary>
    float triggerEnterTime;

	void OnTriggerStay2D(Collider2D c) {
		if(c.tag == "SmokeMonster") {
			// Counts up only for the smoke, not for other triggers the player stays in.
			triggerEnterTime += Time.deltaTime;

			// Every accumulated second in the smoke costs one health and plays a cough; once the
			// bar reads zero the player is destroyed and an interstitial ad is requested.
			if(triggerEnterTime > 1) {
				Play2DClipAtPoint(CoughSound);
				triggerEnterTime = 0;
				scoreScript.Damage();
			}
			if (scoreScript.bar.valueCurrent == 0) {
				Destroy(gameObject);
				manager.ShowInterstitialAd();
			}
		}
	}

	/// <summary>
	/// Zooms out only from an orthographic size of exactly 5; each frame for two seconds closes 10%
	/// of the gap to 20, so from 5 the first frame reaches 6.5. The size is then forced to 20, and
	/// ZoomInAlittle later settles it at 12.
	/// </summary>
	IEnumerator ZoomOut(Collider2D c) {
		//camera Zoom out
		if(Camera.main.orthographicSize == 5) {
			float startTime = Time.time;
			
			while(Time.time < startTime + 2) {
				Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 20, 0.1f);
				yield return null;
			}
		}

		StartCoroutine(ZoomInAlittle());

		yield return new WaitForSeconds(1f);

		Camera.main.orthographicSize = 20;
		StartCoroutine(ZoomInAlittle());
	}

	IEnumerator ZoomInAlittle() {
		yield return new WaitForSeconds(3f);
		
		float startTime = Time.time;
		
		while(Time.time < startTime + 2) {
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 12, 0.1f);
			yield return null;
		}
		Camera.main.orthographicSize = 12;
	}

	/// <summary>
	/// Zooms in only from exactly 12, the value ZoomInAlittle snaps to, easing toward 5 for two
	/// seconds and snapping to 5 one second later so a later ZoomOut's equality check can match.
	/// </summary>
	IEnumerator ZoomIn(Collider2D c) {
		//camera Zoom in
		if(Camera.main.orthographicSize == 12) {
			float startTime = Time.time;
			
			while(Time.time < startTime + 2) {
				Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 5, 0.1f);
				yield return null;
			}
		}
		yield return new WaitForSeconds(1f);
		Camera.main.orthographicSize = 5;
	}

	/// <summary>
	/// Setting isPlayingLevelEndAnimation inside LowerGirl halts FixedUpdate's movement; the
	/// 240-degree y rotation holds until DelayAndReset restores 180 after ten seconds.
	/// </summary>
	public void PlayLevelFinishAnimation() {
		JetPack.SetActive(false);
		StartCoroutine(LowerGirl());
		transform.eulerAngles = Vector3.up * 240;
		GameCamera.isZoomed = true;
		anim.Play("FinishLevel");
		StartCoroutine(DelayAndReset());
	}

	IEnumerator DelayAndReset() {
		yield return new WaitForSeconds(10.0f);
		this.transform.eulerAngles = Vector3.up * 180;
		StartCoroutine(Camera.main.GetComponent<GameCamera>().ResetCamLocationAndRotation());
		GameCamera.isZoomed = false;
	}
	
	/// <summary>
	/// Waits nine seconds, then fills either the per-level score menu or, for Level 9, the
	/// game-complete panel with totals over levels 1 to levelCount; keys never written read as 0.
	/// Times show as hours:minutes:seconds, so 3725 seconds displays 01:02:05.
	/// </summary>
	IEnumerator delayAndShowScoreMenu() {
		yield return new WaitForSeconds(9);

		if (MadLevelManager.MadLevel.currentLevelName != "Level 9") {
			//normal levels
			manager.ResetTweener(manager.ScoreMenu);
			manager.EnableWidget (manager.ScoreMenu);
			timeSpanLevels = TimeSpan.FromSeconds(PlayerPrefs.GetFloat(MadLevelManager.MadLevel.currentLevelName + "Time"));
			manager.ScoreMenuDeathLabel.text = PlayerPrefs.GetInt(MadLevelManager.MadLevel.currentLevelName + "DeathCount").ToString();
			manager.ScoreMenuScoreLabel.text = PlayerPrefs.GetInt(MadLevelManager.MadLevel.currentLevelName + "Score").ToString();
			manager.ScoreMenuTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpanLevels.Hours, timeSpanLevels.Minutes, timeSpanLevels.Seconds);
			JOYSTICK.enabled = false;
		}
		else {
			//level 9
			manager.showHideGameCompletePanel();
			
			int deathCount = 0;
			int score = 0;
			float time = 0;
			
			for (int i = 1; i <= GameManager.levelCount; i++) {
				deathCount += PlayerPrefs.GetInt("Level " + i + "DeathCount");
				score += PlayerPrefs.GetInt("Level " + i + "Score");
				time += PlayerPrefs.GetFloat("Level " + i + "Time");
				
			}
			timeSpan = TimeSpan.FromSeconds(time);
			manager.GameCompleteMenuDeathLabel.text = deathCount.ToString();
			manager.GameCompleteMenuScoreLabel.text = score.ToString();
			manager.GameCompleteMenuTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
			
			JOYSTICK.enabled = false;
		}
		
		//show interstitial ads while showing Result Panel
		manager.ShowInterstitialAd();
	}
	
	/// <summary>
	/// Writes the static flag, so the change applies to every script reading
	/// PlayerFly.enableMovement.
	/// </summary>
	public void ControlMovement(bool move)
	{
		enableMovement = move;
	}

	/// <summary>
	/// For one second, each frame scales the candy 20% of the way toward localScale, a field not
	/// assigned in this class and so still Vector3.zero, then deactivates it.
	/// </summary>
	IEnumerator FadeOutCandy(Collider2D c) {
		float startTime = Time.time;			
		
		while(Time.time < startTime + 1) {					
			c.transform.localScale = Vector3.Lerp(c.transform.localScale, localScale, 0.2f);
			c.transform.GetComponentInChildren<ParticleSystem>().startSize = Mathf.Lerp(5.29f, 0, 0.9f);
			
			yield return null;
		}
		c.gameObject.SetActive(false);
	}

	IEnumerator StopHealingParticle() {
		yield return new WaitForSeconds (2);
		HealParticle.Stop();
	}

	/// <summary>
	/// Started from Start; restores movement and shows the joystick after 2.5 seconds.
	/// </summary>
	IEnumerator EnableMovementAfter2Secs() {
		enableMovement = false;
		yield return new WaitForSeconds(2.5f);
		enableMovement = true;
		JOYSTICK.visible = true;
	}

	/// <summary>
	/// For five seconds eases the y position toward 3.4 and zeroes the body's rotation after each
	/// frame; with deltaTime 0.016, y = 8 moves to 8 + (3.4 - 8) * 0.032, about 7.85.
	/// </summary>
	IEnumerator LowerGirl() {
        isPlayingLevelEndAnimation = true;
		Vector3 pos = transform.position;
		
		float startTime = Time.time;
		
		while(Time.time < startTime + 5) {
			
			pos.y = Mathf.Lerp(pos.y, 3.4f, Time.deltaTime*2);
			transform.position = pos;
			yield return null;

			GetComponent<Rigidbody2D>().rotation = 0;
		}
	}

	/// <summary>
	/// Plays the clip fully 2D (spatialBlend 0) at 0.7 volume on a temporary object destroyed after
	/// clip.length seconds, so overlapping sounds each get their own source; the clip must not be
	/// null.
	/// </summary>
	public void Play2DClipAtPoint(AudioClip clip) {
		GameObject tempGo = new GameObject("TempAudio");
		AudioSource aSource = tempGo.AddComponent<AudioSource>();
		aSource.clip = clip;
		aSource.volume = .7f;
		aSource.spatialBlend = 0;
		aSource.Play();
		Destroy(tempGo, clip.length);
	}
}
