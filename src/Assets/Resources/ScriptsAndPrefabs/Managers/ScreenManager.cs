using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenManager : MonoBehaviour
{
    private static ScreenManager _instance;
    public string mainMenu = "MainMenu";
    //the scene of each game, indexed by SaveLoadManager.Games
    public string[] games = new string[(int)SaveLoadManager.Games.MAX_COUNT];
    public string currentScreen;
    public bool inGame;

    private List<string> previousScreens = new List<string>();

    public static ScreenManager Instance()
    {
        return _instance;
    }

    /// <summary>
    /// the first instance survives scene loads and becomes the one all static calls use; any later
    /// copy destroys itself
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            DontDestroyOnLoad(gameObject);
            _instance = this;
            // only the first instance sets this here, from the screen named in the inspector
            inGame = System.Array.IndexOf(games, currentScreen) >= 0;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// pops the most recent screen from the history; with an empty history it goes to mainMenu
    /// </summary>
    public static void Back()
    {
        string screen = _instance.mainMenu;
        if (_instance.previousScreens.Count > 0)
        {
            screen = _instance.previousScreens[_instance.previousScreens.Count - 1];
            _instance.previousScreens.RemoveAt(_instance.previousScreens.Count - 1);
        }
        _instance.show(screen);
    }

    //the game starts again after its tutorial
    public static void BackFromTutorial()
    {
        SettingsManager.settings.state = SettingsManager.GameState.NEW_GAME_FROM_TUTORIAL;
        _instance.show(_instance.currentScreen);
    }

    /// <summary>
    /// with the history cleared, a later Back from this screen stays on mainMenu
    /// </summary>
    public static void DelayedLoadMain()
    {
        _instance.previousScreens.Clear();
        _instance.show(_instance.mainMenu);
    }

    public static void LoadScreen(string screen, bool keepPrevious)
    {
        // pushes the screen being left, so Back returns to it
        if (keepPrevious)
            _instance.previousScreens.Add(_instance.currentScreen);
        _instance.show(screen);
    }

    void show(string screen)
    {
        currentScreen = screen;
        inGame = System.Array.IndexOf(games, screen) >= 0;
        // unpaused before loading so the new scene never starts paused
        PauseManager._instance.isPaused = false;
        SceneManager.LoadScene(screen);
    }
}
