/*
 * Checks the hub around the games: the keyboard shortcuts, the overlay's clicks, hovers and
 * animations, the border bounce, the saved volumes and scores, the number reader, the visual-aid
 * bonus and the audio manager's queues. Each test drives the running program with command strings
 * given to Play.Do, such as "key V", "wait 1" or "call <object> <method> <args>". It then checks
 * the text Play.Do returns, or the state of the scene's objects. Most tests call Begin first, so
 * they run inside a resumed slot machine. Play.Restart starts the game anew to show what survives
 * a restart.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HubTests
{
    /// <summary>
    /// looked up on every access, so after Play.Restart it finds the manager of the new scene
    /// </summary>
    static SM_GameManager Game { get { return GameObject.FindWithTag("GameManager").GetComponent<SM_GameManager>(); } }

    static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    /// <summary>
    /// turns each method text into a command for the named object, so Calls("NumberReader",
    /// "readNumber 0") gives "call NumberReader readNumber 0"
    /// </summary>
    static string[] Calls(string name, params string[] methods) { return methods.Select(m => "call " + name + " " + m).ToArray(); }

    /// <summary>
    /// keeps only the lines where NumberReader plays a clip and returns the last word of each, so
    /// "NumberReader plays tens2" yields "tens2"; the result is the spoken clips in order
    /// </summary>
    static string[] Spoken(string output)
    {
        return output.Split('\n').Where(l => l.Contains("NumberReader plays ")).Select(l => l.Split(' ').Last().Trim()).ToArray();
    }

    /// <summary>
    /// starts the slot machine in the CONTINUE state and waits 4 seconds before the test acts
    /// </summary>
    static void Begin()
    {
        Play.Start("SlotMachine", "CONTINUE");
        Play.Do("wait 4");
    }

    /// <summary>
    /// the return click is panned fully left (pan -1), and leaving clears ScreenManager's inGame
    /// flag
    /// </summary>
    [Fact]
    public void EscapeLeavesTheGame()
    {
        Begin();
        string said = Play.Do("key Escape", "wait 1");
        Assert.Contains("GlobalOverlay plays overlay_click_return pan -1", said);
        Assert.Contains("loads scene MainMenu", said);
        Assert.False(ScreenManager.Instance().inGame);
    }

    [Fact]
    public void IReadsTheInfoOfTheScreenShown()
    {
        Begin();
        Assert.Contains("InfoManager plays infoSlotMachine", Play.Do("key I"));
        Assert.True(InfoManager._instance.isPlaying());
        Assert.Contains("InfoManager plays infoMainMenu", Play.Do("key Escape", "wait 1", "key I"));
    }

    /// <summary>
    /// the first V turns the aids off, blacking the screen and swapping the corner button's sprite;
    /// a second V a second later turns them back on
    /// </summary>
    [Fact]
    public void VTogglesTheVisualAids()
    {
        Begin();
        Image button = Find<Image>("Visibility");
        Assert.Contains("VisibilityCorner plays visualAids_Off", Play.Do("key V"));
        Assert.True(GlobalOverlay._Instance.BlackScreen.activeSelf);
        Assert.Equal("visualAidsOff", button.sprite.name);
        Assert.Contains("VisibilityCorner plays visualAids_On", Play.Do("wait 1", "key V"));
        Assert.False(GlobalOverlay._Instance.BlackScreen.activeSelf);
        Assert.Equal("visualAidsOn", button.sprite.name);
    }

    /// <summary>
    /// in a game S pauses with the settings click; a second S while paused plays no click;
    /// Backspace leaves to MainMenu and unpauses; from the menu S loads the SettingsMenu scene
    /// without pausing
    /// </summary>
    [Fact]
    public void SPausesTheGameAndOpensTheSettingsMenuElsewhere()
    {
        Begin();
        Assert.Contains("GlobalOverlay plays overlay_click_settings", Play.Do("key S"));
        Assert.True(PauseManager._instance.isPaused);
        Assert.DoesNotContain("overlay_click_settings", Play.Do("key S"));
        Assert.Contains("loads scene MainMenu", Play.Do("key Backspace", "wait 0.1"));
        Assert.False(PauseManager._instance.isPaused);
        Assert.Contains("loads scene SettingsMenu", Play.Do("key S", "wait 1"));
        Assert.False(PauseManager._instance.isPaused);
        Assert.Contains("loads scene MainMenu", Play.Do("key Escape", "wait 1"));
    }

    /// <summary>
    /// 0.6 s between the first two clicks is more than half a second, so nothing is read; the third
    /// click comes 0.3 s after the second, which counts as a double click and reads the info
    /// </summary>
    [Fact]
    public void TwoClicksWithinHalfASecondAreADoubleClick()
    {
        Begin();
        Assert.DoesNotContain("infoSlotMachine", Play.Do("call GlobalOverlay OnClick 1", "wait 0.6", "call GlobalOverlay OnClick 1"));
        Assert.Contains("InfoManager plays infoSlotMachine", Play.Do("wait 0.3", "call GlobalOverlay OnClick 1"));
    }

    /// <summary>
    /// hovering button 3 whispers on SettingsCorner with pan 1, the side that button sits on
    /// </summary>
    [Fact]
    public void HoverWhispersTheButtonOnItsCorner()
    {
        Begin();
        Assert.Contains("SettingsCorner plays overlay_whisper_settings pan 1", Play.Do("call GlobalOverlay OnHover 3", "wait 0.3"));
    }

    /// <summary>
    /// the expected values agree with pan = 2x/1280 - 1 and pitch = 1 + y/720: x 5 gives -0.99 and
    /// y 700 gives 1.97, while x 1275 gives 0.99 and y 10 gives 1.01
    /// </summary>
    [Fact]
    public void BorderSoundBouncesWhereThePointerMeetsTheEdge()
    {
        Begin();
        // before the border volume is raised, touching the edge plays nothing
        Assert.DoesNotContain("edgeBounce", Play.Do("mouse 5 700"));
        Play.Do("mouse 640 360", "call SettingsManager SetVolume 1 BORDER");
        Assert.Contains("BorderSource plays edgeBounce pan -0.99 pitch 1.97", Play.Do("mouse 5 700"));
        // the bounce animation moves to the screen corner at (0, 720), beside where the pointer
        // met the edge, and its Play parameter is set
        Assert.Equal(new Vector3(0, 720, 0), BorderAnimation._instance.transform.position);
        Assert.Equal(true, Host.Parameter(Find<Animator>("BorderAnimation"), "Play"));
        // moving along the edge without first coming back inward plays no second bounce; the last
        // check returns to the centre before touching the opposite corner
        Assert.DoesNotContain("edgeBounce", Play.Do("mouse 8 700"));
        Assert.Contains("edgeBounce pan 0.99 pitch 1.01", Play.Do("mouse 640 360", "mouse 1275 10"));
    }

    /// <summary>
    /// the second L names its screenshot ScreenShot1.png; the voice volume reaches InfoCorner,
    /// NumberReader and the VOICE queue, SFX reaches GlobalOverlay, BorderSource and the SFX queue,
    /// and ambient reaches AmbienceManager; the same values after Play.Restart show they are saved
    /// and read back
    /// </summary>
    [Fact]
    public void SetVolumeAppliesAtOnceAndANewStartReadsItBackAndLNamesAScreenshot()
    {
        Begin();
        Assert.Contains("screenshot ScreenShot1.png", Play.Do("key L", "key L"));
        Play.Do(Calls("SettingsManager", "SetVolume 0.3 VOICE", "SetVolume 0.4 SFX", "SetVolume 0.2 AMBIENT"));
        // a local function, so the sources are looked up again after the restart; the queues are
        // the AudioSources on AudioManager, indexed by SOURCE_QUEUE
        float[] Volumes()
        {
            AudioSource[] queues = Find<AudioManager>("AudioManager").GetComponents<AudioSource>();
            return new[] { Find<AudioSource>("InfoCorner").volume, Find<AudioSource>("GlobalOverlay").volume, Find<AudioSource>("BorderSource").volume,
                Find<AudioSource>("NumberReader").volume, Find<AudioSource>("AmbienceManager").volume, queues[(int)SOURCE_QUEUE.VOICE].volume, queues[(int)SOURCE_QUEUE.SFX].volume };
        }
        Assert.Equal(new[] { 0.3f, 0.4f, 0.4f, 0.3f, 0.2f, 0.3f, 0.4f }, Volumes());
        Play.Restart("SlotMachine", "CONTINUE");
        Assert.Equal(new[] { 0.3f, 0.4f, 0.4f, 0.3f, 0.2f, 0.3f, 0.4f }, Volumes());
    }

    [Fact]
    public void PostHighScoreOpensTheUrlWithTheScoresEncrypted()
    {
        Begin();
        Game.money = 2500;
        Play.Do("call GameManager CheckHighScore");
        // the URL is the text after "opens " in the output
        string url = Play.Do("call SaveLoadManager PostHighScore").Split("opens ")[1].Trim();
        string prefix = "http://www.highscores.example/highscores/savehighscore/?scores=";
        Assert.StartsWith(prefix, url);
        // PBKDF2 over SHA-256 with 1000 iterations gives 48 bytes: the first 32 are the AES-256
        // key and the last 16 the CBC IV
        byte[] derived = Rfc2898DeriveBytes.Pbkdf2("ENCRYPTION_KEY_PLACEHOLDER", Encoding.UTF8.GetBytes("AudioHubSalt"), 1000, HashAlgorithmName.SHA256, 48);
        using (Aes aes = Aes.Create())
        {
            aes.Key = derived[..32];
            // the query value is URL-decoded, then Base64-decoded, then decrypted with the default
            // PKCS7 padding; the text lists each game as NAME:score, led by the 2500 that
            // CheckHighScore recorded from the money
            string text = Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(WebUtility.UrlDecode(url.Substring(prefix.Length))), derived[32..]));
            Assert.StartsWith("SLOT MACHINE:2500,ARCHERY:0,HUNT:0,", text);
            Assert.Contains("Upload date: ", text);
        }
    }

    /// <summary>
    /// with no save yet, posting from a first run of Memory still opens the high score page
    /// </summary>
    [Fact]
    public void PostHighScoreOnAFirstRunBeforeAnySave()
    {
        Play.Start("Memory");
        Assert.Contains("opens http://www.highscores.example/", Play.Do("call SaveLoadManager PostHighScore"));
    }

    /// <summary>
    /// de-DE writes decimals with a comma, yet the volume 0.45 and the timer 12.5 must come back
    /// exact after a restart; the culture is put back in finally so later tests run under the old
    /// one
    /// </summary>
    [Fact]
    public void SettingsAndSavesWrittenUnderACommaLocaleReadBack()
    {
        CultureInfo was = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Begin();
            Play.Do("call SettingsManager SetVolume 0.45 SFX");
            SaveLoadManager.SaveGame(SaveLoadManager.Games.MEMORY, new HighScore(new long[] { 5 }, new float[] { 12.5f }));
            Play.Restart("SlotMachine", "CONTINUE");
            Assert.Equal(0.45f, SettingsManager.settings.sfx);
            Assert.Equal(12.5f, SaveLoadManager.LoadScore(SaveLoadManager.Games.MEMORY).timers[0]);
        }
        finally { CultureInfo.CurrentCulture = was; }
    }

    /// <summary>
    /// 1234567 is read in groups: numbers1 million, then 234 as numbers2 hundred tens3 numbers4
    /// thousand, then 567 as numbers5 hundred tens6 numbers7, between you_Now_Have and coins
    /// </summary>
    [Fact]
    public void RepeatInstructionRepeatsTheGamesInstruction()
    {
        Begin();
        Game.money = 1234567;
        string said = Play.Do("call SettingsRepeatInstruction RepeatInstruction", "wait 15");
        Assert.Equal(new[] { "you_Now_Have", "numbers1", "million", "numbers2", "hundred", "tens3", "numbers4", "thousand", "numbers5", "hundred", "tens6", "numbers7", "coins" }, Spoken(said));
    }

    [Fact]
    public void ReaderSpeaksNumbersAndPausesInOrderAndTellsTheTimeLeft()
    {
        Begin();
        NumberReader reader = Find<NumberReader>("NumberReader");
        string said = Play.Do(Calls("NumberReader", "readNumber 0", "readNumber 20", "readFloat 1.05", "readFloat 3.999", "startReading")) + Play.Do("wait 8");
        // readNumber 20 gives tens2 with no numbers0 for its ones; readFloat 1.05 reads numbers1
        // point numbers0 numbers5; 3.999 is read as just numbers4 with no point; nothing plays
        // before startReading, and the clips keep the order they were queued in
        Assert.Equal(new[] { "numbers0", "tens2", "numbers1", "point", "numbers0", "numbers5", "numbers4" }, Spoken(said));
        Assert.False(reader.isPlaying);
        Play.Do(Calls("NumberReader", "readNumber 1", "addPause 2", "readNumber 2"));
        // getTime is 0 while the queued number, the 2 s pause and the next number have not started
        Assert.Equal(0f, reader.getTime());
        Assert.DoesNotContain("numbers2", Play.Do("call NumberReader startReading", "wait 1.5"));
        // 1.5 s in, the second number is still behind the pause with 2.3 to 2.6 s left, and it is
        // heard 1.5 s later
        Assert.InRange(reader.getTime(), 2.3f, 2.6f);
        Assert.Contains("numbers2", Play.Do("wait 1.5"));
        // stopReading right after startReading ends playback and leaves no time left
        Play.Do(Calls("NumberReader", "readNumber 3", "startReading", "stopReading"));
        Assert.False(reader.isPlaying);
        Assert.True(reader.getTime() <= 0);
    }

    /// <summary>
    /// in the game, turning the aids off sets the slot machine's bonus flag and turning them on
    /// again clears it; after Escape, the same off and on in the menu leaves the flag set
    /// </summary>
    [Fact]
    public void TurningTheVisualAidsOnInAGameLosesItsBonus()
    {
        Begin();
        VisibleBonusManager.ResetBonus(SaveLoadManager.Games.SLOT_MACHINE);
        Play.Do("key V", "wait 1");
        Assert.True(VisibleBonusManager.VisibleBonusFlag[(int)SaveLoadManager.Games.SLOT_MACHINE]);
        Play.Do("key V", "wait 1");
        Assert.False(VisibleBonusManager.VisibleBonusFlag[(int)SaveLoadManager.Games.SLOT_MACHINE]);
        VisibleBonusManager.ResetBonus(SaveLoadManager.Games.SLOT_MACHINE);
        Play.Do("key Escape", "wait 1", "key V", "wait 1", "key V");
        Assert.True(VisibleBonusManager.VisibleBonusFlag[(int)SaveLoadManager.Games.SLOT_MACHINE]);
    }

    /// <summary>
    /// started without a state, the first output, at 0.03 s, is the slot machine's scene load, and
    /// the tagged manager and a BlindCheck clone then exist
    /// </summary>
    [Fact]
    public void LoaderLoadsTheGameBesideTheHubAndMakesItsObjects()
    {
        Play.Start("SlotMachine");
        Assert.StartsWith("    0.03 loads scene SlotMachine", Play.Output);
        Assert.NotNull(GameObject.FindWithTag("GameManager"));
        Assert.NotNull(GameObject.Find("BlindCheck(Clone)"));
    }

    /// <summary>
    /// the overlay scales against 1280x720, matching height; the info pulse's x is 600 x 92.4 / 77
    /// = 720, checked to whole units
    /// </summary>
    [Fact]
    public void OverlayScaleSizesTheButtonsAndPulsesToTheScreen()
    {
        Begin();
        CanvasScaler scaler = Find<CanvasScaler>("GlobalOverlay");
        Assert.Equal(new Vector2(1280, 720), scaler.referenceResolution);
        Assert.Equal(1f, scaler.matchWidthOrHeight);
        Assert.Equal(144f, Find<RectTransform>("Settings").sizeDelta.x, 3);
        RectTransform pulse = Find<RectTransform>("InfoPulse");
        Assert.Equal(92.4f, pulse.sizeDelta.y, 1);
        Assert.Equal(600 * 92.4f / 77, pulse.anchoredPosition.x, 0);
    }

    /// <summary>
    /// 90 samples 0.03 s apart cover 2.7 s, within which the check's width reaches both about 150
    /// and about 200
    /// </summary>
    [Fact]
    public void BlindCheckPulsesBetweenItsSizes()
    {
        Begin();
        RectTransform check = Find<RectTransform>("BlindCheck(Clone)");
        float[] sizes = Enumerable.Range(0, 90).Select(i => { Play.Do("wait 0.03"); return check.sizeDelta.x; }).ToArray();
        Assert.InRange(sizes.Min(), 148f, 151f);
        Assert.InRange(sizes.Max(), 199f, 202f);
    }

    /// <summary>
    /// once the test clears isSpeaking by hand, a repeated SetActive BACK True leaves it false, so
    /// only a change of state sets it; INFO's own change sets its own animator
    /// </summary>
    [Fact]
    public void OverlayAnimationSetsIsSpeakingOncePerChange()
    {
        Begin();
        Animator back = Find<Animator>("Back");
        Play.Do("call GlobalOverlay SetActive BACK True");
        Assert.Equal(true, Host.Parameter(back, "isSpeaking"));
        back.SetBool("isSpeaking", false);
        Play.Do("call GlobalOverlay SetActive BACK True");
        Assert.Equal(false, Host.Parameter(back, "isSpeaking"));
        Play.Do("call GlobalOverlay SetActive INFO True");
        Assert.Equal(true, Host.Parameter(Find<Animator>("Info"), "isSpeaking"));
    }

    /// <summary>
    /// the SFX clips play in order, first with pan -0.5 and pitch 2; of the two MENU clips enqueued
    /// with True, only the first is heard within the second
    /// </summary>
    [Fact]
    public void AudioManagerPlaysEachQueueInOrderWithItsPanAndPitch()
    {
        Begin();
        string said = Play.Do(Calls("AudioManager", "EnqueueAudioClip SFX first False -0.5 2", "EnqueueAudioClip SFX second False",
            "EnqueueAudioClip MENU menu True", "EnqueueAudioClip MENU skipped True")) + Play.Do("wait 1");
        Assert.Contains("AudioManager plays first pan -0.5 pitch 2", said);
        Assert.Contains("AudioManager plays menu", said);
        Assert.Contains("AudioManager plays second", said);
        Assert.DoesNotContain("skipped", said);
    }

    [Fact]
    public void AudioManagerStopsWipesAndSetsItsQueues()
    {
        Begin();
        AudioSource[] queues = Find<AudioManager>("AudioManager").GetComponents<AudioSource>();
        Play.Do(Calls("AudioManager", "EnqueueAudioClip VOICE one False", "EnqueueAudioClip VOICE two False", "SetQueuePitch VOICE 0.5", "SetQueuePan VOICE 1"));
        Assert.Equal(new[] { 0.5f, 1f }, new[] { queues[(int)SOURCE_QUEUE.VOICE].pitch, queues[(int)SOURCE_QUEUE.VOICE].panStereo });
        Assert.True(AudioManager.QueueIsPlaying(SOURCE_QUEUE.VOICE));
        // StopPlaying moves the VOICE queue on to its next clip, two
        Assert.Contains("AudioManager plays two", Play.Do("call AudioManager StopPlaying VOICE"));
        // WipeQueue empties the queue, so three never plays and the queue stops
        Play.Do(Calls("AudioManager", "EnqueueAudioClip VOICE three False", "WipeQueue VOICE"));
        Assert.False(AudioManager.QueueIsPlaying(SOURCE_QUEUE.VOICE));
        Assert.DoesNotContain("three", Play.Do("wait 2"));
        // UpdateVolume with 5 sets the MENU source's volume to 0.5
        Play.Do("call AudioManager UpdateVolume MENU 5");
        Assert.Equal(0.5f, queues[(int)SOURCE_QUEUE.MENU].volume);
    }
}
