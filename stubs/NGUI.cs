// Replaces the NGUI plug-in (not NGUI): the widgets, buttons, sliders, tweens and helpers the
// game's scripts call. Nothing is drawn; a host taps a button through OnClick.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour { }

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIPanel : MonoBehaviour { }

public class UIButton : MonoBehaviour
{
	public List<Action> onClick = new List<Action>();

	/// <summary>A tap: runs the handlers the scene wired, unless the button is disabled or hidden.</summary>
	public void OnClick()
	{
		if (!NGUITools.GetActive(this)) return;
		foreach (Action handler in onClick.ToArray()) handler();
	}
}

public class UIProgressBar : MonoBehaviour
{
	public float value = 1f;
}

public class UISlider : UIProgressBar { }

/// <summary>Scales its object from "from" to "to" over duration seconds of real time, forward or back.</summary>
public class TweenScale : MonoBehaviour
{
	public Vector3 from = Vector3.zero, to = Vector3.one;
	public float duration = 0.3f;
	float factor, direction;

	public void PlayForward() { direction = 1f; }
	public void PlayReverse() { direction = -1f; }

	void Update()
	{
		if (direction == 0f) return;
		factor = Mathf.Clamp01(factor + direction * Time.unscaledDeltaTime / duration);
		transform.localScale = Vector3.Lerp(from, to, factor);
		if (factor == 0f || factor == 1f) direction = 0f;
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
	public static bool GetActive(GameObject go) { return go && go.activeInHierarchy; }
	public static bool GetActive(Behaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }
}
