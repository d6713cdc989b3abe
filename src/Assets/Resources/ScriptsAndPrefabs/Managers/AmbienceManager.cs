/*
 * Keeps one ambience AudioSource across scene loads: the first instance to wake persists, and any
 * later one destroys its own object. ChangeAmbience loops a new clip at the ambient volume from
 * the settings, and ApplyVolume reapplies that volume. Both are static and go through _instance,
 * so an instance must have woken first.
 */
using UnityEngine;

public class AmbienceManager : MonoBehaviour
{
    public static AmbienceManager _instance;

    void Awake()
    {
        if (_instance == null)
        {
            DontDestroyOnLoad(gameObject);
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }

    public static void ChangeAmbience(AudioClip ambience)
    {
        AudioSource source = _instance.GetComponent<AudioSource>();
        source.clip = ambience;
        source.loop = true;
        source.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.AMBIENT);
        source.Play();
    }

    public static void ApplyVolume()
    {
        _instance.GetComponent<AudioSource>().volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.AMBIENT);
    }
}
