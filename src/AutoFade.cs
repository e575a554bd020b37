using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the screen to a colour, loads a level and fades back in. It lives through the load and
/// is gone after it; Fading is true the whole time.
/// </summary>
public class AutoFade : MonoBehaviour {
	static AutoFade m_Instance;
	
	bool m_Fading;
	public float Alpha;
	public Color FadeColor;
	
	public static bool Fading {
		get { return m_Instance && m_Instance.m_Fading; }
	}
	
	public static void LoadLevel(string level, float fadeOutTime, float fadeInTime, Color color) {
		GameObject fader = new GameObject("AutoFade");
		DontDestroyOnLoad(fader);
		m_Instance = fader.AddComponent<AutoFade>();
		m_Instance.FadeColor = color;
		m_Instance.m_Fading = true;
		m_Instance.StartCoroutine(m_Instance.Fade(level, fadeOutTime, fadeInTime));
	}
	
	IEnumerator Fade(string level, float fadeOutTime, float fadeInTime) {
		while (Alpha < 1f) {
			yield return null;
			Alpha = Mathf.Clamp01(Alpha + Time.deltaTime / fadeOutTime);
		}
		Application.LoadLevel(level);
		yield return null;
		while (Alpha > 0f) {
			yield return null;
			Alpha = Mathf.Clamp01(Alpha - Time.deltaTime / fadeInTime);
		}
		m_Fading = false;
		Destroy(gameObject);
	}
}
