using System;
using System.IO;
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
    static SM_GameManager Game { get { return GameObject.FindWithTag("GameManager").GetComponent<SM_GameManager>(); } }

    static string[] Spoken(string output)
    {
        return output.Split('\n').Where(l => l.Contains("NumberReader plays ")).Select(l => l.Split(' ').Last().Trim()).ToArray();
    }

    static void Begin()
    {
        Play.Start("SlotMachine", "CONTINUE");
        Play.Do("wait 4");
    }

    [Fact]
    public void EscapeOrBackspaceLeavesTheGame()
    {
        Begin();
        string said = Play.Do("key Escape", "wait 1");
        Assert.Contains("GlobalOverlay plays overlay_click_return pan -1", said);
        Assert.Contains("loads scene MainMenu", said);
        Assert.Null(GameObject.FindWithTag("GameManager"));
        Assert.False(ScreenManager.Instance().inGame);
        Begin();
        Assert.Contains("loads scene MainMenu", Play.Do("key Backspace", "wait 1"));
    }

    [Fact]
    public void IReadsTheInfoOfTheScreenShown()
    {
        Begin();
        Assert.Contains("InfoManager plays infoSlotMachine", Play.Do("key I"));
        Assert.True(InfoManager._instance.isPlaying());
        Assert.Contains("InfoManager plays infoMainMenu", Play.Do("key Escape", "wait 1", "key I"));
    }

    [Fact]
    public void VTogglesTheVisualAids()
    {
        Begin();
        Image button = GameObject.Find("Visibility").GetComponent<Image>();
        Assert.Contains("VisibilityCorner plays visualAids_Off", Play.Do("key V"));
        Assert.True(GlobalOverlay._Instance.BlackScreen.activeSelf);
        Assert.Equal("visualAidsOff", button.sprite.name);
        Assert.Contains("VisibilityCorner plays visualAids_On", Play.Do("wait 1", "key V"));
        Assert.False(GlobalOverlay._Instance.BlackScreen.activeSelf);
        Assert.Equal("visualAidsOn", button.sprite.name);
    }

    [Fact]
    public void SPausesTheGameAndOpensTheSettingsMenuElsewhere()
    {
        Begin();
        Assert.Contains("GlobalOverlay plays overlay_click_settings", Play.Do("key S"));
        Assert.True(PauseManager._instance.isPaused);
        Assert.DoesNotContain("overlay_click_settings", Play.Do("key S"));
        Play.Do("call PauseManager TogglePause");
        Assert.False(PauseManager._instance.isPaused);
        Assert.Contains("loads scene SettingsMenu", Play.Do("key Escape", "wait 1", "key S", "wait 1"));
        Assert.False(PauseManager._instance.isPaused);
        Assert.Contains("loads scene MainMenu", Play.Do("key Escape", "wait 1"));
    }

    [Fact]
    public void TwoClicksWithinHalfASecondAreADoubleClick()
    {
        Begin();
        Assert.DoesNotContain("infoSlotMachine", Play.Do("call GlobalOverlay OnClick 1", "wait 0.6", "call GlobalOverlay OnClick 1"));
        Assert.Contains("InfoManager plays infoSlotMachine", Play.Do("wait 0.3", "call GlobalOverlay OnClick 1"));
    }

    [Fact]
    public void HoverWhispersTheButtonOnItsCorner()
    {
        Begin();
        Assert.Contains("SettingsCorner plays overlay_whisper_settings pan 1", Play.Do("call GlobalOverlay OnHover 3", "wait 0.3"));
        Assert.Contains("BackCorner plays overlay_whisper_return pan -1", Play.Do("call GlobalOverlay OnHover 0", "wait 0.3"));
    }

    [Fact]
    public void BorderSoundBouncesWhereThePointerMeetsTheEdge()
    {
        Begin();
        Assert.DoesNotContain("edgeBounce", Play.Do("mouse 5 700"));
        Play.Do("mouse 640 360", "call SettingsManager SetVolume 1 BORDER");
        Assert.Contains("BorderSource plays edgeBounce pan -0.99 pitch 1.97", Play.Do("mouse 5 700"));
        Assert.Equal(new Vector3(0, 720, 0), BorderAnimation._instance.transform.position);
        Assert.Equal(true, Host.Parameter(BorderAnimation._instance.GetComponent<Animator>(), "Play"));
        Assert.DoesNotContain("edgeBounce", Play.Do("mouse 8 700"));
        Assert.Contains("edgeBounce pan 0.99 pitch 1.01", Play.Do("mouse 640 360", "mouse 1275 10"));
    }

    [Fact]
    public void SetVolumeAppliesAtOnceAndANewStartReadsItBack()
    {
        Begin();
        Play.Do("call SettingsManager SetVolume 0.3 VOICE", "call SettingsManager SetVolume 0.4 SFX", "call SettingsManager SetVolume 0.2 AMBIENT");
        AudioSource[] queues = AudioManager.Instance().GetComponents<AudioSource>();
        Assert.Equal(0.3f, ThreeDCeption._instance.CornerSources[2].volume);
        Assert.Equal(0.4f, GlobalOverlay._Instance.GetComponent<AudioSource>().volume);
        Assert.Equal(0.3f, GameObject.FindWithTag("NumberReader").GetComponent<AudioSource>().volume);
        Assert.Equal(0.2f, AmbienceManager._instance.GetComponent<AudioSource>().volume);
        Assert.Equal(new[] { 0.3f, 0.4f }, new[] { queues[0].volume, queues[1].volume });
        Assert.Contains("<Voice>0.3</Voice>", File.ReadAllText(Path.Combine(Play.DataFolder, "AudioHubSettings.xml")));
        Play.Restart("SlotMachine", "CONTINUE");
        Assert.Equal(0.3f, SettingsManager.settings.voice);
        Assert.Equal(0.3f, GameObject.FindWithTag("NumberReader").GetComponent<AudioSource>().volume);
        Assert.Equal(0.2f, AmbienceManager._instance.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void LNamesAScreenshot()
    {
        Begin();
        string said = Play.Do("key L", "key L");
        Assert.Contains("screenshot ScreenShot0.png", said);
        Assert.Contains("screenshot ScreenShot1.png", said);
    }

    [Fact]
    public void ProgressAndHighScoresSurviveANewStart()
    {
        Begin();
        Game.money = 2500;
        Play.Do("call GameManager CheckHighScore");
        Play.Restart("SlotMachine", "HIGH_SCORE");
        Assert.Equal(new[] { "numbers2", "thousand", "numbers5", "hundred" }, Spoken(Play.Do("wait 8")).Take(4).ToArray());
        Play.Restart("SlotMachine", "CONTINUE");
        Assert.Equal(2500, Game.money);
    }

    [Fact]
    public void PostHighScoreOpensTheUrlWithTheScoresEncrypted()
    {
        Begin();
        Game.money = 2500;
        Play.Do("call GameManager CheckHighScore");
        string url = Play.Do("call SaveLoadManager PostHighScore").Split("opens ")[1].Trim();
        string prefix = "http://www.highscores.example/highscores/savehighscore/?scores=";
        Assert.StartsWith(prefix, url);
        Assert.DoesNotContain("SLOT", url);
        byte[] derived = Rfc2898DeriveBytes.Pbkdf2("ENCRYPTION_KEY_PLACEHOLDER", Encoding.UTF8.GetBytes("AudioHubSalt"), 1000, HashAlgorithmName.SHA256, 48);
        using (Aes aes = Aes.Create())
        {
            aes.Key = derived[..32];
            string text = Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(WebUtility.UrlDecode(url.Substring(prefix.Length))), derived[32..]));
            Assert.StartsWith("SLOT MACHINE:2500,ARCHERY:0,HUNT:0,", text);
            Assert.Contains("Upload date: ", text);
        }
    }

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
        NumberReader reader = GameObject.FindWithTag("NumberReader").GetComponent<NumberReader>();
        Assert.True(reader.getTime() <= 0);
        Assert.Equal(new[] { "numbers0", "tens2", "numbers1", "point", "numbers0", "numbers5", "numbers4" }, Spoken(Play.Do("call NumberReader readNumber 0", "call NumberReader readNumber 20", "call NumberReader readFloat 1.05", "call NumberReader readFloat 3.999", "call NumberReader startReading", "wait 8")));
        Assert.False(reader.isPlaying);
        Play.Do("call NumberReader readNumber 1", "call NumberReader addPause 2", "call NumberReader readNumber 2");
        Assert.Equal(4f, reader.getTime(), 2);
        string said = Play.Do("call NumberReader startReading", "wait 1.5");
        Assert.Equal(2.5f, reader.getTime(), 1);
        Assert.True(reader.isPlaying);
        Assert.DoesNotContain("numbers2", said);
        Assert.Contains("numbers2", Play.Do("wait 1.5"));
        Play.Do("call NumberReader readNumber 3", "call NumberReader startReading", "call NumberReader stopReading");
        Assert.False(reader.isPlaying);
        Assert.Equal(0f, reader.getTime());
    }

    [Fact]
    public void ScreensGoBackToThePreviousScreenAndTheTutorialRestartsTheGame()
    {
        Play.Start("SlotMachine", "TUTORIAL");
        string said = Play.Do("call ScreenManager BackFromTutorial", "wait 1");
        Assert.Contains("loads scene SlotMachine", said);
        Assert.Equal(SettingsManager.GameState.NEW_GAME_FROM_TUTORIAL, SettingsManager.settings.state);
        Assert.True(ScreenManager.Instance().inGame);
        Assert.Contains("loads scene SettingsMenu", Play.Do("call ScreenManager LoadScreen SettingsMenu True", "wait 1"));
        Assert.Contains("loads scene SlotMachine", Play.Do("call ScreenManager Back", "wait 1"));
        Assert.Contains("loads scene MainMenu", Play.Do("call ScreenManager DelayedLoadMain", "wait 1"));
    }

    [Fact]
    public void TurningTheVisualAidsOnInAGameLosesItsBonus()
    {
        Begin();
        VisibleBonusManager.ResetBonus(SaveLoadManager.Games.SLOT_MACHINE);
        Play.Do("key V", "wait 1");
        Assert.True(VisibleBonusManager.VisibleBonusFlag[0]);
        Play.Do("key V", "wait 1");
        Assert.False(VisibleBonusManager.VisibleBonusFlag[0]);
        VisibleBonusManager.ResetBonus(SaveLoadManager.Games.SLOT_MACHINE);
        Play.Do("key Escape", "wait 1", "key V", "wait 1", "key V");
        Assert.True(VisibleBonusManager.VisibleBonusFlag[0]);
    }

    [Fact]
    public void LoaderLoadsTheGameBesideTheHubAndMakesItsObjects()
    {
        Play.Start("SlotMachine");
        Assert.StartsWith("    0.03 loads scene SlotMachine", Play.Output);
        Assert.NotNull(GameObject.Find("ASyncLoader"));
        Assert.NotNull(GameObject.FindWithTag("GameManager"));
        Assert.NotNull(GameObject.Find("BlindCheck(Clone)"));
    }

    [Fact]
    public void OverlayScaleSizesTheButtonsAndPulsesToTheScreen()
    {
        Begin();
        CanvasScaler scaler = GlobalOverlay._Instance.GetComponent<CanvasScaler>();
        Assert.Equal(new Vector2(1280, 720), scaler.referenceResolution);
        Assert.Equal(1f, scaler.matchWidthOrHeight);
        Assert.Equal(144f, GameObject.Find("Settings").GetComponent<RectTransform>().sizeDelta.x, 3);
        RectTransform pulse = GameObject.Find("InfoPulse").GetComponent<RectTransform>();
        Assert.Equal(92.4f, pulse.sizeDelta.y, 1);
        Assert.Equal(600 * 92.4f / 77, pulse.anchoredPosition.x, 0);
    }

    [Fact]
    public void BlindCheckPulsesBetweenItsSizes()
    {
        Begin();
        RectTransform check = GameObject.Find("BlindCheck(Clone)").GetComponent<RectTransform>();
        float[] sizes = Enumerable.Range(0, 40).Select(i => { Play.Do("wait 0.1"); return check.sizeDelta.x; }).ToArray();
        Assert.InRange(sizes.Min(), 148f, 151f);
        Assert.InRange(sizes.Max(), 199f, 202f);
    }

    [Fact]
    public void OverlayAnimationSetsIsSpeakingOncePerChange()
    {
        Begin();
        Animator back = GameObject.Find("Back").GetComponent<Animator>();
        Play.Do("call GlobalOverlay SetActive BACK True");
        Assert.Equal(true, Host.Parameter(back, "isSpeaking"));
        back.SetBool("isSpeaking", false);
        Play.Do("call GlobalOverlay SetActive BACK True");
        Assert.Equal(false, Host.Parameter(back, "isSpeaking"));
        Play.Do("call GlobalOverlay SetActive INFO True");
        Assert.Equal(true, Host.Parameter(GameObject.Find("Info").GetComponent<Animator>(), "isSpeaking"));
    }

    [Fact]
    public void AudioManagerPlaysEachQueueInOrderWithItsPanAndPitch()
    {
        Begin();
        AudioManager.EnqueueAudioClip(SOURCE_QUEUE.SFX, Scenes.Clip("first"), false, -0.5f, 2f);
        AudioManager.EnqueueAudioClip(SOURCE_QUEUE.SFX, Scenes.Clip("second"), false);
        AudioManager.EnqueueAudioClip(SOURCE_QUEUE.MENU, Scenes.Clip("menu"), true);
        string said = Play.Do("wait 0.3");
        Assert.Contains("AudioManager plays first pan -0.5 pitch 2", said);
        Assert.Contains("AudioManager plays menu", said);
        AudioManager.EnqueueAudioClip(SOURCE_QUEUE.MENU, Scenes.Clip("skipped"), true);
        Assert.True(AudioManager.QueueIsPlaying(SOURCE_QUEUE.SFX));
        said = Play.Do("wait 1");
        Assert.Contains("AudioManager plays second", said);
        Assert.DoesNotContain("skipped", said);
    }

    [Fact]
    public void AudioManagerStopsWipesAndSetsItsQueues()
    {
        Begin();
        AudioSource[] sources = AudioManager.Instance().GetComponents<AudioSource>();
        AudioManager.EnqueueAudioClip(SOURCE_QUEUE.VOICE, Scenes.Clip("one"), false);
        AudioManager.EnqueueAudioClip(SOURCE_QUEUE.VOICE, Scenes.Clip("two"), false);
        Play.Do("wait 0.1");
        AudioManager.SetQueuePitch(SOURCE_QUEUE.VOICE, 0.5f);
        AudioManager.SetQueuePan(SOURCE_QUEUE.VOICE, 1f);
        Assert.Equal(new[] { 0.5f, 1f }, new[] { sources[0].pitch, sources[0].panStereo });
        AudioManager.StopPlaying(SOURCE_QUEUE.VOICE);
        Assert.Contains("AudioManager plays two", Play.Do("wait 0.1"));
        AudioManager.EnqueueAudioClip(SOURCE_QUEUE.VOICE, Scenes.Clip("three"), false);
        AudioManager.WipeQueue(SOURCE_QUEUE.VOICE);
        Assert.False(AudioManager.QueueIsPlaying(SOURCE_QUEUE.VOICE));
        Assert.DoesNotContain("three", Play.Do("wait 2"));
        AudioManager.UpdateVolume(SOURCE_QUEUE.MENU, 5);
        Assert.Equal(0.5f, sources[2].volume);
    }
}
