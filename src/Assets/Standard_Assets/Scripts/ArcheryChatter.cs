/*
 * Fades the AudioSource on the same object in and out. FadeIn starts it if it isn't playing, and
 * Update then ramps its volume towards the ambient setting read by SetVolume. FadeOut ramps it to
 * silence without stopping it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ArcheryChatter : MonoBehaviour {

	public float fadeTime = 1f;							//seconds from silent to full volume
	private AudioSource source;
	private float volume;
	private bool isFadedIn;

	void Awake () {
		source = GetComponent<AudioSource>();
		source.volume = 0;
	}

	void Update () {
		float target = isFadedIn ? volume : 0;
		// The step makes a full fade last fadeTime seconds: volume 0.8, fadeTime 1 and 0.02 s
		// frames add 0.016 a frame, 50 frames in all. volume stays 0 until SetVolume is called, so
		// nothing is heard before then.
		float step = volume * Time.deltaTime / fadeTime;
		if (source.volume < target) {
			source.volume = Mathf.Clamp(source.volume + step, 0, target);
		}
		else {
			source.volume = Mathf.Clamp(source.volume - step, target, volume);
		}
	}

	public void FadeIn () {
		isFadedIn = true;
		if (!source.isPlaying) {
			source.Play();
		}
	}

	public void FadeOut () {
		isFadedIn = false;
	}

	//volume from the settings
	public void SetVolume () {
		volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.AMBIENT);
	}
}
