// Stand-in of the Unity engine, not Unity: camera, sound, animation, particles and GUI. Nothing is
// drawn and no sound is played; each keeps the state that a script sets and reads back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>The camera on the active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
					if (go.GetComponent<Camera>()) return go.GetComponent<Camera>();
				return null;
			}
		}

		/// <summary>Orthographic projection to pixels, with y up from the bottom of the screen.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float halfHeight = Screen.height / 2f;
			return new Vector3((p.x - c.x) / orthographicSize * halfHeight + Screen.width / 2f, (p.y - c.y) / orthographicSize * halfHeight + halfHeight, p.z - c.z);
		}

		/// <summary>Sends OnBecameVisible and OnBecameInvisible to objects with an enabled Renderer that come into or leave the main camera's view; a disabled one reports nothing.</summary>
		internal static void CheckVisibility()
		{
			Camera cam = main;
			foreach (GameObject go in Engine.Objects()) {
				Renderer r = go.GetComponent<Renderer>();
				if (!r || !r.enabled) continue;
				Vector3 p = cam ? cam.WorldToScreenPoint(go.transform.position) : new Vector3(-1, -1, 0);
				bool seen = p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
				if (seen == Engine.visible.Contains(go)) continue;
				if (seen) Engine.visible.Add(go); else Engine.visible.Remove(go);
				go.SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}
	}

	/// <summary>A silent clip of a length, made by the host.</summary>
	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f, spatialBlend = 1f;
		public bool loop, mute;
		float m_Volume = 1f;
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt;

		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		/// <summary>From Play, or the end of PlayDelayed's delay, until the clip ends, or for ever when it loops.</summary>
		public bool isPlaying { get { return playing && clip != null && Time.time >= startedAt && (loop || Time.time < startedAt + clip.length); } }

		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float delay)
		{
			playing = true;
			startedAt = Time.time + delay;
		}

		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip clip) { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Object.Destroy(go, clip != null ? clip.length : 0f);
		}
	}

	public class Animator : Behaviour
	{
		[NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
		[NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
		[NonSerialized] public string state;

		public void SetBool(string name, bool value) { bools[name] = value; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
		public void Play(string stateName) { state = stateName; }
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		[NonSerialized] bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class LineRenderer : Renderer { }

	public class Texture : Object
	{
		public int width, height;
	}

	/// <summary>A blank placeholder picture of a size.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
	}

	/// <summary>Draws nothing; the texts of the labels drawn in the last frame are in Engine.Drawn.</summary>
	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void Label(Rect position, string text, string style) { Engine.Drawn.Add(text); }
	}
}
