/*
 * Picks this object's looping clip from GameManager.currentLevel and starts it after 0.5 s. Each
 * frame it fades a second source, found by the SoundObject tag, up to NGUIExample.MaxVolume + 0.1
 * at 0.4 per second. When an object tagged Player enters its trigger, it switches to the level
 * finish clip.
 */
using UnityEngine;
using System.Collections;

public class LoadersAndMusicController : MonoBehaviour {
	
	bool isLoadingNextScene;
	private AudioSource audioSrc;
	
	public AudioClip levelMusic1;
	public AudioClip levelMusic2;
	public AudioClip levelMusic3;
	public AudioClip levelMusic4;
	public AudioClip levelMusic5;
	public AudioClip levelMusic6;
	public AudioClip levelMusic7;
	public AudioClip levelMusic8;
	public AudioClip levelMusic9;
	
	public AudioClip levelFinishMusic;
	
	public static bool StopMusic = false;
	
	Transform LevelMain;
	
	// Use this for initialization
	void Awake () {
		audioSrc = GameObject.FindGameObjectWithTag("SoundObject").GetComponent<AudioSource>();
		isLoadingNextScene = false;
	}
	
	void Start() {
		GetComponent<AudioSource>().loop = true;
				
		// A currentLevel outside 1–9 leaves whatever clip the source already had.
		switch(GameManager.currentLevel) {
			case 1:
				GetComponent<AudioSource>().clip = levelMusic1;
			break;
			case 2:
				GetComponent<AudioSource>().clip = levelMusic2;
				break;
			case 3:
				GetComponent<AudioSource>().clip = levelMusic3;
				break;
			case 4:
				GetComponent<AudioSource> ().clip = levelMusic4;
				break;
			case 5:
				GetComponent<AudioSource> ().clip = levelMusic5;
				break;
			case 6:
				GetComponent<AudioSource> ().clip = levelMusic6;
				break;
			case 7:
				GetComponent<AudioSource> ().clip = levelMusic7;
				break;
			case 8:
				GetComponent<AudioSource> ().clip = levelMusic8;
				break;
			case 9:
				GetComponent<AudioSource> ().clip = levelMusic9;
				break;
		}
		
		StopMusic = false;
		
		GetComponent<AudioSource>().PlayDelayed(0.5f);

	}
	
	// Update is called once per frame
	void Update () {
		if (!isLoadingNextScene) {
			fadeIn ();
		} else {
			fadeOut ();
		}
	}

	void fadeIn() {
		if (audioSrc.volume < NGUIExample.MaxVolume + 0.1f) {
			audioSrc.volume += 0.4f * Time.deltaTime;
		}
	}
	
	void fadeOut() {
		if (audioSrc.volume > 0) {
			audioSrc.volume -= 0.7f * Time.deltaTime;
		}
	}
	
	/// <summary>
	/// After 1 s, starts a black AutoFade to the named scene unless a fade is already running.
	/// </summary>
	IEnumerator SecondDelayForFadesToStart(string Level) {
		yield return new WaitForSeconds (1f);
		
		if (!AutoFade.Fading) { 
			AutoFade.LoadLevel ( Level, 0.4F, 0.1F, Color.black); 
		}
	}
	
	void OnTriggerEnter2D (Collider2D c) {
		if(c.tag == "Player") {
			// The source's loop flag is still set, so the finish clip keeps repeating.
			GetComponent<AudioSource>().clip = levelFinishMusic;
			GetComponent<AudioSource>().Play();	
		}
	}
	
}
