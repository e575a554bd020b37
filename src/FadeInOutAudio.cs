using UnityEngine;

/// <summary>
/// Fades this object's music in toward NGUIExample.MaxVolume while EnableMusic is true, and out to
/// 0 when it is false.
/// </summary>
public class FadeInOutAudio : MonoBehaviour {
	public bool EnableMusic = true;
	
	AudioSource Music;
	
	void Awake () {
		Music = GetComponent<AudioSource>();
	}
	
	void Update () {
		if (EnableMusic) {
			if (Music.volume < NGUIExample.MaxVolume) {
				Music.volume += 0.4f * Time.deltaTime;
			}
		} else if (Music.volume > 0) {
			Music.volume -= 0.7f * Time.deltaTime;
		}
	}
}
