using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
    //Character
    private CharacterControllerEvsanor _controller;

    private bool _isFacingRight;
    private float _normalizedHorizontalSpeed;
    private float MaxSpeed = 12f;
    private float SpeedAccelerationOnGround = 3f;
    private float SpeedAccelerationInAir = 4f;

    // Joystick and button
    EasyJoystick JOYSTICK;
    EasyButton BUTTON;

    Animator anim;
    //GameManager reference
    GameManager manager;
    Score scoreScript;
    //Time Controls
    private System.TimeSpan timeSpan;
    private System.TimeSpan timeSpanLevels;

    //Control Player Movement
    public static bool enableMovement = false;

    //Level End Music
    public AudioClip LevelEndMusic;
    //Water plane sounds and joystic fix
    private GameObject[] waterplanes;

    private float TimeIdleElapsed;

    //time interval for running sound
    private float RunCooler = 0.3f;

    //level end sound(for coins)
    public AudioClip coinSound;
    public AudioClip jumpSound;

    //run sound
    public AudioClip run;
    private AudioSource audioSRC;

    private GameObject[] ZoomInObjs;
    private GameObject[] ZoomOutObjs;
    private ParticleSystem CoinEffect;

    private bool scale;
    private Vector3 localScale;

    private ParticleSystem[] ParticleList;
    private ParticleSystem SleepParticle;
    private ParticleSystem HealParticle;
    private ParticleSystem JumpParticle;
    public ParticleSystem SpawnParticle;

    void Awake()
    {
        FloatingText.Show(string.Format("{0}", string.Empty), "PointStarText", new FromWorldPointTextPositioner(Camera.main, new Vector3(transform.position.x, transform.position.y, 0), 1.5f, 50));
        GetComponent<AudioSource>().spatialBlend = 0;
    }
    
    public void Start()
    {
        ZoomInObjs = GameObject.FindGameObjectsWithTag("CamZoomIn");
        ZoomOutObjs = GameObject.FindGameObjectsWithTag("CamZoomOut");

        audioSRC = GetComponent<AudioSource>();

        //Lower water plane and joystic bugs
        waterplanes = GameObject.FindGameObjectsWithTag("WATERPLANE");
        StartCoroutine(DelayWaterPlaneSoundsAndJoysticButton());

        manager = Camera.main.GetComponent<GameManager>();
        StartCoroutine(EnableMovementAfter2Secs());
        _controller = GetComponent<CharacterControllerEvsanor>();
        // Facing comes from the sign of the x scale, and Flip keeps the flag in step by negating
        // that scale.
        _isFacingRight = transform.localScale.x > 0;
       JOYSTICK = GameObject.FindGameObjectWithTag("EASYJOYSTICK").GetComponent<EasyJoystick>();
       BUTTON = GameObject.FindGameObjectWithTag("EASYBUTTON").GetComponent<EasyButton>();
       anim = GetComponent<Animator>();
       scoreScript = Camera.main.GetComponent<Score>();
       JOYSTICK.visible = false;
       // The controls stay hidden and disabled until the delayed coroutine turns them back on.
       BUTTON.enabled = false;

        TimeIdleElapsed = 0;

        CoinEffect = GameObject.FindGameObjectWithTag("CoinEffect").GetComponent<ParticleSystem>();
        scale = false;

        ParticleList = GetComponentsInChildren<ParticleSystem>();

        // Particle children are found by exact GameObject name. Sleep and Heal begin inactive and
        // are switched on only when played.
        foreach(ParticleSystem p in ParticleList)
        {
            if(p.name == "Sleep")
            {
                SleepParticle = p;
                SleepParticle.gameObject.SetActive(false);
            }
            if(p.name == "Heal")
            {
                HealParticle = p;
                HealParticle.gameObject.SetActive(false);
            }
            if(p.name == "SpawnAnim")
            {
                SpawnParticle = p;
            }
            if(p.name == "JumpAnim")
            {
                JumpParticle = p;
            }
        }
    }

    public void Update()
    {
        if(enableMovement)
        {
        HandleInput();

        //get speed depending on grounded or in air
        var movementFactor = _controller.State.IsGrounded ? SpeedAccelerationOnGround : SpeedAccelerationInAir; // how fast do we change direction?

        //set character speed
		var lerp = Mathf.Lerp(_controller.Velocity.x, _normalizedHorizontalSpeed * MaxSpeed, Time.deltaTime * movementFactor);
		 // Moves the horizontal velocity part of the way toward the joystick target each frame.
		 // Mathf.Lerp clamps t to 0..1, so at 60 fps on the ground t = 0.0167 * 3 = 0.05. Starting
		 // from rest toward 12, the first frame gives 0.6. The air factor of 4 turns slightly
		 // faster.
		 _controller.SetHorizontalForce(lerp);

        anim.SetBool("EnableIdlePause", false);
         //if running Set Speed Parameter in animator for character
         if(lerp > 1.2f || lerp < -1.2f)
         {
            // A speed above 1.2 in either direction counts as running. Anything slower falls to
            // the idle branch, which also drives the sleep timer.
            anim.SetFloat("Speed", Mathf.Abs(lerp));
             TimeIdleElapsed = 0;
             anim.SetBool("EnableIdlePause", false);
            //play running sound
             SleepParticle.gameObject.SetActive(false);
             SleepParticle.Stop();
            // Counts down and clamps to exactly 0, because runSound only plays when RunTimer == 0.
            // With RunCooler at 0.3 the step sound restarts at most once every 0.3 seconds.
            if(RunTimer > 0)
            RunTimer -= Time.deltaTime;
            else
            RunTimer = 0;

            if(_controller.State.IsGrounded)
            {
             GetComponent<AudioSource>().clip = run;
             GetComponent<AudioSource>().volume = 0.07f;
             GetComponent<AudioSource>().pitch = 1.5f;
             runSound();
            }

            

         }
         //if Idle, Set Speed Parameter in animator to 0. And Play animation after 3.5 seconds.
         else
         {
             anim.SetFloat("Speed", 0);
             TimeIdleElapsed += Time.deltaTime;
             // The idle pose and sleep particles start only after 3.5 continuous seconds below
             // running speed while grounded. Running or jumping resets the count.
             if(TimeIdleElapsed > 3.5f && _controller.State.IsGrounded)
             {
             anim.SetBool("EnableIdlePause", true);
             SleepParticle.gameObject.SetActive(true);
             SleepParticle.Play();
             }
         }
        }

    }

    /// <summary>
    /// Sets direction and speed of the players
    /// </summary>
    void HandleInput()
    {
        if (JOYSTICK.JoystickAxis.x > 0)
        {
            _normalizedHorizontalSpeed = 1;
            if (!_isFacingRight)
            {
                Flip(); 
            }
        }
        else if (JOYSTICK.JoystickAxis.x < 0) 
        {
            _normalizedHorizontalSpeed = -1;
            if (_isFacingRight)
            {
                Flip();
            }
            
        }
        else
        {
            _normalizedHorizontalSpeed = 0;
        }
            if(BUTTON.buttonState == EasyButton.ButtonState.Press)
            {
                if(_controller.CanJump)
                {
                _controller.Jump();
                JumpParticle.Play();
                audioSRC.pitch = 1.5f;
                audioSRC.PlayOneShot(jumpSound);

                TimeIdleElapsed = 0;
                SleepParticle.gameObject.SetActive(false);
                SleepParticle.Stop();
                }
            }
    }

    /// <summary>
    /// FLips the character direction
    /// </summary>
    void Flip()
    {
        // Mirrors the sprite by negating x scale. Any child effects flip with it.
        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        _isFacingRight = transform.localScale.x > 0;
    }

    public void ControlMovement(bool move)
    {
        enableMovement = move;
    }

    private IEnumerator EnableMovementAfter2Secs()
    {

        enableMovement = false;
        // Movement unlocks at 2.5 seconds, but the joystick and button stay hidden until
        // DelayWaterPlaneSoundsAndJoysticButton finishes at 3 seconds.
        yield return new WaitForSeconds(2.5f);
        enableMovement = true;
    }

    /// <summary>
    /// Plays the level complete animation
    /// </summary>
    public void PlayLevelFinishAnimation()
    {
        // The player turns to face the camera for the finish animation. DelayAndReset turns it
        // back after 10 seconds, one second after the score menu appears at 9 seconds.
        transform.eulerAngles = Vector3.up * 240;
        GameCamera.isZoomed = true;

        //animation
        anim.Play("FinishLevel");

        StartCoroutine(DelayAndReset());
    }

    /// <summary>
    /// Resets the player rotation and camera position aand rotation
    /// </summary>
    private IEnumerator DelayAndReset()
    {
        yield return new WaitForSeconds(10);
        transform.eulerAngles = Vector3.up * 180;
		
		StartCoroutine(Camera.main.GetComponent<GameCamera>().ResetCamLocationAndRotation());
        GameCamera.isZoomed = false;
    }

  

    /// <summary>
    /// Sets the horizontal speed and movement to zero when the level is finished
    /// </summary>
    public void SetSpeedToZero()
    {
        _controller.SetHorizontalForce(0);
        //Mark current level as completed
        if (MadLevelManager.MadLevel.HasNext(MadLevelManager.MadLevel.Type.Level))
        {
            // The completion mark is written only when another level follows.
            MadLevelManager.MadLevelProfile.SetCompleted(MadLevelManager.MadLevel.currentLevelName, true);
        }
    }

    private void OnTriggerEnter2D(Collider2D c)
    {
        switch (c.tag)
        {
            //Check point script
            case "Checkpoint":
                // The checkpoint is deactivated after use, so each one sets the respawn position
                // only once.
                manager.SetCheckpoint(transform.position);
                c.gameObject.SetActive(false);
                break;

                //Level End Trigger
            case "Finish":
                //play music and disable joystick and button
                 Play2DClipAtPoint(LevelEndMusic);
                GameObject.FindGameObjectWithTag("NGUICam").GetComponent<FadeInOutAudio>().EnableMusic = false;

                JOYSTICK.visible = false;
                BUTTON.enabled = false;

                //animation
                PlayLevelFinishAnimation();

                //disable movement, speed = 0, hide levele end trigger and set playerActive to false.
                enableMovement = false;
                SetSpeedToZero();
                // Hiding the finish trigger keeps the level-end sequence from starting twice.
                NGUITools.SetActive(c.gameObject, false);
                manager.PlayerActive = false;
                StartCoroutine(delayAndShowScoreMenu());
                scoreScript.SaveScoreAtLevelEndAndSetStars();
                break;

                //Enemy collision
            case "Destroyer":
                // The zoom triggers turn off their colliders when entered. They are re-enabled
                // before the player is removed so they fire again after respawn.
                foreach (GameObject g in ZoomInObjs)
                {
                    g.GetComponent<Collider2D>().enabled = true;
                }
                foreach (GameObject g in ZoomOutObjs)
                {
                    g.GetComponent<Collider2D>().enabled = true;
                }
                scoreScript.Damage();
                ControlMovement(false);
                // Destroy takes effect at the end of the frame, so the ad call below still runs on
                // this instance.
                Destroy(gameObject);
                manager.ShowInterstitialAd();
                break;
                
                //approaching level end trigger
            case "ApproachingLevelEnd":
				//auto walk  
                Camera.main.GetComponent<GameCamera>().SetEndApproaching();
                enableMovement = false;
                // With input off, a fixed force of 7 walks the player to the finish trigger. The
                // animator gets the same speed so the run cycle plays.
                _controller.SetHorizontalForce(7);
                anim.SetFloat("Speed", Mathf.Abs(7));

                FloatingText.Show(MadLevelManager.MadLevel.currentLevelName + " COMPLETE! \n+10 BONUS", "CheckPointText", new CenteredTextPositioner(0.05f));
                scoreScript.ScorePoints(10);
                break;

                //coin collectble
            case "Coin":
                scoreScript.ScorePoints(5);
                FloatingText.Show(string.Format("+{0}", 5), "PointStarText", new FromWorldPointTextPositioner(Camera.main, new Vector3(c.transform.position.x, c.transform.position.y, 0), 1.5f, 50));
                CoinEffect.transform.position = c.transform.position;
                CoinEffect.Play();
                c.gameObject.SetActive(false);
                Play2DClipAtPoint(coinSound);
                             
                break;

                //candy collectable
            case "Candy":

                FloatingText.Show(string.Format("+{0}", "Life"), "PointStarText", new FromWorldPointTextPositioner(Camera.main, new Vector3(c.transform.position.x, c.transform.position.y,0), 1.5f, 50));

                // Turning off the collider first means the candy grants its life only once, even
                // though the object stays visible during the one-second fade.
                c.GetComponent<Collider2D>().enabled = false;

                StartCoroutine(FadeOutCandy(c));

                // Adds one life to the bar's current value.
                scoreScript.bar.SetValueCurrent(scoreScript.bar.valueCurrent + 1);

                //Candy particle effect and sound
                c.GetComponentInChildren<ParticleSystem>().Play();

                Play2DClipAtPoint(coinSound);

                //HealParticle animation
                StartCoroutine(StopHealingParticle());
                // StopHealingParticle hides the heal effect two seconds after it starts.
                HealParticle.gameObject.SetActive(true);
                HealParticle.Play();
                break;

                //ZOOM OUT
            case "CamZoomOut":
                StartCoroutine(ZoomOut(c));
                // Disabling the collider stops the zoom coroutine from starting again while the
                // player is still inside the trigger.
                c.GetComponent<Collider2D>().enabled = false;
                break;

                //ZOOM IN
            case "CamZoomIn":
                StartCoroutine(ZoomIn(c));
                c.GetComponent<Collider2D>().enabled = false;
                break;
        }
    }

    /// <summary>
    /// Shows the score menu with number of deaths, time played and game score
    /// </summary>
    private IEnumerator delayAndShowScoreMenu()
    {
        yield return new WaitForSeconds(9); 
        // "Level 9" is treated as the last level. It shows totals across all levels instead of the
        // per-level score menu.
        if (MadLevelManager.MadLevel.currentLevelName != "Level 9")
        {
            manager.ResetTweener(manager.ScoreMenu);
            manager.EnableWidget(manager.ScoreMenu);
            timeSpanLevels = System.TimeSpan.FromSeconds(PlayerPrefs.GetFloat(MadLevelManager.MadLevel.currentLevelName + "Time"));

            manager.ScoreMenuDeathLabel.text = PlayerPrefs.GetInt(MadLevelManager.MadLevel.currentLevelName + "DeathCount").ToString();
            manager.ScoreMenuScoreLabel.text = PlayerPrefs.GetInt(MadLevelManager.MadLevel.currentLevelName + "Score").ToString();

            // Only the Hours component is shown, so a TimeSpan of a day or more drops the days.
            manager.ScoreMenuTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpanLevels.Hours, timeSpanLevels.Minutes, timeSpanLevels.Seconds);

            BUTTON.enabled = false;
            JOYSTICK.enabled = false;

        }
        else
        {
            manager.showHideGameCompletePanel();
            //calculate total game time,total deaths and score
            int deaths = 0;
            int totalSCore = 0;
            float time = 0;

            // The keys are built as "Level " + number + suffix for levels 1 to 9. A level with no
            // saved key adds 0.
            for (int i = 1; i <= GameManager.levelCount; i++)
            {
                deaths += PlayerPrefs.GetInt("Level " + i + "DeathCount");
                totalSCore += PlayerPrefs.GetInt("Level " + i + "Score");
                time += PlayerPrefs.GetFloat("Level " + i + "Time");
            }
            timeSpan = System.TimeSpan.FromSeconds(time);

            manager.GameCompleteMenuDeathLabel.text = deaths.ToString();
            manager.GameCompleteMenuScoreLabel.text = totalSCore.ToString();
            manager.GameCompleteMenuTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);

            BUTTON.enabled = false;
            JOYSTICK.enabled = false;
        }
        manager.ShowInterstitialAd();
    }

    /// <summary>
    /// Delays the water plane sound and user joystic so it would be centered again.
    /// Waterplanes are meant to play the sound on Start() at 000. This is fix since
    /// we move our game so sounds wont sync.
    /// </summary>
    private IEnumerator DelayWaterPlaneSoundsAndJoysticButton()
    {
        foreach (GameObject g in waterplanes)
        {
            // Water sounds stay muted for three seconds after Start and then resume together.
            g.GetComponent<AudioSource>().mute = true;
        }
        yield return new WaitForSeconds(3);
        foreach (GameObject g in waterplanes)
        {
            g.GetComponent<AudioSource>().mute = false;
        }

        //fix joystick, not sure why it has problems with the sprite renderer default values.
        JOYSTICK.visible = true;
        BUTTON.enabled = true;
    }

    /// <summary>
    /// Fades out the candy with lerp animation for one second and disables it
    /// </summary>
    private IEnumerator FadeOutCandy(Collider2D c)
    {
        var startTime = Time.time;

        while (Time.time < startTime + 1f)
        {
            // Moves the scale 20% of the way toward the localScale field each frame for one
            // second, then the candy is deactivated.
            c.transform.localScale = Vector3.Lerp(c.transform.localScale, localScale, 0.2f);
            c.transform.GetComponentInChildren<ParticleSystem>().startSize = Mathf.Lerp(5.29f, 0, 0.9f);
            yield return null;
        }
        c.gameObject.SetActive(false);
    }

    private IEnumerator StopHealingParticle()
    {
        yield return new WaitForSeconds(2f);
        HealParticle.gameObject.SetActive(false);
        HealParticle.Stop();
    }

    /// <summary>
    /// Zooms the camera out, do an abstract zoom out animation and zoom in towards the character again.
    /// </summary>
    private IEnumerator ZoomOut(Collider2D c)
    {
        // The zoom-out animation runs only from the close zoom of 5. From any other size it just
        // waits and snaps to 25. Each frame closes 10% of the remaining gap, so the speed follows
        // the frame rate: 5 becomes 7 on the first frame.
        if (Camera.main.orthographicSize == 5.0f)
        {
            enableMovement = false;
            _controller.SetHorizontalForce(0);
            anim.SetFloat("Speed", 0);
            var startTime = Time.time;
            while (Time.time < startTime + 2f)
            {
                Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 25.0f, 0.1f);
                yield return null;
            }
        }
        yield return new WaitForSeconds(0.5f);
        // Snaps to the exact size after the eased approach, because later zoom checks compare
        // orthographicSize with ==.
        Camera.main.orthographicSize = 25f;
        StartCoroutine(ZoomInAlittle());
    }

    /// <summary>
    /// Zooms the Camera in after zoom out
    /// </summary>
    private IEnumerator ZoomInAlittle()
    {
        yield return new WaitForSeconds(0);
        var startTime = Time.time;
        while (Time.time < startTime + 2f)
        {
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 12.0f, 0.1f);
            yield return null;
        }
        // Setting the exact 12 lets ZoomIn's equality check match later. Movement returns only
        // here, after the full out-and-in sequence.
        Camera.main.orthographicSize = 12.0f;
        enableMovement = true;
    }

    /// <summary>
    /// Zooms the camera in directly
    /// </summary>
    private IEnumerator ZoomIn(Collider2D c)
    {
        // Zooms in smoothly only from the size 12 left by ZoomInAlittle. Otherwise it waits one
        // second and snaps to 5.
        if (Camera.main.orthographicSize == 12.0f)
        {
            var startTime = Time.time;
            while (Time.time < startTime + 2f)
            {
                Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 5.0f, 0.1f);
                yield return null;
            }
        }
        yield return new WaitForSeconds(1);
        Camera.main.orthographicSize = 5.0f;
    }

    private float RunTimer = 0;

    /// <summary>
    /// Fucntion to play the run sound
    /// </summary>

    void runSound()
    {
        // An exact equality test works here because Update writes a literal 0 once the countdown
        // runs out.
        if (RunTimer == 0)
        {
            GetComponent<AudioSource>().Play();
            RunTimer = RunCooler;
        }
    }

    /// <summary>
    /// Plays a 2D audio clip on a temporary audio object that is destroyed when the clip ends
    /// </summary>
    /// <param name="clip"></param>
    public void Play2DClipAtPoint(AudioClip clip)
    {
        GameObject tempAudio = new GameObject("TempAudio");
        AudioSource aSource       = tempAudio.AddComponent<AudioSource>();
        aSource.clip                = clip;
        aSource.volume              = 0.7f;
        aSource.spatialBlend        = 0.0f;
        aSource.Play();
        // The temporary object lives exactly as long as the clip, so overlapping coin sounds each
        // get their own source.
        GameObject.Destroy(tempAudio, clip.length);
    }



}
