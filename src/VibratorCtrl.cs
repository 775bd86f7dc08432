using UnityEngine;

/// <summary>
/// Sounds and vibration, each while its setting is on.
/// </summary>
public class VibratorCtrl : MonoBehaviour
{
	public static VibratorCtrl instance;

	public AudioSource audioSource;

	public AudioClip[] clips;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Plays the clip of that name.
	/// </summary>
	public void playSound(string clipName)
	{
		if (!PlayerData.Instance.musicTrigger.Value)
		{
			return;
		}
		foreach (AudioClip clip in clips)
		{
			if (clip.name == clipName)
			{
				audioSource.clip = clip;
				audioSource.Play();
			}
		}
	}

	public void setVibrator()
	{
		if (PlayerData.Instance.vibratorTrigger.Value)
		{
			Handheld.Vibrate();
		}
	}
}
