/*
 * Fades this object's music in from silence after a 0.5 s delayed start. When the start button is
 * pressed, it fades the music out at 0.7 per second and, after 1 s, starts a black AutoFade to the
 * LevelSelect scene.
 */
using UnityEngine;
using System.Collections;

public class LoadLoadingBarFromMainToLevelSelect : MonoBehaviour {
	AudioSource Music;
	
	bool isLoadingNextScene;

	
	// Use this for initialization
	void Awake () {
		isLoadingNextScene = false;
		Music = GetComponent<AudioSource> ();
		Music.volume = 0;
	}
	
	void Start() {
		Music.PlayDelayed(0.5f);
	}
	
	// Update is called once per frame
	void Update () {
		if (!isLoadingNextScene) {
			fadeIn ();
		} else {
			fadeOut ();
		}
	}
	
	public void StartButtonPressed() {
		isLoadingNextScene = true;
		
		StartCoroutine(SecondDelayForFadesToStart());
	}
	
	void fadeIn() {
			// AudioSource clamps volume at 1, so this uncapped increase levels off there.
			Music.volume += 0.2f * Time.deltaTime;
	}
	void fadeOut() {
			if (Music.volume > 0) {
				Music.volume -= 0.7f * Time.deltaTime;
			}
	}
	
	IEnumerator SecondDelayForFadesToStart() {
		yield return new WaitForSeconds (1f);
		
		if (!AutoFade.Fading) { 
			AutoFade.LoadLevel ("LevelSelect", 0.4F, 0.1F, Color.black); 
		}
	}
	
}
