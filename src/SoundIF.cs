using UnityEngine;

/// <summary>
/// FSM -> SoundManager
/// </summary>
public class SoundIF : MonoBehaviour
{
    /// <summary>
    /// SE再生.
    /// </summary>
    /// <param name="audioID">オーディオID.</param>
	public void PlaySE(string audioID)
	{
		// Each method only passes the request on to SoundManager.Instance; how an unknown ID is
		// handled is left to SoundManager.
		SoundManager.Instance.PlaySE(audioID);
	}

    /// <summary>
    /// BGM再生.
    /// </summary>
    /// <param name="audioID">オーディオID.</param>
	public void PlayBGM(string audioID)
	{
		SoundManager.Instance.PlayBGM(audioID);
	}

    /// <summary>
    /// BGM停止.
    /// </summary>
    /// <param name="audioID">オーディオID.</param>
	public void StopBGM(string audioID)
	{
		// The ID is passed through to StopBGM.
		SoundManager.Instance.StopBGM(audioID);
	}
}
