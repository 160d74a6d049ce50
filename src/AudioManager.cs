using UnityEngine;

/// <summary>
/// Plays the game's sounds by name, loaded from Resources.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour {

	public static AudioManager instance;

	AudioSource audioSource;

	void Awake () {
		instance = this;
		audioSource = GetComponent<AudioSource>();
	}

	public void Play (string name) {
		audioSource.PlayOneShot(Resources.Load<AudioClip>(name));
	}
}
