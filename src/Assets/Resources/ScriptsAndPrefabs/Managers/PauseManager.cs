/*
 * Holds the paused flag in a singleton that survives scene loads; any later instance destroys its
 * own object. TogglePause needs that instance and sets SettingsManager's isSettingsScreen to the
 * new isPaused value.
 */
using UnityEngine;

public class PauseManager : MonoBehaviour
{
    public static PauseManager _instance;
    public bool isPaused;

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

    //the in-game settings are shown while the game is paused
    public static void TogglePause()
    {
        _instance.isPaused = !_instance.isPaused;
        SettingsManager.settings.isSettingsScreen = _instance.isPaused;
    }
}
