// Stand-in for the AudioController sound library (declarations; behaviour to come).
using UnityEngine;

public class AudioController : MonoBehaviour {
	public static AudioObject Play(string audioID) { throw new System.NotImplementedException(); }
	public static AudioObject PlayMusic(string audioID) { throw new System.NotImplementedException(); }
	public static float GetGlobalVolume() { throw new System.NotImplementedException(); }
}
public class AudioObject : MonoBehaviour {
	public string audioID;
	public bool isFadingOut { get { throw new System.NotImplementedException(); } }
	public void FadeIn(float fadeInTime) { throw new System.NotImplementedException(); }
	public void FadeOut(float fadeOutLength) { throw new System.NotImplementedException(); }
	public void Stop(float fadeOutLength, float startToFadeTime) { throw new System.NotImplementedException(); }
}
