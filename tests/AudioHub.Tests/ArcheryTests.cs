/*
 * Plays the Archery scene through the Play host: each test starts it in a mode, sends key presses
 * and waits, sometimes sets a field directly, then checks the printed log of clips, shown texts
 * and scene loads, the XML save file and live component state. Shoot is meant for after Begin or a
 * restart has had the round announced, and it pins the reticle between the draw and the release.
 * Scores, shots left and the continue flag carry between starts through SaveLoadManager and the
 * save file.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArcheryTests
{
    /// <summary>
    /// Looked up by tag on every use, so after a restart it gives the current manager rather than
    /// one from the earlier run; with no object tagged GameManager it throws, as FindWithTag then
    /// gives null.
    /// </summary>
    static ArcheryGameManager Game { get { return GameObject.FindWithTag("GameManager").GetComponent<ArcheryGameManager>(); } }

    /// <summary>
    /// Keeps only the lines where NumberReader plays a clip and takes each line's last word,
    /// trimmed, so a line ending "NumberReader plays Archery_Round" gives Archery_Round; clips from
    /// other sources, such as GameManager's hits, are checked in the raw text instead.
    /// </summary>
    static string[] Spoken(string output)
    {
        return output.Split('\n').Where(l => l.Contains("NumberReader plays ")).Select(l => l.Split(' ').Last().Trim()).ToArray();
    }

    /// <summary>
    /// Reads the whole file again on each access, so it shows the latest save; File.ReadAllText
    /// throws if nothing has been saved yet.
    /// </summary>
    static string SaveFile { get { return File.ReadAllText(Path.Combine(Play.DataFolder, "AudioHubScores.xml")); } }

    // a first start: the intro, then the first round is read
    static void Begin()
    {
        Play.Start("Archery");
        Play.Do("wait 9");
    }

    // draws the bow, holds the reticle at x, y from the centre, lets go and listens
    static string Shoot(float x, float y = 0, float listen = 8)
    {
        Play.Do("down Space", "wait 1.2");
        // Set only once the bow is drawn, because the reticle drifts on its own while drawn;
        // writing it just before release fixes where the arrow lands, in pixels from the centre.
        Game.aim.anchoredPosition = new Vector2(x, y);
        return Play.Do("up Space", "wait " + listen);
    }

    [Fact]
    public void FirstNewGamePlaysTheIntroThenTheFirstRound()
    {
        Begin();
        Assert.Equal(new[] { "TrumpetCharge", "Archery_1_Welcome", "Archery_1_Instruction_alternative_1_pc", "Archery_Round" },
            Spoken(Play.Output).Take(4));
        Assert.Contains("Round shows \"1\"", Play.Output);
        Assert.Contains("Points shows \"0/10\"", Play.Output);
    }

    [Fact]
    public void LaterNewGameWelcomesAndDrawingTheBowSkipsTheWelcome()
    {
        Begin();
        Play.Restart("Archery");
        Play.Do("down Space", "wait 1.2");
        string[] spoken = Spoken(Play.Output);
        Assert.Equal("TrumpetCharge", spoken[0]);
        Assert.Contains("Archery_Round", spoken);
        Assert.DoesNotContain("Archery_1_Instruction_alternative_1_pc", spoken);
        Assert.True(Game.aim.GetComponent<Image>().enabled);

        Play.Restart("Archery");
        Assert.Contains("Archery_Round", Play.Do("wait 4"));
    }

    [Fact]
    public void TutorialExplainsDrawingTargetingAndShootingInTurn()
    {
        Play.Start("Archery", "TUTORIAL");
        Play.Do("wait 8");
        Assert.Equal(new[] { "TrumpetCharge", "Archery_1_Welcome", "Archery_1_Instructions_Draw_Bow_1_pc",
            "Archery_1_Instructions_Targeting", "Archery_Instructions_Shoot_Arrow_pc", "Archery_Round" }, Spoken(Play.Output).Take(6));
    }

    [Fact]
    public void ARoundIsThreeShotsScoredAndReadThenTheNextRound()
    {
        Begin();
        Assert.Contains("Archery_You_Need_", Play.Output);
        Play.Do("down Space", "wait 3");
        // GetComponents keeps the order in which components were added, so index 1 is the
        // manager's second AudioSource, which these checks treat as the looping target tone.
        AudioSource target = Game.GetComponents<AudioSource>()[1];
        Image reticle = Game.aim.GetComponent<Image>();
        Vector2 from = Game.aim.anchoredPosition;
        Play.Do("wait 0.1");
        Vector2 at = Game.aim.anchoredPosition;
        Assert.True(reticle.enabled && target.isPlaying && target.loop);
        Assert.Equal(0, Game.chatter.GetComponent<AudioSource>().volume);
        Assert.NotEqual(from.x, at.x);
        // Pan follows x over 350 within 0.05: a reticle at x 175 should pan the tone to about 0.5.
        Assert.InRange(target.panStereo - at.x / 350, -0.05f, 0.05f);
        // Pitch is 1 plus y/40 times 0.2, to three decimals: y 40 gives 1.2 and y -20 gives 0.9.
        Assert.Equal(1 + at.y / 40 * 2 * 0.1f, target.pitch, 3);

        string said = Shoot(0);
        Assert.False(reticle.enabled);
        Assert.Contains("GameManager plays bow_release_0", said);
        Assert.Contains("GameManager plays hits", said);
        Assert.Contains("Points shows \"10/10\"", said);
        Assert.Contains("<archery_ShotsLeft>2</archery_ShotsLeft>", SaveFile);
        Assert.Contains("<archery_currentScore>10</archery_currentScore>", SaveFile);
        Assert.Equal(SettingsManager.settings.getVolume(SettingsManager.VolumeType.AMBIENT), Game.chatter.GetComponent<AudioSource>().volume);

        said = Shoot(20);
        Assert.Contains("Archery_You_Got", Spoken(said));
        Assert.Contains("Points shows \"19/10\"", said);
        Assert.Contains("<archery_ShotsLeft>1</archery_ShotsLeft>", SaveFile);

        // The third centre shot makes 29 and passes round 1; the 22 seconds reach round 2, whose
        // requirement is 12 with points back at 0.
        said = Shoot(0, 0, 22);
        Assert.Contains("TrumpetCharge", Spoken(said));
        Assert.Contains("Round shows \"2\"", said);
        Assert.Contains("Points shows \"0/12\"", said);
    }

    [Fact]
    public void SettingsOpenedAsARoundOrTheGameEndsHoldWhatFollowsUntilTheyClose()
    {
        Begin();
        Shoot(0);
        Shoot(0);
        // The last shot of round 1 listens only three seconds, so settings open before the round
        // ends; thirty seconds in settings must not start round 2, while closing them starts it
        // within eight.
        Shoot(0, 0, 3);
        Assert.DoesNotContain("Round shows", Play.Do("key S", "wait 30"));
        Assert.Contains("Round shows \"2\"", Play.Do("call PauseManager TogglePause", "wait 8"));
        Shoot(300);
        Shoot(300);
        Shoot(300, 0, 3);
        Assert.DoesNotContain("loads scene", Play.Do("key S", "wait 30"));
        Assert.Contains("loads scene MainMenu", Play.Do("call PauseManager TogglePause", "wait 1"));
    }

    [Fact]
    public void LettingGoTooEarlyCancelsTheDraw()
    {
        Begin();
        // Letting go after 0.3 seconds cancels: no release clip, no points, reticle hidden; the
        // next shot at x 20 still reads 9/10, so the cancel used up no shot.
        string said = Play.Do("down Space", "wait 0.3", "up Space", "wait 3");
        Assert.Contains("GameManager plays bow_cancel_0", said);
        Assert.DoesNotContain("bow_release", said);
        Assert.DoesNotContain("Points shows", said);
        Assert.False(Game.aim.GetComponent<Image>().enabled);
        Assert.Contains("Points shows \"9/10\"", Shoot(20));
    }

    [Fact]
    public void EachOfTheFourDrawSoundsIsCancelledByItsOwnSound()
    {
        Begin();
        // Sixteen short draws; all four draw digits must appear, and the cancel digits must equal
        // the draw digits in the same order, pairing each draw with its own cancel.
        string said = Play.Do(Enumerable.Repeat(new[] { "down Space", "wait 0.3", "up Space" }, 16).SelectMany(c => c).ToArray());
        var draws = Regex.Matches(said, "bow_draw_0(\\d)").Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(new[] { "1", "2", "3", "4" }, draws.Distinct().OrderBy(d => d));
        Assert.Equal(draws, Regex.Matches(said, "bow_cancel_0(\\d)").Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void ContinueResumesTheSavedRoundScoreAndShots()
    {
        Begin();
        Shoot(20);
        Play.Restart("Archery", "CONTINUE");
        Play.Do("wait 9");
        Assert.Equal(new[] { "Archery_Round", "Archery_You_Got" }, Spoken(Play.Output).Where(c => c.StartsWith("Archery")).Take(2));
        Assert.Contains("Archery_2_Shots_Left", Spoken(Play.Output));
        Assert.Contains("Points shows \"9/10\"", Play.Output);
        Assert.Contains("Points shows \"18/10\"", Shoot(20));
    }

    [Fact]
    public void HighScoreReadsTheSavedHighScore()
    {
        Play.Start("Archery", "HIGH_SCORE");
        Assert.Contains("NoHighscoreSavedForThisGame", Spoken(Play.Output));
        Begin();
        Shoot(150);
        Shoot(150);
        // Three shots at x 150 score 1 each, 3 in all against a requirement of 10, so the game
        // ends and 3 becomes the saved high score.
        Assert.Contains("Archery_Game_Over", Spoken(Shoot(150, 0, 20)));
        Play.Restart("Archery", "HIGH_SCORE");
        Assert.Equal("Highscores_The_highiest", Spoken(Play.Output)[0]);
        Assert.Contains("HighScoreText shows \"3 POINTS\"", Play.Output);
        Assert.True(Game.highScoreObject.activeSelf);
        Assert.False(Game.gameElements[0].activeSelf);
    }

    [Theory]
    [InlineData(0, 0, "10/10", "hits")]
    [InlineData(20, 0, "9/10", "hits")]
    [InlineData(100, 0, "4/10", "hits")]
    [InlineData(150, 0, "1/10", "hits")]
    [InlineData(190, 0, "0/10", "miss\\d")]
    [InlineData(-300, 0, "0/10", "missEggs")]
    public void PointsFallByRingsFromTheCentre(float x, float y, string points, string clip)
    {
        Begin();
        string said = Shoot(x, y);
        // Read from the field, not the log: after a miss the text stays 0/10, and a Text prints
        // only when its text changes, so no new line would appear.
        Assert.Equal(points, Game.requiredPointText.text);
        Assert.Matches("GameManager plays " + clip, said);
    }

    [Fact]
    public void ATenIsReadWithAnyOfItsFourPhrases()
    {
        var heard = new System.Collections.Generic.HashSet<string>();
        // Each seed starts a fresh new game with its own random choices; over seeds 1 to 8 the
        // centre shots must have read all four ten phrases between them.
        for (int seed = 1; seed <= 8; seed++)
        {
            Play.Start("Archery", "NEW_GAME", seed);
            Play.Do("wait 9");
            heard.UnionWith(Spoken(Shoot(0)).Where(clip => clip.StartsWith("Archery_Special_Number_10_random_")));
        }
        Assert.Equal(4, heard.Count);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(20, false)]
    public void ARoundIsPassedOnlyWhenItsRequirementIsMet(float first, bool passed)
    {
        Begin();
        // A centre 10 and two misses meet round 1's requirement of 10 exactly; a 9 first falls one
        // short, ending the game with no continue left.
        Shoot(first);
        Shoot(-300);
        string said = Shoot(-300, 0, 22);
        Assert.Equal(passed, said.Contains("Round shows \"2\""));
        Assert.Equal(!passed, Spoken(said).Contains("Archery_Game_Over"));
        Assert.Equal(!passed, said.Contains("loads scene MainMenu"));
        Assert.Equal(passed, SaveLoadManager._instance.hasContinue[(int)SaveLoadManager.Games.ARCHERY]);
    }

    [Fact]
    public void PassingTheLastRoundWinsTheGame()
    {
        Begin();
        // Level 8 and a total of 200 are saved with a zero high score, so CONTINUE opens the final
        // round and its result becomes the new high score.
        SaveLoadManager._instance.Archery_level = 8;
        SaveLoadManager._instance.Archery_totalScore = 200;
        SaveLoadManager.SaveGame(SaveLoadManager.Games.ARCHERY, new HighScore(new long[1], new float[1]));
        Play.Restart("Archery", "CONTINUE");
        Play.Do("wait 8");
        Assert.Contains("Archery_Final_Round", Spoken(Play.Output));
        Assert.Contains("Points shows \"0/26\"", Play.Output);
        Shoot(0);
        Shoot(0);
        // Three centre shots make 30 against the final requirement of 26, winning the game; the
        // saved high score is 200 + 30 = 230.
        string[] spoken = Spoken(Shoot(0, 0, 30));
        Assert.Contains("Archery_Final_Win", spoken);
        Assert.Contains("General_Games_New_Highscore", spoken);
        Assert.Contains("loads scene MainMenu", Play.Output);
        Assert.Equal(230, SaveLoadManager.LoadScore(SaveLoadManager.Games.ARCHERY).gameScores[0]);
    }

    [Fact]
    public void PlayingWithoutTheVisualAidsDoublesTheTotalUntilTheyAreTurnedOn()
    {
        Begin();
        Shoot(0);
        Assert.Equal(10, SaveLoadManager._instance.Archery_totalScore);
        Play.Do("key V", "wait 1", "call ScreenManager LoadScreen Archery False");
        Shoot(0);
        Assert.Equal(20, SaveLoadManager._instance.Archery_totalScore);
        Play.Do("key V", "wait 1");
        Shoot(0);
        Assert.Equal(30, SaveLoadManager._instance.Archery_totalScore);
    }
}
