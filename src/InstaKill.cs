using UnityEngine;
using System.Collections;

/// <summary>
/// Trigger that damages objects tagged "PlayerFly", plays the buzz clip and raises
/// PlayerFly.buzzSawHit for 0.75 s.
/// </summary>
public class InstaKill : MonoBehaviour {
	
	
    Score scoreScript;
    Rigidbody2D playerRigidBody;

   	public AudioClip buzz;
	
	void Start () {
		// Expects a Score component on the main camera.
		scoreScript = Camera.main.GetComponent<Score>();
	}
	
	public void OnTriggerEnter2D (Collider2D c) {
		if(c.tag == "PlayerFly") {
			scoreScript.Damage();
			
			playerRigidBody = c.GetComponent<Rigidbody2D>();
						
			Play2DClipAtPoint(buzz);
			
			StartCoroutine(EnableShake());
		}
	}
	
	static float lastHitTime;
	
	IEnumerator EnableShake() {
		// The flag is static and shared by every saw, so only the latest hit's coroutine clears it.
		PlayerFly.buzzSawHit = true;
		float hitTime = lastHitTime = Time.time;
		
		yield return new WaitForSeconds(0.75f);
		
		if(lastHitTime == hitTime)
			PlayerFly.buzzSawHit = false;
	}
	
	public void Play2DClipAtPoint(AudioClip clip) {
 
		GameObject go = new GameObject("TempAudio"); //Create the temp object
		AudioSource source = go.AddComponent<AudioSource>(); //Add an AudioSource
		source.clip = clip; //Set the clip
		source.volume = 0.7f; //Set the volume
		source.spatialBlend = 0.0f; //Enable 2D sound
		source.Play(); //Start playing
		Destroy(go, clip.length); //Destroy the object after clip duration
		
	}
}
