/*
 * Shows a full-screen background, keeps the screen awake, and after three seconds fades to
 * MainMenu unless a fade is already running.
 */
using UnityEngine;

using System.Collections;

using MadLevelManager;



	
	public class SplashToMenu : MonoBehaviour {
		public Texture2D background;

		void Start() {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			StartCoroutine(Wait());
		}

		void OnGUI() {
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background, ScaleMode.StretchToFill);
		}

		IEnumerator Wait () {
			yield return new WaitForSeconds(3.0f);
			if(!AutoFade.Fading) AutoFade.LoadLevel ("MainMenu", 0.4f, 0.1f, Color.black);
		}
	}
