/*
 * A persistent singleton that speaks the help for the current screen. ReadInfo finds
 * ScreenManager's current screen in screens and plays the clip at the same index at voice volume,
 * and StopReading stops it.
 */
using UnityEngine;

public class InfoManager : MonoBehaviour
{
    public static InfoManager _instance;
    //the info clip of each screen
    public string[] screens;
    public AudioClip[] infoClips;

    private AudioSource source;

    void Awake()
    {
        if (_instance == null)
        {
            DontDestroyOnLoad(gameObject);
            _instance = this;
            // Only the surviving instance fetches its AudioSource.
            source = GetComponent<AudioSource>();
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }

    public bool isPlaying()
    {
        return source.isPlaying;
    }

    public static void ReadInfo()
    {
        // IndexOf returns -1 for a screen that is not in the list, and indexing infoClips with -1
        // then throws.
        int screen = System.Array.IndexOf(_instance.screens, ScreenManager.Instance().currentScreen);
        _instance.source.clip = _instance.infoClips[screen];
        _instance.source.volume = SettingsManager.settings.getVolume(SettingsManager.VolumeType.VOICE);
        _instance.source.Play();
    }

    public static void StopReading()
    {
        _instance.source.Stop();
    }
}
