/*
 * Builds the hub scene: the persistent settings and save managers, the 3D cue object with one
 * border source and four corner sources, the audio, ambience, info, pause and screen managers, the
 * overlay canvas, the border animation and an ASyncLoader. Start sets Game before calling Build,
 * and Build uses it both as the ScreenManager's current screen and as the loader's scene to load.
 * InfoManager's screens are the game names followed by MainMenu and SettingsMenu, each paired with
 * a placeholder clip at the same index. Every game builder calls NumberReader to add the shared
 * number voice.
 */
using StandIn;
using UnityEngine;
using UnityEngine.UI;

// The hub's lasting objects, as the hub's first scene holds them; its ASyncLoader then loads the game's scene.
public static class HubScene
{
    /// <summary>
    /// Must be set before Build runs; Start assigns it from the command line.
    /// </summary>
    public static string Game;

    /// <summary>
    /// The corner order used by index throughout: 0 Back top-left, 1 Info top-right, 2 Visibility
    /// bottom-left, 3 Settings bottom-right, as the positions below give.
    /// </summary>
    static readonly string[] corners = { "Back", "Info", "Visibility", "Settings" };

    public static void Build()
    {
        Scenes.Add<SettingsManager>("SettingsManager");
        Scenes.Add<SaveLoadManager>("SaveLoadManager");

        ThreeDCeption threeD = Scenes.Add<ThreeDCeption>("ThreeDCeption");
        threeD.borderSource = Scenes.Obj("BorderSource", null, threeD.transform).AddComponent<AudioSource>();
        for (int i = 0; i < 4; i++)
        {
            threeD.CornerSources[i] = Scenes.Obj(corners[i] + "Corner", null, threeD.transform).AddComponent<AudioSource>();
            // Even indices (Back, Visibility) pan fully left and odd ones (Info, Settings) fully
            // right, matching the side of the screen their buttons sit on.
            threeD.CornerSources[i].panStereo = i % 2 == 0 ? -1 : 1;
        }

        AudioManager audio = Scenes.Add<AudioManager>("AudioManager");
        for (int i = 0; i < 4; i++) audio.gameObject.AddComponent<AudioSource>();
        Scenes.Add<AudioSource>("AmbienceManager").gameObject.AddComponent<AmbienceManager>();

        InfoManager info = Scenes.Add<AudioSource>("InfoManager").gameObject.AddComponent<InfoManager>();
        // Game names fill indices 0 to Count-1 and the two menus follow, so with six games there
        // are eight screens and MainMenu is at index 6.
        info.screens = new string[Scenes.Games.Count + 2];
        Scenes.Games.Keys.CopyTo(info.screens, 0);
        info.screens[Scenes.Games.Count] = "MainMenu";
        info.screens[Scenes.Games.Count + 1] = "SettingsMenu";
        info.infoClips = new AudioClip[info.screens.Length];
        // infoClips[i] belongs to screens[i]; InfoManager.ReadInfo finds the current screen's
        // index in screens and plays the clip at that index.
        for (int i = 0; i < info.screens.Length; i++) info.infoClips[i] = Scenes.Clip("info" + info.screens[i], 3f);

        Scenes.Add<PauseManager>("PauseManager");
        ScreenManager screens = Scenes.Add<ScreenManager>("ScreenManager");
        // Indexed by the SaveLoadManager.Games values, so each enum value maps to the scene name
        // of its game.
        screens.games[(int)SaveLoadManager.Games.SLOT_MACHINE] = "SlotMachine";
        screens.games[(int)SaveLoadManager.Games.ARCHERY] = "Archery";
        screens.games[(int)SaveLoadManager.Games.HUNT] = "Hunt";
        screens.games[(int)SaveLoadManager.Games.LABYRINTH] = "Labyrinth";
        screens.games[(int)SaveLoadManager.Games.MEMORY] = "Memory";
        screens.games[(int)SaveLoadManager.Games.BLOCKS] = "Blocks";
        screens.currentScreen = Game;

        // the overlay canvas: four corner buttons with their pulses, and the black screen of the visual aids
        GameObject canvas = Scenes.Obj("GlobalOverlay");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<CanvasScaler>();
        OverlayScale scale = canvas.AddComponent<OverlayScale>();
        canvas.AddComponent<AudioSource>();
        GlobalOverlay overlay = canvas.AddComponent<GlobalOverlay>();
        OverlayAnimation animation = canvas.AddComponent<OverlayAnimation>();
        overlay.isSingleton = true;
        // No arrays are given, so only the overlay's null AudioClip fields get placeholders.
        Scenes.FillClips(overlay);
        overlay.visualAidsOn = new Sprite { name = "visualAidsOn" };
        overlay.visualAidsOff = new Sprite { name = "visualAidsOff" };
        overlay.buttons = new GameObject[4];
        GameObject[] pulses = new GameObject[4];
        scale.overlayButtons = new RectTransform[4];
        scale.pulses = new RectTransform[4];
        Animator[] animators = new Animator[4];
        for (int i = 0; i < 4; i++)
        {
            Image button = Scenes.Image(corners[i], canvas.transform);
            animators[i] = button.gameObject.AddComponent<Animator>();
            overlay.buttons[i] = button.gameObject;
            scale.overlayButtons[i] = button.GetComponent<RectTransform>();
            scale.overlayButtons[i].sizeDelta = new Vector2(120, 120);
            // Buttons are 120 units square at x ±580 and y ±300; their pulses are 77 units square
            // at ±600 and ±320, 20 units further out on both axes.
            scale.overlayButtons[i].anchoredPosition = new Vector2(i % 2 == 0 ? -580 : 580, i < 2 ? 300 : -300);
            pulses[i] = Scenes.Image(corners[i] + "Pulse", canvas.transform).gameObject;
            scale.pulses[i] = pulses[i].GetComponent<RectTransform>();
            scale.pulses[i].sizeDelta = new Vector2(77, 77);
            scale.pulses[i].anchoredPosition = new Vector2(i % 2 == 0 ? -600 : 600, i < 2 ? 320 : -320);
        }
        // Back and settings take buttons 0 and 3, and the pulses and animators below are assigned
        // by the same corner index.
        overlay.backButton = overlay.buttons[0];
        overlay.settingsButton = overlay.buttons[3];
        overlay.backPulse = pulses[0];
        overlay.infoPulse = pulses[1];
        overlay.visualAidsPulse = pulses[2];
        overlay.settingsPulse = pulses[3];
        overlay.infoAnimator = animators[1];
        animation.back = animators[0];
        animation.info = animators[1];
        animation.visibility = animators[2];
        animation.settings = animators[3];
        Image blackScreen = Scenes.Image("BlackScreen", canvas.transform);
        blackScreen.color = Color.black;
        overlay.BlackScreen = blackScreen.gameObject;
        Scenes.Obj("SettingsRepeatInstruction", null, canvas.transform).AddComponent<SettingsRepeatInstruction>();

        GameObject borderCanvas = Scenes.Obj("BorderCanvas");
        GameObject border = Scenes.Obj("BorderAnimation", null, borderCanvas.transform);
        border.AddComponent<RectTransform>();
        border.AddComponent<Animator>();
        border.AddComponent<BorderAnimation>().parentCanvas = borderCanvas;

        // the loader makes its objects (the pulsing blind check) and loads the game's scene beside the hub
        Image blindCheck = Host.Prefab(Scenes.Image("BlindCheck").gameObject).GetComponent<Image>();
        blindCheck.gameObject.AddComponent<BlindCheckAnim>();
        ASyncLoader loader = Scenes.Add<ASyncLoader>("ASyncLoader");
        loader.objectToLoad = new GameObject[] { blindCheck.gameObject };
        // The scene is loaded by its name, one of the Scenes.Games keys.
        loader.sceneToLoad = Game;
    }

    // the object tagged NumberReader, with the voice source and the number clips, for every game scene
    public static NumberReader NumberReader()
    {
        // The AudioSource is added first on the same object, and NumberReader takes its source
        // from that object in Awake.
        NumberReader reader = Scenes.Add<AudioSource>("NumberReader", "NumberReader").gameObject.AddComponent<NumberReader>();
        // 20 clips fill numbers 0 to 19 and 10 fill tens; hundred, thousand, million, billion and
        // point get one placeholder each.
        Scenes.FillClips(reader, ("numbers", 20), ("tens", 10));
        return reader;
    }
}
