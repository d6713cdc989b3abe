/*
 * Plays the AudioSource on the same object once after a delay, fading in and out over fadeTime
 * seconds at the SFX volume. Each Play cancels the previous fade and sound.
 */
using UnityEngine;
using System.Collections;

public class FadingGuide : MonoBehaviour
{
    AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    public void Play(float delay, float length, float fadeTime)
    {
        StopAllCoroutines();
        source.Stop();
        StartCoroutine(fade(delay, length, fadeTime));
    }

    IEnumerator fade(float delay, float length, float fadeTime)
    {
        yield return new WaitForSeconds(delay);
        float volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.SFX);
        float time = 0;
        source.volume = 0;
        source.Play();
        // With length 3 and fadeTime 1, the gain is 0.5 at 0.5 s, full from 1 s to 2 s and 0.5
        // again at 2.5 s. A length under twice fadeTime never reaches full volume.
        while (time < length)
        {
            // fades in at the start and out at the end
            source.volume = volume * Mathf.Clamp(time / fadeTime, 0, 1) * Mathf.Clamp((length - time) / fadeTime, 0, 1);
            time += Time.deltaTime;
            yield return null;
        }
        source.Stop();
    }
}
