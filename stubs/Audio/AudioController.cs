// Stand-in for the AudioController sound library (the sound device, plain: nothing is heard). The controller in
// the scene holds the ids it can play; each sound is an AudioObject on a child object of the controller, whose
// volume the fades change over the frames, and which is destroyed when it has played out or faded out.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour {
	/// <summary>The host's: the ids this controller holds (its items on the prefab).</summary>
	public List<string> audioIDs = new List<string>();
	/// <summary>The host's: how long an SE plays (the clips are missing); music plays until it is stopped.</summary>
	public float clipLength = 1f;
	public float volume = 1f;

	public static AudioObject Play(string audioID) { return Controller().Create(audioID, false); }
	public static AudioObject PlayMusic(string audioID) { return Controller().Create(audioID, true); }
	public static float GetGlobalVolume() { return Controller().volume; }

	static AudioController Controller() { return FindObjectOfType<AudioController>(); }

	/// <summary>An unknown id gives null with a warning.</summary>
	AudioObject Create(string audioID, bool music) {
		if (!audioIDs.Contains(audioID)) {
			Debug.LogWarning("Audio item with name '" + audioID + "' does not exist");
			return null;
		}
		var go = new GameObject(audioID);
		go.transform.parent = transform;
		AudioObject audio = go.AddComponent<AudioObject>();
		audio.audioID = audioID;
		audio.length = music ? float.MaxValue : clipLength;
		return audio;
	}
}

/// <summary>One sound playing: its volume (0 to 1) follows the fades, and it ends at its length or when faded out.</summary>
public class AudioObject : MonoBehaviour {
	public string audioID;
	public float volume = 1f;
	internal float length;
	float time, fadeSpeed, stopAt = -1f, stopFade;
	bool fadingOut;

	public bool isFadingOut { get { return fadingOut; } }
	public void FadeIn(float fadeInTime) {
		volume = 0f;
		fadeSpeed = 1f / fadeInTime;
	}
	public void FadeOut(float fadeOutLength) {
		fadingOut = true;
		fadeSpeed = -volume / fadeOutLength;
	}
	/// <summary>Starts fading out after startToFadeTime.</summary>
	public void Stop(float fadeOutLength, float startToFadeTime) {
		stopAt = time + startToFadeTime;
		stopFade = fadeOutLength;
	}

	void Update() {
		time += Time.deltaTime;
		if (stopAt >= 0f && time >= stopAt) {
			stopAt = -1f;
			FadeOut(stopFade);
		}
		volume = Mathf.Clamp01(volume + fadeSpeed * Time.deltaTime);
		if (time >= length || (fadingOut && volume <= 0f)) { Destroy(gameObject); }
	}
}
