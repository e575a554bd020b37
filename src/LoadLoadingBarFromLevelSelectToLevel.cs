using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the music in up to NGUIExample.MaxVolume. After StartButtonPressed it fades out and loads
/// the loading scene 1 s later.
/// </summary>
public class LoadLoadingBarFromLevelSelectToLevel : MonoBehaviour {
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
	
	// A level's button records the picked level for LoadingBarToLevel and the level music.
	public void SelectLevel(int level) {
		PlayerPrefs.SetString("LevelSelected", "Level " + level);
		GameManager.currentLevel = level;
	}
	
	public void StartButtonPressed() {
		isLoadingNextScene = true;
		
		StartCoroutine(SecondDelayForFadesToStart());
	}
	
	void fadeIn() {
		if (Music.volume < NGUIExample.MaxVolume) {
			// 0.2 per second, so going from 0 to 1 takes 5 s.
			Music.volume += 0.2f * Time.deltaTime;
		}
	}
	void fadeOut() {
			if (Music.volume > 0) {
				// 0.7 per second, so from 1 the volume is near 0.3 when the load starts 1 s later.
				Music.volume -= 0.7f * Time.deltaTime;
			}
	}
	
	IEnumerator SecondDelayForFadesToStart() {
		yield return new WaitForSeconds (1f);
		
		if (!AutoFade.Fading) { 
			AutoFade.LoadLevel("LoadingFromLevelSelectToLEVEL", 0.4F, 0.1F, Color.black); 
		}
	}
	
}
